/*
 * The previous official championship winner: the team's identity and level, its wins, losses, goal
 * difference and final rank, and its user_players roster.
 */
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 前回公式戦の優勝チーム.
    /// </summary>
    [JsonSerializable]
    public class ChampionResultData
    {
        public int user_id;
        public string nickname;
        public int original_team_id;
        public int level;
        public int win;
        public int lose;
        public int goal_diff;
        public int rank;
        public List<UserPlayerData> user_players;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
