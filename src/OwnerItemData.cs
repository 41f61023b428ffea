/// <summary>
/// 所持品
/// </summary>
public static class OwnerItemData
{
    /// <summary>
    /// 所持品の種類 (inventory_category_id)
    /// </summary>
    public enum ItemType
    {
        SHOES = 1,
        SPRAY = 2,
    }
}
