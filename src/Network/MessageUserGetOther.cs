using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// 他ユーザー情報取得
	/// With EventKillerType Arena the server works out the key player in the arena group
	/// EventGroupID, as the arena screens show it.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserGetOther : Message {
		/// <summary>
		/// 詳細を開いた場所
		/// </summary>
		public enum KillerType {
			None,
			Arena,
		}

		//INPUT
		public int UserId { get; set; }
		public KillerType EventKillerType { get; set; }
		public int EventGroupID { get; set; }

		//OUTPUT
		public OtherUserData User { get; private set; }

		public MessageUserGetOther(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserGetOther, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			data = new Dictionary<string, int>();
			data["target_user_id"] = UserId;
			data["killer_type"] = (int)EventKillerType;
			data["event_group_id"] = EventGroupID;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			OtherUserData user;
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			user.logged_in_at_time = Utility.ToDateTime(user.logged_in_at);
			User = user;
			return true;
		}
	}
}
