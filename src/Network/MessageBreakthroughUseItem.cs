/*
 * Performs a breakthrough using an item: sends the base player id, the item id and the cheat log
 * list, then reads back the updated user and the updated player.
 */
namespace Network
{
    public class MessageBreakthroughUseItem : Message
	{
		public MessageBreakthroughUseItem(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.BreakthroughUseItem, callback, callbackError)
		{ }
		public int BaseUserPlayerId {get;set;}
		public int ItemId {get;set;}

		public UserData User { get; private set ;}
		public UserPlayerData UserPlayer { get; private set ;}

		public System.Collections.Generic.List<object> CheatData {get;set;}


        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            data = new System.Collections.Generic.Dictionary<string, object>();
			data["base_user_player_id"] = BaseUserPlayerId;
			data["item_id"] = ItemId;
			// CheatData is passed as the list object itself under the "cheat_log" key.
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

			// The player is read in two steps: "user_player" is first fetched as a raw dictionary,
			// then GetUserPlayer converts it. If either step fails, the method returns false with
			// User already set.
			if ( GetData ( data, "user_player", out System.Collections.IDictionary _userPlayerData) == false)
				return false;
			if ( GetUserPlayer( _userPlayerData, out UserPlayerData userPlayer) == false)
				return false;			
			UserPlayer = userPlayer;

            return true;
        }

    }
}
