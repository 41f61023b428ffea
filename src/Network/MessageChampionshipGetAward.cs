/*
 * Fetches championship awards for one schedule: sends the schedule id and receives the award for
 * the current phase plus a list of final-phase awards.
 */
namespace Network
{
    public class MessageChampionshipGetAward : Message
	{
        public MessageChampionshipGetAward(CallbackSuccess callback, CallbackError callbackError = null)
            :base(Command.ChampionshipGetAward, callback, callbackError)
        {
        }
		public int ChampionshipScheduleId {get;set;}
		public ChampionshipPhaseAwardData CurrentPhaseAward { get; private set;}
		public System.Collections.Generic.List<ChampionshipPhaseAwardData> FinalPhaseAwards { get; private set;}
        protected override bool SendContent (ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            // Int-typed dictionary, and the schedule id is its only entry.
            data = new System.Collections.Generic.Dictionary<string, int>();
			data["championship_schedule_id" ] = ChampionshipScheduleId;
			return true;
		}
        protected override bool CallbackNetworkContent (bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

			// The current phase award is read and stored before the final list, so a missing
			// "final_phase_awards" returns false with CurrentPhaseAward already set.
			if ( JsonHelper.FromJson<ChampionshipPhaseAwardData>(data, out ChampionshipPhaseAwardData current_award, "current_phase_award") == false)
				return false;
			CurrentPhaseAward = current_award;

			if ( GetData(data, "final_phase_awards", out System.Collections.Generic.List<ChampionshipPhaseAwardData> final_awards) == false)
				return false;
			FinalPhaseAwards = final_awards;
            return true;
        }
    }
}
