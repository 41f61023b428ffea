/*
 * Reports a list of mission ids and reads back the confirmed mission ids and the delivery box
 * items granted as rewards.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// ミッションを報告して報酬の獲得
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageMissionAchieve : Message {
		//input
		public List<int> MissionIds { get; set; }

		//戻り値
		public List<DeliveryBoxItemData> UserDeliveryBoxItems { get; private set; }

		public MessageMissionAchieve(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.MissionAchieve, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// The body is object-valued because the ids go as a list under mission_ids.
			data = new Dictionary<string, object> {
				{ "mission_ids", MissionIds }
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}
			//ミッションの結果
			List<int> mission_ids;
			if (!GetData(data, "mission_ids", out mission_ids)) {
				return false;
			}
			// The input MissionIds is overwritten with the ids the server returns, so after a
			// successful call it may no longer match what was sent.
			MissionIds = mission_ids;

			//ミッション報酬の獲得アイテム
			List<DeliveryBoxItemData> user_delivery_box_items;
			if (!GetData(data, "user_delivery_box_items", out user_delivery_box_items)) {
				return false;
			}
			UserDeliveryBoxItems = user_delivery_box_items;
			return true;
		}
	}
}
