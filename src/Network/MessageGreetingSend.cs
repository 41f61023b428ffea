/*
 * Sends a greeting message id to one target user and reports success only from the server's
 * success flag; the response body is not read.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// フレンドに挨拶を送る
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageGreetingSend : Message {
		//INPUT
		public int TargetUserId { get; set; }
		public int GreetingMessageId { get; set; }

		public MessageGreetingSend(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.GreetingSend, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// Both values travel as int parameters, target_user_id and greeting_message_id.
			data = new Dictionary<string, int> {
				{ "target_user_id", TargetUserId },
				{ "greeting_message_id", GreetingMessageId },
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
