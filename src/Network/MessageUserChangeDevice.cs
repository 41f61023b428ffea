using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 端末変更（MISP）
	/// Moves the account linked to the MISP identity onto this device's uuid. The caller saves the
	/// returned user id.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserChangeDevice : MessageMispTokens {
		//OUTPUT
		public int UserId { get; private set; }

		public MessageUserChangeDevice(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserChangeDevice, callback, callbackError) {
		}

		//要求値（トークンに端末のuuidを加える）
		protected override bool SendContent(ref string url, ref IDictionary data) {
			base.SendContent(ref url, ref data);
			data["uuid"] = manager.Uiid;
			return true;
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
			return true;
		}
	}
}
