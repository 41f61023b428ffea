namespace Network {
	/// <summary>
	/// UserRaidBossData.expires の値. NG (no expiry time) means the boss is gone.
	/// </summary>
	public enum UserRaidBossExpires {
		NG = 0,
	}
}
