/*
 * Builds and parses the trade receive request. The caller fills the trade id, the target user and
 * the Displays and Tenders lists before sending. SendContent puts these in a fresh dictionary,
 * turning each list entry into its JSON form. CallbackNetworkContent then reads user,
 * user_players, user_item_stacks and iap_point from the reply, in that order, into the read-only
 * response properties. The first missing or unreadable part stops parsing with false; properties
 * already read keep their new values and the rest keep their old ones.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	public class MessageTradeReceive : Message
	{
		public MessageTradeReceive(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TradeReceive, callback, callbackError) {}

		public int UserFriendlyTradeId { get; set; }
		public int TargetUserId { get; set; }
		public List<TradeDisplayData> Displays { get; set; }
		public List<TradeDisplayData> Tenders { get; set; }

		public UserData User { get; private set; }
		public List<UserPlayerData> UserPlayers { get; private set; }
		public List<ItemData> UserItemStacks { get; private set; }
		public int IapPoint { get; private set; }

		protected override bool SendContent(ref string url,ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			// A new dictionary replaces whatever the caller passed in, so only the keys set below
			// are sent.
			data = new Dictionary<string, object>();
			data["user_friendly_trade_id"] = UserFriendlyTradeId;
			data["target_user_id"] = TargetUserId;

			var displays = new List<object>();
			// Each TradeDisplayData is converted with JsonHelper.ToJson before it is added, so the
			// server gets an array of serialized objects; Displays must be set, since a null list
			// makes this foreach throw.
			foreach(var item in Displays) {
				displays.Add(JsonHelper.ToJson(item));
			}
			data["displays"] = displays;

			var tenders = new List<object>();
			// Tenders follows the same rule as Displays and must also be non-null.
			foreach(var item in Tenders) {
				tenders.Add(JsonHelper.ToJson(item));
			}
			data["tenders"] = tenders;

			return true;
		}

		/// <summary>
		/// A false return covers both a failed request and a reply missing a required key, so
		/// callers can only trust the response properties when true comes back.
		/// </summary>
		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			UserData user;
			if (!JsonHelper.FromJson<UserData>(data,out user, "user")) {
				return false;
			}
			this.User = user;

			List<UserPlayerData> user_players;
			if (!GetUserPlayerList (data,out user_players)) {
				return false;
			}
			this.UserPlayers = user_players;

			List<ItemData> item_stack_list;
			if (!GetData<ItemData>(data, "user_item_stacks",out item_stack_list)) {
				return false;
			}
			this.UserItemStacks = item_stack_list;

			int iap_point;
			// iap_point is required here; a reply without it fails the whole parse even though
			// User, UserPlayers and UserItemStacks were already filled.
			if (!GetData(data, "iap_point",out iap_point)) {
				return false;
			}
			this.IapPoint = iap_point;

			return true;
		}
	}
}
