/*
 * Requests the current championship schedule and the previous result, sending no body; its
 * attribute marks it Obsolete. Both objects are parsed with JsonHelper. Each gets its DateTime
 * fields derived from its raw start and end values, but only when the object is non-null.
 */
using System;
namespace Network
{
    [Obsolete("use MessageChampioshipDetail instead")]
    public class MessageChampionshipGet : Message
    {
		public MessageChampionshipGet(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ChampionshipGet, callback, callbackError)
		{ }
		public ChampionshipCurrentScheduleData CurrentSchedule { get; private set; }
		public ChampionshipPreviousResultData PreviousResult { get; private set; }

        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            return true;
        }
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

			if (!JsonHelper.FromJson<ChampionshipCurrentScheduleData>(data, out ChampionshipCurrentScheduleData current_schedule, "current_schedule"))
			{
				return false;
			}
			// A null schedule or null phase list is allowed and is stored as is.
			if (current_schedule != null && (current_schedule.phase_schedules != null))
			{
				foreach (ChampionshipPhaseScheduleData phase_schedule in current_schedule.phase_schedules)
				{
					ChampionshipPhaseScheduleData data2 = phase_schedule;
					data2.start_at_time = Utility.ToDateTime(data2.start_at);
					data2.end_at_time = Utility.ToDateTime(data2.end_at);
				}
			}
			CurrentSchedule = current_schedule;

			// CurrentSchedule is already assigned, so a failure while parsing "previous_result"
			// returns false with only the schedule updated.
			if (!JsonHelper.FromJson<ChampionshipPreviousResultData>(data, out ChampionshipPreviousResultData previous_result, "previous_result"))
			{
				return false;
			}
			if (previous_result != null)
			{
				previous_result.start_at_time = Utility.ToDateTime(previous_result.start_at);
				previous_result.end_at_time = Utility.ToDateTime(previous_result.end_at);
			}
			PreviousResult = previous_result;

            return true;
        }

    }
}
