/*
 * One arena ranking entry: the user and team, rank, grade, total arena point and win and loss
 * counts.
 */
namespace Network
{
    /// <summary>
    /// アリーナランキングの 1 チーム分.
    /// </summary>
    [JsonSerializable]
    public class ArenaRankingUserData
    {
        public int user_id;
        public string nickname;
        public int original_team_id;
        public int rank;
        public int arena_grade_id;
        public int total_arena_point;
        public int match_wins;
        public int match_loses;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
