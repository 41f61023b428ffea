/*
 * Holds one competition from the list response. Its open number and rarity limit range come from
 * the constructor. The current schedule and previous result stay null, and HasDetailed stays
 * false, until SetDetail is given the detail response.
 */
using Network;

namespace RENLEZA.Championship.Competitions {

    /// <summary>
    /// 大会一覧の一つの大会。詳細（日程と前回結果）を取得したらそれも持つ。
    /// </summary>
    public class CompetitionInfo {

        /// <summary>大会の開催番号</summary>
        public int OpenNumber { get; private set; }

        /// <summary>出場できる選手のレアリティの範囲（上限 0 なら制限なし）</summary>
        public ValueRange<int> RarityLimitRange { get; private set; }

        /// <summary>詳細を取得したか</summary>
        public bool HasDetailed { get; private set; }

        /// <summary>開催中の日程（開催していなければ null）</summary>
        public ChampionshipCurrentScheduleData CurrentSchedule { get; private set; }

        /// <summary>前回の結果（無ければ null）</summary>
        public ChampionshipPreviousResultData PreviousResult { get; private set; }

        public CompetitionInfo(ChampionshipData data) {
            OpenNumber = data.open_number;
            RarityLimitRange = new ValueRange<int>(data.min_rarity, data.max_rarity);
        }

        /// <summary>取得した詳細を持たせる</summary>
        public void SetDetail(ChampionshipCurrentScheduleData schedule, ChampionshipPreviousResultData previousResult) {
            CurrentSchedule = schedule;
            PreviousResult = previousResult;
            // HasDetailed is set even when both arguments are null, so it marks that a detail
            // response arrived, not that a schedule exists.
            HasDetailed = true;
        }

        public override string ToString() {
            return Utility.ToDefaultString(this);
        }
    }
}
