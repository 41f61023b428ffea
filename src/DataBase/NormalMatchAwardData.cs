/*
 * Holds one reward row of a normal match; NormalMatchAwards groups these by normal_match_id.
 */
namespace DataBase
{
    /// <summary>
    /// 通常試合の報酬 (NormalMatchAwards)
    /// </summary>
    public class NormalMatchAwardData
    {
        public int normal_match_id;
        public int player_id;
        public int item_id;
        public int cnt;
        public int inventory_type;
        public int inventory_id;
    }
}
