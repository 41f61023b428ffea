namespace Shop
{
	/// <summary>
	/// 購入したものの種別
	/// </summary>
	public enum PurchaseType
	{
		/// <summary>
		/// Zero is the default, so an unset value reads as None.
		/// </summary>
		None = 0,

		/// <summary>
		/// アプリ内課金：石
		/// </summary>
		InAppPurchaseItem,

		/// <summary>
		/// 消費アイテム（中で「石」扱いのものもある）
		/// </summary>
		ConsumableItem
	}
}
