/*
 * Performs a breakthrough that uses another owned player as the material. It sends the base and
 * material player ids plus the cheat log, and on success stores the updated user and base player.
 */
namespace Network
{
    public class MessageBreakthroughUsePlayer : Message
	{
		public MessageBreakthroughUsePlayer(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.BreakthroughUsePlayer, callback, callbackError)
		{ }

		public int BaseUserPlayerId {get;set;}
		public int MaterialUserPlayerId {get;set;}

		public UserData User { get; private set ;}
		public UserPlayerData UserPlayer { get; private set ;}

		public System.Collections.Generic.List<object> CheatData {get;set;}

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            data = new System.Collections.Generic.Dictionary<string, object>();
			data["base_user_player_id"] = BaseUserPlayerId;
			data["material_user_player_id"] = MaterialUserPlayerId;
			// Uses the same "cheat_log" key and list form as the item-based breakthrough request.
			data["cheat_log"] = CheatData;
            return true;
        }

        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

			if ( JsonHelper.FromJson<UserData>( data, out UserData user, "user") == false)
				return false;
			User = user;

			// User is assigned before this step, so a missing or unparsable "user_player" returns
			// false while User already holds the new data. GetUserPlayer then builds the player
			// from the raw dictionary.
			if ( GetData ( data, "user_player", out System.Collections.IDictionary _userPlayerData) == false)
				return false;
			if ( GetUserPlayer( _userPlayerData, out UserPlayerData userPlayer) == false)
				return false;			
			UserPlayer = userPlayer;

            return true;
        }
    }
}
