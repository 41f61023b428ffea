namespace Network
{
    /// <summary>
    /// 公式戦の自分の成績. entry_category is the league the team plays in.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipUserResultData
    {
        public int entry_category;
        public int win;
        public int lose;
        public int goal_diff;
        public int rank;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
