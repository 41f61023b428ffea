/*
 * Campaign kinds numbered 0 to 3, with None explicitly zero and default.
 */
namespace Network {
	public enum ShopCampaignStatus {
		None = 0,
		AdditionItem,
		Discount,
		InitialDiscount
	}
}
