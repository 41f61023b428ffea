/*
 * Holds one opponent player of a normal match: which player, at what level and rarity, with three
 * skill ids.
 */
namespace DataBase
{
    /// <summary>
    /// 通常試合の相手選手 (NormalMatchPlayers)
    /// </summary>
    public class NormalMatchPlayerData
    {
        public int normal_match_player_id;
        public int player_id;
        public int level;
        public int rarity_id;
        public int skill_id1;
        public int skill_id2;
        public int skill_id3;
    }
}
