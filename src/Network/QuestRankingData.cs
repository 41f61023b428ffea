namespace Network
{
    /// <summary>
    /// クエストランキング 1 件分. No caller reads its members, so it declares none.
    /// </summary>
    [JsonSerializable]
    public class QuestRankingData
    {
        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
