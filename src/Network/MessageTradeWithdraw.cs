/*
 * Builds and parses the trade withdraw request. The caller sets the trade id, the target user, a
 * TradeState and the Displays and Tenders lists. SendContent sends the state as an integer and
 * turns each list entry into JSON. CallbackNetworkContent reads user, user players and item
 * stacks, in that order. The first part that fails returns false.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	public class MessageTradeWithdraw : Message
	{
		public MessageTradeWithdraw(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TradeWithdraw, callback, callbackError) {}

		public int UserFriendlyTradeId { get; set; }
		public int TargetUserId { get; set; }
		public TradeState State { get; set; }
		public List<TradeDisplayData> Displays { get; set; }
		public List<TradeDisplayData> Tenders { get; set; }

		public UserData User { get; private set; }
		public List<UserPlayerData> UserPlayers { get; private set; }
		public List<ItemData> UserItemStacks { get; private set; }

		protected override bool SendContent(ref string url,ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			data = new Dictionary<string, object>();
			data["user_friendly_trade_id"] = UserFriendlyTradeId;
			data["target_user_id"] = TargetUserId;
			// The enum is cast to int, so the number is sent rather than the name; changing the
			// values of TradeState changes what the server receives.
			data["state"] = (int)State;

			var displays = new List<object>();
			// Displays and Tenders must both be non-null before sending, or these loops throw.
			foreach(var item in Displays) {
				displays.Add(JsonHelper.ToJson(item));
			}
			data["displays"] = displays;

			var tenders = new List<object>();
			foreach(var item in Tenders) {
				tenders.Add(JsonHelper.ToJson(item));
			}
			data["tenders"] = tenders;

			return true;
		}

		/// <summary>
		/// Reads the three response parts in a fixed order and stops at the first missing one,
		/// leaving the later properties untouched.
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

			return true;
		}
	}
}
