namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 大会の最終結果で出すポップアップの種類（出す順）
	/// </summary>
	public enum Kind
	{
		// 次のフェーズの案内
		NextPhase,

		// 自チームの順位
		YourTeamRank,

		// 自チームの褒賞
		YourTeamAwards,

		// 各部門のトップ選手
		NearMvp,
	}
}
