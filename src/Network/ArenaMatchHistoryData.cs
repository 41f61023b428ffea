/*
 * Holds one past arena match read from the server: the opponent's id, nickname, level, team and
 * team power, and both final scores from the user's side.
 */
namespace Network
{
    /// <summary>
    /// アリーナの対戦履歴 1 件分. match_state 1 is a finished match.
    /// </summary>
    [JsonSerializable]
    public class ArenaMatchHistoryData
    {
        public int opponent_user_id;
        public string opponent_user_nickname;
        public int opponent_user_level;
        public int opponent_user_team_id;
        public int opponent_user_team_power;
        public int user_score;
        public int opponent_score;
        public int match_state;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
