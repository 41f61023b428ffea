/*
 * Monthly quest result parsed from JSON: the schedule it belongs to and the league up or down
 * outcome.
 */
namespace Network
{
    /// <summary>
    /// クエストの月間成績.
    /// </summary>
    [JsonSerializable]
    public class QuestUserMonthlyResultData
    {
        public int quest_monthly_schedule_id;
        public LeagueUpDownData league_up_down;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
