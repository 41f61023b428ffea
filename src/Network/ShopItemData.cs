/*
 * One shop product parsed from JSON: its payment type, price, campaign price and the items it
 * contains.
 */
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// ショップ商品. campaign_price 0 means no campaign.
    /// </summary>
    [JsonSerializable]
    public class ShopItemData
    {
        public int shop_item_id;
        public int sequence;
        public string icon;
        public ShopPaymentType payment_type;
        public int price;
        public int campaign_price;
        /// <summary>
        /// Each entry is an item with its count, so one product can bundle several items.
        /// </summary>
        public List<ShopItemContent> shop_item_contents;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
