namespace Network
{
    /// <summary>
    /// 期限・個数制限つきのショップ商品. limit_end_at is a UNIX time, 0 for none.
    /// </summary>
    [JsonSerializable]
    public class ShopLimitedItemData : ShopItemData
    {
        public ShopLimitType limit_type;
        public int limit_count;
        public long limit_end_at;
    }
}
