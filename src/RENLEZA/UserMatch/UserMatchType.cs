namespace RENLEZA.UserMatch
{
	/// <summary>
	/// 他ユーザーとの対戦の種類。TextResourceKey は画面の題名
	/// </summary>
	public enum UserMatchType
	{
		// フレンドリーマッチ（フレンドと）
		[TextResourceKey("COMMON_FRIENDLY_MATCH")]
		FriendlyMatch,

		// 異部署戦（フレンド以外と）
		[TextResourceKey("COMMON_UNFRIENDLY_MATCH")]
		UnFriendlyMatch,
	}
}
