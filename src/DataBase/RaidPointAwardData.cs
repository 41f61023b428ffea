/*
 * Holds one point reward row of a raid group; raid_point is a long, so point values beyond the int
 * range fit.
 */
namespace DataBase
{
    /// <summary>
    /// レイドのポイント報酬 (RaidPointAwards)
    /// </summary>
    public class RaidPointAwardData
    {
        public int raid_group_id;
        public long raid_point;
        public int player_id;
        public int item_id;
        public int inventory_category_id;
        public int inventory_value_id;
        public int cnt;
    }
}
