/*
 * Asks the server for arena opponents to match against, sending an empty body, and on success
 * stores the parsed "users" list in Opponents.
 */
namespace Network
{
    public sealed class MessageArenaGetMatching : Message 
	{
		public MessageArenaGetMatching(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ArenaGetMatching, callback, callbackError)
        { }
		public System.Collections.Generic.List<ArenaMatchOpponentData> Opponents { get; set; }

        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            data = new System.Collections.Generic.Dictionary<string, object>();
            return true;
        }
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

            System.Collections.Generic.List<ArenaMatchOpponentData> arenaMatchOpponentDatas;
            // A failed request or a missing "users" key returns false and leaves Opponents as it
            // was.
            if ( GetData( data, "users", out arenaMatchOpponentDatas) == false)
				return false;
			Opponents = arenaMatchOpponentDatas;
            return true;
        }
    }
}
