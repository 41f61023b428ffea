namespace RENLEZA.DeliveryBox
{
    /// <summary>
    /// 受け取りBOXの通信で送るカテゴリID.
    /// Shoes and SprayCan are the equipment categories (the same ids as AccessoryViewList.FilterType);
    /// GachaTicket is the item master category of gacha tickets.
    /// </summary>
    public enum ItemCategory
    {
        Shoes = 1,
        SprayCan = 2,
        Armor = 3,
        GachaTicket = 6,
    }
}
