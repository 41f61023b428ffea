/*
 * Holds one opponent team of a normal match: its base team, its tactics, and five starter plus
 * five bench slots, each a normal_match_player_id that points into NormalMatchPlayers.
 */
namespace DataBase
{
    /// <summary>
    /// 通常試合の相手チーム (NormalMatchTeams)
    /// </summary>
    public class NormalMatchTeamData
    {
        public int normal_match_team_id;
        public int original_team_id;
        public int tactics_id;
        public int normal_match_player_id1;
        public int normal_match_player_id2;
        public int normal_match_player_id3;
        public int normal_match_player_id4;
        public int normal_match_player_id5;
        /// <summary>
        /// Bench slots are numbered 1 to 5 like the starter slots.
        /// </summary>
        public int normal_match_player_id_bench1;
        public int normal_match_player_id_bench2;
        public int normal_match_player_id_bench3;
        public int normal_match_player_id_bench4;
        public int normal_match_player_id_bench5;
    }
}
