/*
 * One reward row for a final arena grade in a group: the reward's type, its id, its category and
 * its count.
 */
namespace DataBase
{
    /// <summary>
    /// アリーナの最終グレード報酬 (ArenaFinalGradeAwards)
    /// </summary>
    public class ArenaFinalGradeAwardData
    {
        public int arena_group_id;
        public int arena_grade_id;
        public int award_item_type;
        public int award_item_id;
        public int award_item_category;
        public int award_item_count;

        /// <summary>
        /// award_item_type
        /// </summary>
        public enum AwardItemType
        {
            PLAYER = 1,
            ITEM = 2,
            STAFF = 3,
        }
    }
}
