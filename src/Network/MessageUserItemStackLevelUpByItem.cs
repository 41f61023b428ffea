namespace Network {
	/// <summary>
	/// アイテムで選手のレベルを上げる
	/// cnt items are used on the player at once; request and reply are those of add_exp_by_item.
	/// </summary>
	/// <seealso cref="MessageUserItemStackAddExpByItem" />
	public class MessageUserItemStackLevelUpByItem : MessageUserItemStackAddExpByItem {
		public MessageUserItemStackLevelUpByItem(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserItemStackLevelUpByItem, callback, callbackError) {
		}
	}
}
