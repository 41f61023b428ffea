/*
 * One purchase log entry parsed from JSON; created_at holds Unix seconds and created_at_time is
 * set from it after parsing.
 */
using System;

namespace Network
{
    /// <summary>
    /// アイテム購入履歴 1 件分. created_at_time is converted after parsing.
    /// </summary>
    [JsonSerializable]
    public class PurchaseData
    {
        public int user_log_purchase_id;
        public int shop_item_id;
        public string icon;
        public ShopPaymentType payment_type;
        public int price;
        public int created_at;

        /// <summary>
        /// Left out of JSON, so it stays at its default until converted.
        /// </summary>
        [JsonNonSerialized]
        public DateTime created_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
