namespace RENLEZA.Breakthrough
{
	/// <summary>
	/// リミットブレイク画面の種類。0 から BreakthroughScene.ViewTypeMax 未満がビューの並び
	/// </summary>
	public enum ViewType
	{
		// どの画面も出さない
		None = -2,

		// 不明
		Unknown = -1,

		// 選手選択
		PlayerSelect = 0,

		// 実行演出
		Execute,

		// 結果
		Result,
	}
}
