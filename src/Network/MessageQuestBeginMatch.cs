/*
 * Starts a quest match for QuestId and SpecialQuestId and reads back the user record and a
 * transaction id. MessageQuestSaveMatch sends a TransactionId of the same type under the same key.
 */
using UnityEngine;
using System.Collections;

namespace Network
{
	/// <summary>
	/// クエスト協定.
	/// </summary>
	public class MessageQuestBeginMatch : Message
    {
		public MessageQuestBeginMatch(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.QuestBeginMatch, callback, callbackError)
		{
		}

		#region 送信項目
		/// <summary>
		/// クエストID
		/// </summary>
		public int QuestId
		{
			get;
			set;
		}

		/// <summary>
		/// スペシャルクエストID
		/// </summary>
		public int SpecialQuestId
		{
			get;
			set;
		}
		#endregion

		#region 受信データ
		public UserData User { get; private set; }
		public string TransactionId { get; private set; }
		#endregion

		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// Both ids are always sent, and an unset one goes out as 0.
			data = new System.Collections.Generic.Dictionary<string, int>();
			data["quest_id"] = this.QuestId;
			data["special_quest_id"] = this.SpecialQuestId;
			return true;
		}

		/// <summary>
		/// Netwok callback.
		/// </summary>
		/// <returns>The network content.</returns>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="data">Data.</param>
		protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
			if(!success)
				return false;
			UserData user;
			// user is read before transaction_id, so a reply without a readable user fails before
			// the transaction id is looked at.
			if(!JsonHelper.FromJson<UserData>(data,out user, "user")){
				return false;
			}
			this.User = user;
			string transactionId;
			if(!GetData(data, "transaction_id",out transactionId)){
				return false;
			}
			this.TransactionId = transactionId;
			// The transaction id is logged on every successful parse.
			Debug.Log("MessageQuestBeginMatch TransactionId=" + TransactionId );
			return true;
		}
	}
}
