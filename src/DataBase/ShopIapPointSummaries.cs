namespace DataBase
{
    /// <summary>
    /// 課金ポイント商品概要 (text table ShopIapPointSummaries.csv)
    /// </summary>
    public class ShopIapPointSummaries : TextDataManagerBase<ShopIapPointSummaries>
    {
    }
}
