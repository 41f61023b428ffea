/*
 * One saved test team: an id, a name, the team setup and its players, with lookup by user player
 * id.
 */
using System.Collections.Generic;
using Network;

namespace GameLogicTest
{
    /// <summary>
    /// ロジックテスト用に保存するチーム（編成と選手）
    /// </summary>
    public class LogicTestTeamData
    {
        public int id;
        public string name;
        public UserTeamData team;
        public List<UserPlayerData> players;

        /// <summary>
        /// 選手ID から選手。いなければ null
        /// </summary>
        public UserPlayerData GetUserPlayer(int _userPlayerId)
        {
            // Find returns the first match, so with duplicate ids only the first player is
            // returned.
            return players.Find(n => n.user_player_id == _userPlayerId);
        }
    }
}
