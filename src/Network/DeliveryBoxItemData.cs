using System;

namespace Network
{
    /// <summary>
    /// 配布ボックスのアイテム.
    /// The *_time fields are converted from the UNIX times after parsing; icon comes from the
    /// item master (Items.SetDeliveryBoxItemData).
    /// </summary>
    [JsonSerializable]
    public class DeliveryBoxItemData
    {
        public int user_delivery_box_item_id;
        public int item_id;
        public int cnt;
        public int reason_id;
        public int state;
        /// <summary>
        /// 0 means no expiry.
        /// </summary>
        public int expires;
        public int expires_at;
        public int created_at;
        public int updated_at;

        public string icon;

        [JsonNonSerialized]
        public DateTime expires_at_time;
        [JsonNonSerialized]
        public DateTime created_at_time;
        [JsonNonSerialized]
        public DateTime updated_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
