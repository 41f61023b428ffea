namespace Network
{
    /// <summary>
    /// 公式戦の一覧 1 件分. max_rarity 0 means no rarity limit.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipData
    {
        public int open_number;
        public int min_rarity;
        public int max_rarity;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
