namespace Network {
	/// <summary>
	/// 特別対戦マスターの skill_flg の値.
	/// </summary>
	public enum UserSpecialMatchSkillFlag {
		スキルなし = 0,
	}
}
