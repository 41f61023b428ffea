namespace DataBase
{
    /// <summary>
    /// 課金ポイント商品説明 (text table ShopIapPointDescriptions.csv)
    /// </summary>
    public class ShopIapPointDescriptions : TextDataManagerBase<ShopIapPointDescriptions>
    {
    }
}
