namespace Network {
	/// <summary>
	/// ドラフトのキャンペーン状態. The server sends the ordinal, so keep the order fixed.
	/// </summary>
	public enum CampaignStatus {
		None = 0,
		DiscountInCampaign,
		FirstDiscount,
		DayOnceFree,
		FirstDiscountInCampaign,
	}
}
