namespace Network
{
    /// <summary>
    /// 不正検知ログ 1 件分（サーバへ送る）. msg holds the details as a JSON text.
    /// </summary>
    [JsonSerializable]
    public class CheatLogData
    {
        /// <summary>
        /// 検知の種類.
        /// </summary>
        public enum CheatType
        {
            CHEAT_SCORE,
            CHEAT_PLAYER,
            CHEAT_CSV,
            CHEAT_CSV_VALUE,
        }

        /// <summary>
        /// 試合の種類. NotMatch is outside a match.
        /// </summary>
        public enum MatchType
        {
            NotMatch,
            Quest,
            SpecialQuest,
            Championship,
            FriendlyMatch,
        }

        /// <summary>
        /// クォーター. The first four follow the quarter index 0 to 3.
        /// </summary>
        public enum QuarterState
        {
            Q1,
            Q2,
            Q3,
            Q4,
            OverTime,
            MatchEnd,
        }

        public CheatType type;
        public string match_type;
        public int match_id;
        public string msg;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
