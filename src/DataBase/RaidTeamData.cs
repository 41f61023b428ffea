/*
 * Holds one raid boss team: its base team, its tactics, and five starter plus five bench slots,
 * each a raid_player_id that points into RaidPlayers.
 */
namespace DataBase
{
    /// <summary>
    /// レイドボスのチーム (RaidTeams)
    /// </summary>
    public class RaidTeamData
    {
        public int raid_team_id;
        public int original_team_id;
        public int tactics_id;
        public int raid_player_id1;
        public int raid_player_id2;
        public int raid_player_id3;
        public int raid_player_id4;
        public int raid_player_id5;
        public int raid_player_id_bench1;
        public int raid_player_id_bench2;
        public int raid_player_id_bench3;
        public int raid_player_id_bench4;
        public int raid_player_id_bench5;
    }
}
