using System;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// フレンドトレード 1 件分.
    /// displays are this user's side, tenders the partner's. expires_time and accept_at_time are
    /// converted from the UNIX times after parsing.
    /// </summary>
    [JsonSerializable]
    public class TradeDetailData
    {
        public int user_friendly_trade_id;
        public TradeState state;
        public string target_user_nickname;
        public int target_user_original_team_id;
        public List<TradeDisplayData> displays;
        public List<TradeDisplayData> tenders;
        public int expires;
        public int accept_at;

        [JsonNonSerialized]
        public DateTime expires_time;
        [JsonNonSerialized]
        public DateTime accept_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
