/*
 * Sends the automatic training request for one user player and one auto-scale id. On success it
 * reads back the user and a single user_player object, the player in two steps: dictionary first,
 * then GetUserPlayer. ForcedSetUser and ForcedSetUserPlayer let outside code overwrite the two
 * response properties without a reply. Values set that way are replaced by the next successful
 * parse.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	/// <summary>
    /// 自動特訓
    /// 自動特訓リクエストの送信 
    /// ゲームエンジンから本メッセージを送信する。
    /// 「全自動でやって GetPersonalTraining」を選んだ場合に送信する。
    /// </summary>
	public class MessageTrainingSavePersonalTrainingAuto : Message
	{
		public MessageTrainingSavePersonalTrainingAuto(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingSavePersonalTrainingAuto, callback, callbackError) {}
		
		/// <summary>
		/// 選手ID
		/// ユーザー選手ID
		/// </summary>
		public int UserPlayerId { get; set; }

		/// <summary>
		/// 特訓スケールID
		/// </summary>
		public int PersonalTrainingScaleAutoId { get; set; }

		//--------------------------------------------------
		#region Response
		/// <summary>
		/// ユーザーオブジェクト
		/// 自動特訓サーバ処理結果として、ユーザーの状態を返却する
		/// </summary>
		public UserData User { get; private set; }
		public UserPlayerData UserPlayer { get; private set; }

		/// <summary>
		/// Writes the response property directly, getting around the private setter; a later
		/// successful parse replaces the value.
		/// </summary>
		public void ForcedSetUserPlayer(UserPlayerData data)
		{
			this.UserPlayer = data;
		}

		/// <summary>
		/// Like ForcedSetUserPlayer, this overwrites User without a reply.
		/// </summary>
		public void ForcedSetUser(UserData data)
		{
			this.User = data;
		}
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			// The body holds only these two ints; no transaction id is sent for this training
			// mode.
			data = new Dictionary<string, object> {
				{"user_player_id",UserPlayerId},
				{"personal_training_scale_auto_id",PersonalTrainingScaleAutoId},
			};
			return true;
		}

		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}
			UserData user;
			if (!JsonHelper.FromJson<UserData>(data,out user, "user")) {
				return false;
			}
			this.User = user;
			Debug.Log ("MessageTrainingSavePersonalTrainingAuto User="+User);

			UserPlayerData user_player;
			IDictionary user_player_dict;
			// A missing user_player key fails after User has already been replaced.
			if (!GetData(data, "user_player",out user_player_dict)) {
				return false;
			}
			// GetUserPlayer turns the dictionary into UserPlayerData; failure here returns false
			// and leaves UserPlayer at its old value.
			if (!GetUserPlayer (user_player_dict, out user_player)) {
				return false;
			}
			this.UserPlayer = user_player;
			Debug.Log ("MessageTrainingSavePersonalTrainingAuto UsePlayer="+UserPlayer);
			return true;
		}
	}
}
