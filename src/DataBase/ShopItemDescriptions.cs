namespace DataBase
{
    /// <summary>
    /// ショップ商品説明 (text table ShopItemDescriptions.csv)
    /// </summary>
    public class ShopItemDescriptions : TextDataManagerBase<ShopItemDescriptions>
    {
    }
}
