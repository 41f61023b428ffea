/*
 * A limited shop item with the category_id that files it in the shop list.
 */
namespace Network
{
    /// <summary>
    /// ショップ一覧の商品（カテゴリつき）.
    /// </summary>
    [JsonSerializable]
    public class ShopInfoItemData : ShopLimitedItemData
    {
        public int category_id;
    }
}
