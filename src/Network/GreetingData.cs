using System;

namespace Network
{
    /// <summary>
    /// フレンドからの挨拶 1 件分. created_at_time is converted from created_at after parsing.
    /// </summary>
    [JsonSerializable]
    public class GreetingData
    {
        public int created_at;

        [JsonNonSerialized]
        public DateTime created_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
