using System;

namespace Network
{
    /// <summary>
    /// 親善試合の対戦候補. challenged_at is 0 when not yet challenged today.
    /// </summary>
    [JsonSerializable]
    public class FriendlyMatchOpponentData
    {
        public FriendData user;
        public int challenged_at;

        [JsonNonSerialized]
        public DateTime challenged_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
