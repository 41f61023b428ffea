/*
 * Builds and parses the reply side of a trade. The caller sets the trade id, target user, a team
 * point amount, a list of user player ids and the Items and Tenders lists. SendContent packs them
 * into a new dictionary: the ids go in as the list itself, and Items and Tenders are converted
 * entry by entry with JsonHelper.ToJson. The reply is read in order: user, then user players, then
 * item stacks. The first part that fails stops parsing and returns false.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	public class MessageTradeReply : Message
	{
		public MessageTradeReply(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TradeReply, callback, callbackError) {}

		public int UserFriendlyTradeId { get; set; }
		public int TargetUserId { get; set; }
		public int TeamPoint { get; set; }
		public List<int> UserPlayerIds { get; set; }
		public List<TradeItemData> Items { get; set; }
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
			data["team_point"] = TeamPoint;
			// The id list is placed as is rather than converted entry by entry, because plain ints
			// need no JSON conversion.
			data["user_player_ids"] = UserPlayerIds;

			var items = new List<object>();
			// Items must be non-null; each TradeItemData becomes its JSON form before it is added.
			foreach(var item in Items) {
				items.Add(JsonHelper.ToJson(item));
			}
			data["items"] = items;

			var tenders = new List<object>();
			// Tenders is converted the same way and must also be set before sending.
			foreach(var item in Tenders) {
				tenders.Add(JsonHelper.ToJson(item));
			}
			data["tenders"] = tenders;

			return true;
		}

		/// <summary>
		/// Parsing stops at the first failure, so a false return can leave User set while
		/// UserPlayers and UserItemStacks still hold earlier values.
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
