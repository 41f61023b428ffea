namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 受け取りボックスの項目の受け取り状態（サーバーの state の値）
	/// </summary>
	public enum ReceiveState
	{
		Unknown = -1,

		// 未受け取り
		NotReceived = 0,

		// 受け取り済み
		Received = 1,
	}
}
