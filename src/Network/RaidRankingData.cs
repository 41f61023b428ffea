/*
 * One team's row in the raid ranking, parsed from JSON.
 */
namespace Network
{
    /// <summary>
    /// レイドランキング 1 チーム分.
    /// </summary>
    [JsonSerializable]
    public class RaidRankingData
    {
        public int user_id;
        public string nickname;
        public int original_team_id;
        public int level;
        public int rank;
        /// <summary>
        /// Held as long, like the raid_point fields of the other raid types.
        /// </summary>
        public long raid_point;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
