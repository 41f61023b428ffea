/*
 * One arena grade's ranking reward as a flat row, with the award_item_* fields holding type,
 * category, id and count in one record.
 */
namespace Network
{
    /// <summary>
    /// アリーナのグレード順位で獲得した報酬（1 行 1 報酬）.
    /// </summary>
    [JsonSerializable]
    public class ArenaGradeRankingAwardData
    {
        public int arena_grade_id;
        public int award_item_type;
        public int award_item_category;
        public int award_item_id;
        public int award_item_count;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
