namespace Network {
	/// <summary>
	/// UserSpecialMatchData.complete_flg の値.
	/// </summary>
	public enum UserSpecialMacthComplete {
		CLEAR = 1,
	}
}
