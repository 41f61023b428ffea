namespace Network {
	/// <summary>
	/// None is zero, the default. Ordinals follow declaration order.
	/// </summary>
	public enum ShopLimitType
	{
		None,		// 無し
		Personal,	// アイテム購入制限
		Initial,	// 初回購入制限
		Global,		// 全体取扱数制限
	}
}
