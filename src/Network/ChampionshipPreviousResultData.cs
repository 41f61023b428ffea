/*
 * Carries the previous championship's schedule, the user's own result, the champion, ranking
 * awards and stats awards. JsonHelper fills it by matching each public field name to a JSON key.
 */
using System;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 前回公式戦の結果. start_at_time / end_at_time are converted after parsing.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipPreviousResultData
    {
        public int championship_schedule_id;
        public int open_number;
        public int phase_number;
        public int start_at;
        public int end_at;
        public ChampionshipUserResultData user_result;
        public ChampionResultData champion_result;
        public List<AwardData> ranking_awards;
        public StatsMvps stats_mvps;
        public StatsAwardData stats_award;

        /// <summary>
        /// JsonHelper ignores these, so they hold DateTime.MinValue until code sets them from
        /// start_at and end_at.
        /// </summary>
        [JsonNonSerialized]
        public DateTime start_at_time;
        [JsonNonSerialized]
        public DateTime end_at_time;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
