/*
 * Holds one raid boss player: which player, at what level and rarity, with three skill ids.
 */
namespace DataBase
{
    /// <summary>
    /// レイドボスの選手 (RaidPlayers)
    /// </summary>
    public class RaidPlayerData
    {
        public int raid_player_id;
        public int player_id;
        public int level;
        public int rarity_id;
        public int skill_id1;
        public int skill_id2;
        public int skill_id3;
    }
}
