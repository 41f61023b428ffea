namespace DataBase
{
    /// <summary>
    /// ショップ商品概要 (text table ShopItemSummaries.csv)
    /// </summary>
    public class ShopItemSummaries : TextDataManagerBase<ShopItemSummaries>
    {
    }
}
