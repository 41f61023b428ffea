/*
 * One item and its count inside a shop product's shop_item_contents list.
 */
namespace Network
{
    /// <summary>
    /// ショップ商品の中身（アイテムと個数）.
    /// </summary>
    [JsonSerializable]
    public class ShopItemContent
    {
        public int item_id;
        public int cnt;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
