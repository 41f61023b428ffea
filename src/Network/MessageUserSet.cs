using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// ユーザー情報変更（チーム名・好きなチーム）
	/// Only what is set is sent: a null Nickname or an OriginalTeamId of 0 leaves that value as it
	/// is.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserSet : Message {
		//INPUT
		public string Nickname { get; set; }
		public int OriginalTeamId { get; set; }

		public MessageUserSet(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserSet, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			var param = new Dictionary<string, object>();
			if (Nickname != null) {
				param["nickname"] = Nickname;
			}
			if (OriginalTeamId != 0) {
				param["original_team_id"] = OriginalTeamId;
			}
			data = param;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			return success;
		}
	}
}
