/*
 * One team level row: the exp value for that level and its caps on points, players, friends and
 * rarity count.
 */
namespace DataBase
{
    /// <summary>
    /// チームレベル (TeamLevels)
    /// </summary>
    public class TeamLevelData
    {
        public int level;
        public int exp;
        public int max_training_point;
        public int max_match_point;
        public int max_player_cnt;
        public int max_friend_cnt;
        public int max_rarity_cnt;
    }
}
