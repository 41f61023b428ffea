/*
 * Starts a friendly match. SendContent sends the opponent's user id and the user player id array.
 * CallbackNetworkContent keeps only the returned transaction_id. That id is what the caller must
 * later put into MessageTrainingFriendlyMatchSaveMatch.TransactionId.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
    /// 親善試合開始
    /// 親善試合開始リクエストを送信する。
    /// トランザクションIDは、親善試合終了通知送信時に必要となるので、
    /// ゲームエンジンケ内で受け取ったトランザクションIDを保持しておく。
    /// </summary>
	public class MessageTrainingFriendlyMatchBeginMatch : Message
	{
		/// <summary>
		/// The base constructor binds this message to the friendly begin-match command, and that
		/// command picks the URL built in SendContent.
		/// </summary>
		public MessageTrainingFriendlyMatchBeginMatch(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingFriendlyMatchBeginMatch, callback, callbackError) {}
		
		/// <summary>
		/// 対戦相手ユーザーID
		/// 選手交代を行った場合は、交代後の7人を設定
		/// </summary>
		public int OpponentUserId { get; set; }

		/// <summary>
		/// ユーザー選手ID配列
		/// スターティングメンバー７人分のユーザー選手IDを設定
		/// </summary>
		public int[] UserPlayerIds { get; set; }

		//--------------------------------------------------
		#region Response
		/// <summary>
		/// 親善試合終了通知送信時に必要となる
		/// トランザクションID
		/// </summary>
		public string TransactionId { get; private set; }

		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			// The array is placed in the dictionary as is; nothing here checks its length or that
			// it is non-null.
			data = new Dictionary<string, object> {
				{"opponent_user_id", OpponentUserId},
				{"user_player_ids", UserPlayerIds},
			};
			return true;
		}

		/// <summary>
		/// Only transaction_id is read; a successful request whose reply lacks it still returns
		/// false.
		/// </summary>
		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			//transaction_id
			{
				string transaction_id;
				if (!GetData(data, "transaction_id",out transaction_id)) {
					return false;
				}
				this.TransactionId = transaction_id;
				Debug.Log ("MessageFriendlyMatchBeginMatch TransactionId="+TransactionId);
			}

			return true;
		}
	}
}
