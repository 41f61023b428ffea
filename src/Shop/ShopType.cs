namespace Shop
{
	/// <summary>
	/// Values are explicit, so reordering members leaves them unchanged.
	/// </summary>
	public enum ShopType
	{
		/// <summary>
		/// 購入
		/// </summary>
		PurchasePointList = 0,
		
		/// <summary>
		/// 交換
		/// </summary>
		ItemList = 1,

		PossessionList = 2,

		History = 3
	}
}
