/*
 * Sends the player id, the item id and the count, then reads back the updated player and the item
 * stack left after use. The protected constructor lets a subclass reuse this request and reply
 * under another command.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// アイテムで選手に経験値を付与
	/// cnt items are used on the player at once.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserItemStackAddExpByItem : Message {
		//INPUT
		public int UserPlayerId { get; set; }
		public int ItemId { get; set; }
		public int cnt { get; set; }		//使う個数

		//OUTPUT
		public UserPlayerData UserPlayer { get; private set; }
		public ItemData UserItemStack { get; private set; }		//使った後のアイテム

		public MessageUserItemStackAddExpByItem(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserItemStackAddExpByItem, callback, callbackError) {
		}

		/// <summary>同じ要求と戻り値の別コマンド（レベルアップ）用</summary>
		protected MessageUserItemStackAddExpByItem(Command command, CallbackSuccess callback, CallbackError callbackError) : base(command, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// The values are ints, so the body holds only the two ids and the count.
			data = new Dictionary<string, int>();
			data["user_player_id"] = UserPlayerId;
			data["item_id"] = ItemId;
			data["cnt"] = cnt;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			IDictionary user_player;
			UserPlayerData userPlayerData;
			// user_player must be an object: it is taken as an IDictionary and then converted by
			// GetUserPlayer, and a failure at either step fails the call.
			if (!GetData(data, "user_player", out user_player) || !GetUserPlayer(user_player, out userPlayerData)) {
				return false;
			}
			// UserPlayer is set before the item stack is parsed, so it stays set even if that
			// later step fails.
			UserPlayer = userPlayerData;

			ItemData user_item_stack;
			if (!JsonHelper.FromJson(data, out user_item_stack, "user_item_stack")) {
				return false;
			}
			// Runs before the stack is published, so UserItemStack already carries the master
			// fields that SetItemData adds.
			DataBase.Items.Instance.SetItemData(ref user_item_stack);
			UserItemStack = user_item_stack;
			return true;
		}
	}
}
