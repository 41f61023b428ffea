/*
 * Unknown is -1, so RealMoney takes 0 and is the default value.
 */
namespace Network {
	public enum ShopPaymentType
	{
		Unknown = -1,
		RealMoney,
		InAppPurchasePoint,
		InGamePoint,
		Item
	}
}
