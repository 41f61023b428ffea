using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 端末変更（MISP）
	/// Moves the account linked to the MISP identity onto this device's uuid. The caller saves the
	/// returned user id.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserChangeDevice : Message {
		//INPUT
		public string AccessToken { get; set; }
		public string IdToken { get; set; }
		public string Nonce { get; set; }

		//OUTPUT
		public int UserId { get; private set; }

		public MessageUserChangeDevice(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserChangeDevice, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			data = new Dictionary<string, string>();
			data["uuid"] = manager.Uiid;
			data["access_token"] = AccessToken;
			data["id_token"] = IdToken;
			data["nonce"] = Nonce;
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
