/*
 * Ends a personal training session. It sends a transaction id and score with isAutoRetry turned
 * on. It then reads back the user and a single user_player object. The player is taken in two
 * steps: first the raw dictionary under user_player, then GetUserPlayer to convert it. A failure
 * at any step returns false.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	/// <summary>
	/// 特訓終了
	/// 特訓終了リクエストの送信 
	/// ゲームエンジンから本メッセージを送信する。
	/// </summary>
	public class MessageTrainingSavePersonalTraining : Message
	{
		public MessageTrainingSavePersonalTraining(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingSavePersonalTraining, callback, callbackError) {}
		
		/// <summary>
		/// トランザクションID
		/// トランザクションID
		/// </summary>
		public string TransactionId { get; set; }

		/// <summary>
		/// 得点
		/// </summary>
		public int Score { get; set; }

		//--------------------------------------------------
		#region Response
		/// <summary>
		/// ユーザーオブジェクト
		/// </summary>
		public UserData User { get; private set; }
		public UserPlayerData UserPlayer { get; private set; }
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			data = new Dictionary<string, object> {
				{"transaction_id", TransactionId},
				{"score", Score},
			};

			// The retry flag is set while the request is being built, so it applies to this
			// message every time it is sent.
			isAutoRetry = true;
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
				// The user is read first; if it is missing, the player is never parsed.
				if (!JsonHelper.FromJson<UserData>(data,out user, "user")) {
					return false;
				}
				this.User = user;
				Debug.Log ("MessageTrainingSavePersonalTraining User="+User);
			}

			//ユーザー選手データ
			{
				UserPlayerData user_player;
				IDictionary user_player_dict;
				// The player arrives as one object, not a list, so it is fetched as a dictionary
				// before conversion.
				if (!GetData(data, "user_player",out user_player_dict)) {
					return false;
				}
				// Conversion is a separate step; a dictionary that is present but unreadable still
				// returns false with User already set.
				if (!GetUserPlayer (user_player_dict, out user_player)) {
					return false;
				}
				this.UserPlayer = user_player;
				Debug.Log ("MessageTrainingSavePersonalTraining UsePlayer="+UserPlayer);
			}
			return true;
		}
	}
}
