namespace DataBase
{
    /// <summary>
    /// トレード可能アイテムマスター。TradableItems.csv
    /// </summary>
    public class TradableItems : ManagerBase<TradableItems, TradableItemData>
    {    }
}
