/*
 * One arena opponent candidate with what the list needs: id, nickname, level, team, team power,
 * grade and win and loss counts.
 */
namespace Network
{
    /// <summary>
    /// アリーナの対戦候補 1 チーム分.
    /// </summary>
    [JsonSerializable]
    public class ArenaMatchOpponentData
    {
        public int opponent_user_id;
        public string opponent_user_nickname;
        public int opponent_user_level;
        public int opponent_user_team_id;
        public int opponent_user_team_power;
        public int opponent_user_grade_id;
        public int opponent_match_wins;
        public int opponent_match_loses;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
