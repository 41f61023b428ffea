/*
 * Reports a monthly league move from previous_league_id to next_league_id, with rank and score
 * read by JsonHelper from same-named keys.
 */
namespace Network
{
    /// <summary>
    /// クエストの月間リーグ昇降格.
    /// </summary>
    [JsonSerializable]
    public class LeagueUpDownData
    {
        public int previous_league_id;
        public int next_league_id;
        public int rank;
        public int score;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
