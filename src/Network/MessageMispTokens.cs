/*
 * Builds the shared token body for the MISP commands. Subclasses pass in their command and either
 * keep this SendContent or, as the device change does, call it and then add fields.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// MISPのトークンを送る要求の共通部（連携の保存、連携ユーザーの取得、端末変更）
	/// </summary>
	/// <seealso cref="Message" />
	public abstract class MessageMispTokens : Message {
		//INPUT
		public string AccessToken { get; set; }		//アクセストークン
		public string IdToken { get; set; }			//アイデンティティトークン
		public string Nonce { get; set; }			//OIDC認証リクエストに含めたnonce値

		protected MessageMispTokens(Command command, CallbackSuccess callback, CallbackError callbackError) : base(command, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// A Dictionary<string,string> seen as IDictionary throws ArgumentException for
			// non-string values, so any field a subclass adds must be a string.
			data = new Dictionary<string, string>();
			data["access_token"] = AccessToken;
			data["id_token"] = IdToken;
			data["nonce"] = Nonce;
			return true;
		}
	}
}
