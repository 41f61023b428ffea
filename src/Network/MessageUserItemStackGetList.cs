using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 所持アイテム一覧取得
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserItemStackGetList : Message {
		//OUTPUT
		public List<ItemData> UserItemStacks { get; private set; }

		public MessageUserItemStackGetList(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserItemStackGetList, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			List<ItemData> user_item_stacks;
			if (!GetData(data, "user_item_stacks", out user_item_stacks)) {
				return false;
			}
			// Each stack is joined with the item master (name, icon, effect) before it is stored.
			for (int i = 0; i < user_item_stacks.Count; i++) {
				ItemData item = user_item_stacks[i];
				DataBase.Items.Instance.SetItemData(ref item);
				user_item_stacks[i] = item;
			}
			UserItemStacks = user_item_stacks;
			return true;
		}
	}
}
