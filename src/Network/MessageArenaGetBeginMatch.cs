/*
 * Starts an arena match against another user. The body carries opponent_user_id as an integer. The
 * reply must contain a transaction_id string, which is stored in TransactionId.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	// 対戦開始
	public class MessageArenaGetBeginMatch : Message
	{
		public MessageArenaGetBeginMatch(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.ArenaBeginMatch, callback, callbackError)
		{
		}

		// 対戦相手のユーザーID
		public int OpponentUserId
		{
			get;
			set;
		}
		
		public string TransactionId
		{
			get;private set;
		} // 1vs1リアルタイム対戦情報のTransaction-id

		#region メッセージ

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = this.GetUrlWithApi(this.Command);
			// The body dictionary is typed for int values, matching its single integer field.
			data = new Dictionary<string, int>();
			data["opponent_user_id"] = this.OpponentUserId;
			
			return true;
		}
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success)
			{
				return false;
			}

			string transactionId;
			// A missing transaction_id fails the message and leaves TransactionId as it was.
			if (!GetData(data, "transaction_id", out transactionId))
			{
				return false;
			}
			
			//取れてきたtransactionIdを格納
			TransactionId = transactionId;
			return true;
		}
		#endregion //メッセージ

	}
}
