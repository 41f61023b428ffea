/*
 * Saves the tutorial progress: the request carries tutorial_state and complete from the two
 * inputs, and nothing is read back from the reply.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// チュートリアル進捗の保存. Complete marks the tutorial as finished.
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageUserSetTutorialState : Message {
		//INPUT
		public int TutorialState { get; set; }
		public bool Complete { get; set; }

		public MessageUserSetTutorialState(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.UserSetTutorialState, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			var param = new Dictionary<string, object>();
			param["tutorial_state"] = TutorialState;
			param["complete"] = Complete;
			data = param;
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			// The reply has no fields this class needs, so the result is only whether the call
			// itself succeeded.
			return success;
		}
	}
}
