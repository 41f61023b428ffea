/*
 * Sends one target user id to the friend-decline command and reports success only from the
 * server's success flag, reading nothing from the response body.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// フレンドを拒否
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageFriendDecline : Message {
		//INPUT
		public int TargetUserId { get; set; }

		public MessageFriendDecline(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.FriendDecline, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// TargetUserId travels as the single int parameter target_user_id.
			data = new Dictionary<string, int> {
				{ "target_user_id", TargetUserId },
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}
			//API成功
			return true;
		}
	}
}
