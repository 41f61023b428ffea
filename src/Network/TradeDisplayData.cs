namespace Network
{
    /// <summary>
    /// トレードの出品・提示 1 件分.
    /// A player entry fills player_id and its parameters; an item entry fills item_id and cnt.
    /// </summary>
    [JsonSerializable]
    public class TradeDisplayData
    {
        public int player_id;
        public int level;
        public int exp;
        public int rarity_id;
        public int skill_id1;
        public int skill_id2;
        public int skill_id3;
        public int item_id;
        public int cnt;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
