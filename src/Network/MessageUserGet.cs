/*
 * Requests the user's own data and on success fills User, UserStats and FriendCnt in that order.
 * The whole call fails if any of the three keys is missing or has the wrong type.
 */
using System.Collections;

namespace Network {
	/// <summary>
	/// ユーザー情報取得
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserGet : Message {
		//OUTPUT
		public UserData User { get; private set; }
		public UserStatsData UserStats { get; private set; }
		public int FriendCnt { get; private set; }		//フレンド数

		public MessageUserGet(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserGet, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			// The command needs only the base URL parameters, so data is left as it was passed in.
			url = GetUrlWithBaseParam(Command);
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			UserData user;
			// A JSON null under "user" still passes and leaves User null.
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			User = user;

			UserStatsData user_stats;
			if (!JsonHelper.FromJson(data, out user_stats, "user_stats")) {
				return false;
			}
			UserStats = user_stats;

			int friend_cnt;
			if (!GetData(data, "friend_cnt", out friend_cnt)) {
				return false;
			}
			FriendCnt = friend_cnt;
			return true;
		}
	}
}
