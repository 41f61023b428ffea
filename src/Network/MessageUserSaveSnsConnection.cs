using System.Collections;

namespace Network {
	/// <summary>
	/// SNS投稿の記録. The server stamps sns_share_at on the user and returns it.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserSaveSnsConnection : Message {
		//OUTPUT
		public UserData User { get; private set; }

		public MessageUserSaveSnsConnection(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserSaveSnsConnection, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}

			UserData user;
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			User = user;
			return true;
		}
	}
}
