/*
 * Requests the current mission ids with no parameters and stores the list returned under
 * mission_ids in MissionIds.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {

	/// <summary>
	/// ミッションを取得する
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageMissionGet : Message {

		//OUT
		public List<int> MissionIds { get; private set; }


		public MessageMissionGet(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.MissionGet, callback, callbackError) {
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
			//ミッションの結果
			List<int> mission_ids;
			// GetData is called with int as its type argument to read the id list; on failure
			// MissionIds keeps its earlier value.
			if (!GetData<int>(data, "mission_ids", out mission_ids)) {
				return false;
			}
			MissionIds = mission_ids;
			return true;
		}
	}
}
