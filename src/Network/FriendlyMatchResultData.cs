using System;

namespace Network
{
    /// <summary>
    /// 親善試合の結果 1 件分.
    /// </summary>
    [JsonSerializable]
    public class FriendlyMatchResultData
    {
        /// <summary>
        /// state の値. Invalid is a match that did not end properly.
        /// </summary>
        public enum State
        {
            Valid = 0,
            Invalid = 1,
        }

        public FriendData user;
        public int user_score;
        public int opponent_score;
        public uint state;
        public int created_at;

        [JsonNonSerialized]
        public DateTime created_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
