/*
 * Starts a normal match for the given match id and user player ids, then reads back the user and a
 * transaction id string. User is set before the transaction id is read, so a missing
 * transaction_id still leaves User updated.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// レギュラーマッチ開始
	/// </summary>
	/// <seealso cref="Message" />
	public class MessageNormalMatchBeginMatch : Message {

		//INPUT
		public int NormalMatchId { get; set; }
		public int[] UserPlayerIds { get; set; }

		//OUT
		public UserData User { get; private set; }					//ユーザー
		public string TransactionId { get; private set; }          //セキュアなデータ通信

		public MessageNormalMatchBeginMatch(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.NormalMatchBeginMatch, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			// The body is object-valued because the player ids go as an int array next to the int
			// match id.
			data = new Dictionary<string, object> {
				{ "normal_match_id", NormalMatchId },
				{ "user_player_ids", UserPlayerIds }
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}
			//ユーザー
			UserData user;
			if (!JsonHelper.FromJson(data, out user, "user")) {
				return false;
			}
			User = user;

			//レギュラーマッチ開始を送信・返信する
			string transaction_id;
			if (!GetData(data, "transaction_id", out transaction_id)) {
				return false;
			}
			TransactionId = transaction_id;
			Debug.Log("MessageNormalMatchBeginMatch TransactionId=" + TransactionId);
			return true;
		}
	}
}
