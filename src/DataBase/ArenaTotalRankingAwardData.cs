/*
 * One total ranking reward row: a rank range from rank_start to rank_end within a group, plus the
 * reward's type, id, category and count.
 */
namespace DataBase
{
    /// <summary>
    /// アリーナの総合順位報酬 (ArenaTotalRankingAwards)
    /// </summary>
    public class ArenaTotalRankingAwardData
    {
        public int arena_group_id;
        public int rank_start;
        public int rank_end;
        public int award_item_type;
        public int award_item_id;
        public int award_item_category;
        public int award_item_count;
    }
}
