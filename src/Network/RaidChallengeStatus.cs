namespace Network {
	/// <summary>
	/// UserRaidBossData.raid_status の値. 接続可能 is a battle already begun, which can be
	/// rejoined without paying the cost again.
	/// </summary>
	public enum RaidChallengeStatus {
		接続可能 = 1,
	}
}
