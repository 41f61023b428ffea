namespace Network
{
    /// <summary>
    /// レイドランキングの自分の順位. rank 0 means not ranked.
    /// </summary>
    [JsonSerializable]
    public class RaidRaidMyRankData
    {
        public int rank;
        public long raid_point;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
