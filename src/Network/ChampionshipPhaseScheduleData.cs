using System;

namespace Network
{
    /// <summary>
    /// 公式戦のフェーズ（回戦）1 つ分の日程と自分の成績.
    /// start_at_time / end_at_time are converted from the UNIX times after parsing.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipPhaseScheduleData
    {
        public int championship_schedule_id;
        public int phase_number;
        public int start_at;
        public int end_at;
        /// <summary>
        /// null when the user has no entry in this phase.
        /// </summary>
        public ChampionshipUserResultData user_result;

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
