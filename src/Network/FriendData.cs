using System;

namespace Network
{
    /// <summary>
    /// フレンド（他ユーザー）1 人分.
    /// logged_in_at_time and trade_expires_time are converted from the UNIX times after parsing.
    /// </summary>
    [JsonSerializable]
    public class FriendData
    {
        public int user_id;
        public string nickname;
        public int original_team_id;
        public int level;
        public int key_player_id;
        public int main_team_power;
        public int logged_in_at;
        public TradeState trade_state;
        /// <summary>
        /// トレードの期限 UNIX時刻. 0 when it has run out.
        /// </summary>
        public int trade_expires;

        [JsonNonSerialized]
        public DateTime logged_in_at_time;
        [JsonNonSerialized]
        public DateTime trade_expires_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
