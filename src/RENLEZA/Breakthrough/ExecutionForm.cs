namespace RENLEZA.Breakthrough
{
	/// <summary>
	/// リミットブレイクのやり方。既定値は未指定
	/// </summary>
	public enum ExecutionForm
	{
		// 未指定
		None,

		// 素材の選手を使う
		WithPlayer,

		// アイテムを使う
		WithItem,
	}
}
