using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// MISP連携済みユーザーの取得
	/// Looks up the account linked to the MISP identity in the tokens, for the player to confirm
	/// before the device change.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserGetMispUser : MessageMispTokens {
		//OUTPUT
		public int UserId { get; private set; }
		public string Nickname { get; private set; }

		public MessageUserGetMispUser(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserGetMispUser, callback, callbackError) {
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			int user_id;
			if (!GetData(data, "user_id", out user_id)) {
				return false;
			}
			UserId = user_id;

			string nickname;
			if (!GetData(data, "nickname", out nickname)) {
				return false;
			}
			Nickname = nickname;
			return true;
		}
	}
}
