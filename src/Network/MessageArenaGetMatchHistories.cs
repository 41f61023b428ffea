/*
 * Requests the match history for one arena group and keeps the parsed list. SendContent posts the
 * group id. CallbackNetworkContent stores the "match_histories" list in MatchHistoryData only when
 * the request succeeded and that key parsed; otherwise the property keeps its earlier value.
 */
namespace Network
{
    public class MessageArenaGetMatchHistories : Message
    {
		public MessageArenaGetMatchHistories(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ArenaMatchHistories, callback, callbackError)
		{ }
		public int ArenaGroupId {get;set;}
		public System.Collections.Generic.List<ArenaMatchHistoryData> MatchHistoryData { get; private set; }

        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithApi(Command);
            // The dictionary is typed to int values, so only int entries can be added through the
            // IDictionary reference.
            data = new System.Collections.Generic.Dictionary<string, int>();
			data["arena_group_id" ] = ArenaGroupId;
            return true;
        }
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

            System.Collections.Generic.List<ArenaMatchHistoryData> arenaMatchHistoryDatas;
            if ( GetData( data, "match_histories", out arenaMatchHistoryDatas) == false)
				return false;
			MatchHistoryData = arenaMatchHistoryDatas;
            return true;
        }
    }
}
