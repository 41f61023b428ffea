using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// アカウント連携の保存（MISP）
	/// Links this account to the MISP identity in the tokens, so it can be moved to another device.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserSaveMispConnection : Message {
		//INPUT
		public string AccessToken { get; set; }		//アクセストークン
		public string IdToken { get; set; }			//アイデンティティトークン
		public string Nonce { get; set; }			//OIDC認証リクエストに含めたnonce値

		public MessageUserSaveMispConnection(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserSaveMispConnection, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			data = new Dictionary<string, string>();
			data["access_token"] = AccessToken;
			data["id_token"] = IdToken;
			data["nonce"] = Nonce;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			return success;
		}
	}
}
