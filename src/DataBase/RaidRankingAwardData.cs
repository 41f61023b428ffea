/*
 * Holds one ranking reward row of a raid group, covering the rank range rank_start to rank_end.
 */
namespace DataBase
{
    /// <summary>
    /// レイドの順位報酬 (RaidRankingAwards)
    /// </summary>
    public class RaidRankingAwardData
    {
        public int raid_group_id;
        public int rank_start;
        public int rank_end;
        public int player_id;
        public int item_id;
        public int cnt;
    }
}
