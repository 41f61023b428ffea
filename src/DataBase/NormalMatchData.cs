/*
 * Holds one normal match row, linking it to its group, its opponent team, an unlock id and the
 * following match through next_normal_match_id.
 */
namespace DataBase
{
    /// <summary>
    /// 通常試合 (NormalMatches)
    /// </summary>
    public class NormalMatchData
    {
        public int normal_match_id;
        public int normal_match_group_id;
        public int normal_match_team_id;
        public int next_normal_match_id;
        public int unlock_id;
        public int match_point_cost;
        public int skill_flg;
        public int uniform_home_and_away_flg;
    }
}
