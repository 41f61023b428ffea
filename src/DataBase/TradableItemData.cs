namespace DataBase
{
    /// <summary>
    /// トレードできるアイテム (TradableItems): an empty time is open-ended
    /// </summary>
    public class TradableItemData
    {
        public int tradable_item_id;
        public int item_id;
        public string trade_start_at;
        public string trade_end_at;
    }
}
