namespace RENLEZA.UserMatch
{
	/// <summary>
	/// フレンドリーマッチ画面の表示状態
	/// </summary>
	public enum ViewType
	{
		None,
		Main,           // 対戦相手リスト画面
		Result,         // 結果画面
		Owner,          // 他ユーザー詳細画面
		MatchInfo,      // 試合情報画面
		MatchResult,    // 試合結果画面
	}
}
