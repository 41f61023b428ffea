using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// アイテムでマッチポイント・トレーニングポイントを回復
	/// ExpiresAt picks the stack of that item to use; the server answers ITEM_EXPIRED once it has
	/// run out.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserItemStackRecoverPointByItem : Message {
		//INPUT
		public int ItemId { get; set; }
		public int ExpiresAt { get; set; }

		//OUTPUT
		public UserData User { get; private set; }
		public ItemData UserItemStack { get; private set; }		//使った後のアイテム

		public MessageUserItemStackRecoverPointByItem(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserItemStackRecoverPointByItem, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			data = new Dictionary<string, int>();
			data["item_id"] = ItemId;
			data["expires_at"] = ExpiresAt;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			UserData user;
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			User = user;

			ItemData user_item_stack;
			if (!JsonHelper.FromJson(data, out user_item_stack, "user_item_stack")) {
				return false;
			}
			DataBase.Items.Instance.SetItemData(ref user_item_stack);
			UserItemStack = user_item_stack;
			return true;
		}
	}
}
