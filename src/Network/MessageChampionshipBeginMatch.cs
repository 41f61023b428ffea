/*
 * Starts a championship match with a chosen schedule, tactics and lineup, and receives a
 * transaction id for that match. The request carries five starting slots and five bench slots,
 * each sent under its own numbered key. The reply is read only for "transaction_id".
 */
namespace Network
{
    public class MessageChampionshipBeginMatch : Message
	{
        public MessageChampionshipBeginMatch(CallbackSuccess callback, CallbackError callbackError = null)
            :base(Command.ChampionshipBeginMatch, callback, callbackError)
        {
        }

		/// <summary>
		/// All twelve request values are plain ints, so an unset slot is sent as 0, the int
		/// default.
		/// </summary>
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
		public string TransactionId { get; private set; }
		protected override bool SendContent (ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            // The dictionary is typed to int, so a non-int value added through IDictionary would
            // throw; every field sent here is an int.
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

			// TransactionId has a private setter and is filled only here, after a successful
			// reply.
			if ( GetData( data, "transaction_id", out string transactionId) == false)
				return false;
			TransactionId = transactionId;
            return true;
        }
    }
}
