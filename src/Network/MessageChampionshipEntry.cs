/*
 * Enters the player into a championship with a schedule, tactics and a lineup of five starters
 * plus five bench players. It then reads back the entered schedule id, the current schedule and
 * the entry awards. The request body is the same as the begin-match request, key for key. Response
 * fields are read and stored one by one, so a failure at a later key returns false with the
 * earlier properties already set.
 */
namespace Network
{
    public class MessageChampionshipEntry : Message
	{
        public MessageChampionshipEntry(CallbackSuccess callback, CallbackError callbackError = null)
            :base(Command.ChampionshipEntry, callback, callbackError)
        {
        }
		public int ChampionshipScheduleId {get;set;}
		public int TacticsId {get;set;}
		public int UserPlayerId1 {get;set;}
		public int UserPlayerId2 {get;set;}
		public int UserPlayerId3 {get;set;}
		public int UserPlayerId4 {get;set;}
		public int UserPlayerId5 {get;set;}
		public int UserPlayerIdBench1 {get;set;}
		public int UserPlayerIdBench2 {get;set;}
		public int UserPlayerIdBench3 {get;set;}
		public int UserPlayerIdBench4 {get;set;}
		public int UserPlayerIdBench5 {get;set;}
		/// <summary>
		/// Read from the reply's "championship_schedule_id", not copied from the request value.
		/// </summary>
		public int EntriedChampionshipScheduleId { get; private set;}
		public ChampionshipEntryAwardItem[] EntryAwards { get; private set;}
		public ChampionshipCurrentScheduleData CurrentSchedule { get; private set;}

		protected override bool SendContent (ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            data = new System.Collections.Generic.Dictionary<string, int>();
			data["championship_schedule_id" ] = ChampionshipScheduleId;
			data["tactics_id" ] = TacticsId;
			data["user_player_id1" ] = UserPlayerId1;
			data["user_player_id2" ] = UserPlayerId2;
			data["user_player_id3" ] = UserPlayerId3;
			data["user_player_id4" ] = UserPlayerId4;
			data["user_player_id5" ] = UserPlayerId5;
			data["user_player_id_bench1" ] = UserPlayerIdBench1;
			data["user_player_id_bench2" ] = UserPlayerIdBench2;
			data["user_player_id_bench3" ] = UserPlayerIdBench3;
			data["user_player_id_bench4" ] = UserPlayerIdBench4;
			data["user_player_id_bench5" ] = UserPlayerIdBench5;
			return true;
		}

        protected override bool CallbackNetworkContent (bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

			if ( GetData( data, "championship_schedule_id", out int entriedChampionshipScheduleId) == false)
				return false;
			EntriedChampionshipScheduleId = entriedChampionshipScheduleId;

            if ( JsonHelper.FromJson<ChampionshipCurrentScheduleData>(data, out ChampionshipCurrentScheduleData current_schedule, "current_schedule") == false)
				return false;
			// Each phase schedule gets start_at_time and end_at_time computed from its raw
			// start_at and end_at through Utility.ToDateTime. A null schedule or phase list skips
			// this step, and CurrentSchedule is set to whatever was parsed, possibly null.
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

			if ( GetData( data, "entry_awards", out System.Collections.Generic.List<ChampionshipEntryAwardItem> entryAwards) == false)
				return false;
			// The award list is copied into an array, so later changes to EntryAwards do not touch
			// the parsed list.
			EntryAwards = entryAwards.ToArray();

            return true;
        }
    }
}
