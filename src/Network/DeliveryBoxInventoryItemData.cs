using System;

namespace Network
{
    /// <summary>
    /// 配布ボックスの装備品（シューズ・スプレー・メダル）.
    /// delivery_category_id says which master delivery_value_id points into.
    /// </summary>
    [JsonSerializable]
    public class DeliveryBoxInventoryItemData
    {
        public string user_delivery_box_inventory_item_id;
        public int delivery_category_id;
        public int delivery_value_id;
        public int count;
        public int reason_id;
        public int state;
        /// <summary>
        /// 有効期限 UNIX時刻. 0 means no expiry.
        /// </summary>
        public int expires;
        public DateTime created_date;
        public DateTime updated_date;

        [JsonNonSerialized]
        public DateTime expires_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
