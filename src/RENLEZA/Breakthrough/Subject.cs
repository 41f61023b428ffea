namespace RENLEZA.Breakthrough
{
	/// <summary>
	/// リミットブレイクで上がるもの
	/// </summary>
	public enum Subject
	{
		// 対象なし
		None,

		// 最大レベル
		MaxLevelUp,

		// スキルレベル
		SkillLevelUp,
	}
}
