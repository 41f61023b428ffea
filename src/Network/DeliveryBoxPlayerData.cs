/*
 * Describes one player waiting in the delivery box, filled from the reply by JsonHelper.
 * expires_at, created_at and updated_at are plain ints, and JsonHelper leaves the *_time fields
 * beside them unset for other code to fill.
 */
using System;

namespace Network
{
    /// <summary>
    /// 配布ボックスの選手.
    /// </summary>
    [JsonSerializable]
    public class DeliveryBoxPlayerData
    {
        public int user_delivery_box_player_id;
        public int player_id;
        public int level;
        public int reason_id;
        public int state;
        /// <summary>
        /// 0 means no expiry.
        /// </summary>
        public int expires;
        public int expires_at;
        public int created_at;
        public int updated_at;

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
