using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 開催中の公式戦の日程. current_phase_number names the phase now being played.
    /// </summary>
    [JsonSerializable]
    public class ChampionshipCurrentScheduleData
    {
        public int open_number;
        public int current_phase_number;
        public EntryStatus entry_status;
        public int match_point_cost;
        public List<ChampionshipPhaseScheduleData> phase_schedules;

        /// <summary>
        /// 現在のフェーズ. null when there is none.
        /// </summary>
        public ChampionshipPhaseScheduleData GetNowPhaseData()
        {
            return GetPhaseData(current_phase_number);
        }

        /// <summary>
        /// ひとつ前（終了した）フェーズ. null when the current phase is the first.
        /// </summary>
        public ChampionshipPhaseScheduleData GetPreviousPhaseData()
        {
            return GetPhaseData(current_phase_number - 1);
        }

        private ChampionshipPhaseScheduleData GetPhaseData(int phaseNumber)
        {
            if (phase_schedules == null)
            {
                return null;
            }
            return phase_schedules.Find(phase => phase != null && phase.phase_number == phaseNumber);
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
