namespace DataBase
{
    /// <summary>
    /// ショップ商品名 (text table ShopItemNames.csv)
    /// </summary>
    public class ShopItemNames : TextDataManagerBase<ShopItemNames>
    {
    }
}
