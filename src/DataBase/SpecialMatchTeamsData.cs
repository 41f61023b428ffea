/*
 * Holds one row of the special match opponent table: the team it stands in for, its tactics id,
 * and five starting slots plus five bench slots.
 */
namespace DataBase
{
    /// <summary>
    /// スペシャルマッチの相手チーム (SpecialMatchTeams)
    /// </summary>
    public class SpecialMatchTeamsData
    {
        public int special_match_team_id;
        public int original_team_id;
        public int tactics_id;
        /// <summary>
        /// Each player id field is followed by a level field for that same slot, bench slots
        /// included.
        /// </summary>
        public int player_id1;
        public int player_id1_level;
        public int player_id2;
        public int player_id2_level;
        public int player_id3;
        public int player_id3_level;
        public int player_id4;
        public int player_id4_level;
        public int player_id5;
        public int player_id5_level;
        public int player_id_bench1;
        public int player_id_bench1_level;
        public int player_id_bench2;
        public int player_id_bench2_level;
        public int player_id_bench3;
        public int player_id_bench3_level;
        public int player_id_bench4;
        public int player_id_bench4_level;
        public int player_id_bench5;
        public int player_id_bench5_level;
    }
}
