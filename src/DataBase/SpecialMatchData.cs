/*
 * Holds one special match row: its group, opponent team, unlock id, sequence within the group,
 * match point cost, skill flag and uniform flag.
 */
namespace DataBase
{
    /// <summary>
    /// スペシャルマッチ (SpecialMatches)
    /// </summary>
    public class SpecialMatchData
    {
        public int special_match_id;
        public int special_match_group_id;
        public int special_match_team_id;
        public int unlock_id;
        public int sequence;
        public int match_point_cost;
        public int skill_flg;
        public int uniform_home_and_away_flg;
    }
}
