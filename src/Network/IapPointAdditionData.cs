/*
 * Records one paid-point purchase: the shop entry, the points, the icon, the price kept as a
 * string and the UNIX update time. JsonHelper reads these and leaves updated_at_time unset.
 */
using System;

namespace Network
{
    /// <summary>
    /// 課金ポイント購入履歴 1 件分. updated_at_time is converted after parsing.
    /// </summary>
    [JsonSerializable]
    public class IapPointAdditionData
    {
        public int shop_iap_point_id;
        public int iap_point;
        public string icon;
        public string price;
        public int updated_at;

        [JsonNonSerialized]
        public DateTime updated_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
