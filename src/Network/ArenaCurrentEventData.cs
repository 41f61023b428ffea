using System;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 開催中のアリーナイベントと自分の成績.
    /// event_start_at / event_end_at are date strings; the *_dateTime fields are parsed from them
    /// after the reply is read.
    /// </summary>
    [JsonSerializable]
    public class ArenaCurrentEventData
    {
        public int arena_group_id;
        public string event_start_at;
        public string event_end_at;
        public List<GachaData> arena_gachas;
        public int user_grade;
        public bool is_grade_down;
        public int user_rank;
        public int user_total_wins;
        public int user_total_loses;
        public int user_total_point;

        [JsonNonSerialized]
        public DateTime event_start_at_dateTime;
        [JsonNonSerialized]
        public DateTime event_end_at_dateTime;

        /// <summary>
        /// 開催期間中か. Both bounds are exclusive, in local time.
        /// </summary>
        public bool IsEventTerm()
        {
            DateTime now = DateTime.Now;
            return event_start_at_dateTime < now && now < event_end_at_dateTime;
        }

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
