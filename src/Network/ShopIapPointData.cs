namespace Network
{
    /// <summary>
    /// 課金ポイント商品. price is the store's price text, which replaces the server's.
    /// </summary>
    [JsonSerializable]
    public class ShopIapPointData
    {
        public int shop_iap_point_id;
        public string product_id;
        public int sequence;
        public string name;
        public string icon;
        public int iap_point;
        public float iap_point_price;
        public string price;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
