using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// アカウント連携の保存（MISP）
	/// Links this account to the MISP identity in the tokens, so it can be moved to another device.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserSaveMispConnection : MessageMispTokens {
		public MessageUserSaveMispConnection(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserSaveMispConnection, callback, callbackError) {
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			return success;
		}
	}
}
