/*
 * Starts a personal training session. SendContent sends the training id, the user player id and
 * the scale id. CallbackNetworkContent stores the returned user and then a transaction_id string.
 * Both are required: if the user part fails, the transaction id is never read and the method
 * returns false.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	/// <summary>
    /// 特訓開始
    /// 特訓開始リクエストの送信 
    /// ゲームエンジンから本メッセージを送信する。
    /// </summary>
	public class MessageTrainingBeginPersonalTraining : Message
	{
		public MessageTrainingBeginPersonalTraining(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingBeginPersonalTraining, callback, callbackError) {}
		
		/// <summary>
		/// 特訓ID
		/// チーム所持塗りミッションID
		/// </summary>
		public int PersonalTrainingId { get; set; }

		/// <summary>
		/// 選手ID
		/// ユーザー選手ID
		/// </summary>
		public int UserPlayerId { get; set; }

		/// <summary>
		/// 特訓スケールID
		/// </summary>
		public int PersonalTrainingScaleId { get; set; }

		//--------------------------------------------------
		#region Response
		/// <summary>
		/// ユーザーオブジェクト
		/// </summary>
		public UserData User { get; private set; }

		/// <summary>
		/// Filled from transaction_id in the reply; it keeps its previous value if parsing fails
		/// earlier or at this key.
		/// </summary>
		public string TransactionId { get; private set; }


		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			// The collection initializer replaces the caller's dictionary with exactly these three
			// keys.
			data = new Dictionary<string, object> {
				{"personal_training_id", PersonalTrainingId},
				{"user_player_id", UserPlayerId},
				{"personal_training_scale_id", PersonalTrainingScaleId},
			};
			return true;
		}

		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			//ユーザーオブジェクト
			{
				UserData user;
				// The user is read first; a failure here returns false before transaction_id is
				// looked at.
				if (!JsonHelper.FromJson<UserData>(data,out user, "user")) {
					return false;
				}
				this.User = user;
				Debug.Log ("MessageTrainingBeginPersonalTraining User="+User);
			}

			//transaction_id
			{
				string transaction_id;
				// A reply that has a user but no transaction_id still fails the whole call, even
				// though User has already been updated.
				if (!GetData(data, "transaction_id",out transaction_id)) {
					return false;
				}
				this.TransactionId = transaction_id;
				Debug.Log ("MessageTrainingBeginPersonalTraining TransactionId="+TransactionId);
			}

			return true;
		}
	}
}
