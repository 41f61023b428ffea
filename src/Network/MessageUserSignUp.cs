using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 新規登録
	/// Creates the account for this device's uuid and saves the new user id on the device. The
	/// session starts at the login that follows.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserSignUp : Message {
		//INPUT
		public string Nickname { get; set; }		//チーム名
		public int OriginalTeamId { get; set; }		//好きなチーム

		public MessageUserSignUp(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserSignUp, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			var param = new Dictionary<string, object>();
			param["uuid"] = manager.Uiid;
			param["nickname"] = Nickname;
			param["original_team_id"] = OriginalTeamId;
			data = param;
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

			// A user id that cannot be stored would leave the device without an account, so it
			// counts as a failure.
			return manager.SaveUserId(user_id);
		}
	}
}
