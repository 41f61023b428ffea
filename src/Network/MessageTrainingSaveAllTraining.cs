/*
 * Sends the all-at-once training request for one team number and reads back the updated user and
 * user players. SendContent builds a single-entry int dictionary. CallbackNetworkContent reads
 * user first and then the player list through the base GetUserPlayerList. The private
 * GetUserPlayersFromJson has its own parsing of the user_players array; CallbackNetworkContent
 * uses the base helper instead.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	/// <summary>
	/// 一括特訓
	/// 一括特訓リクエストの送信 
	/// ゲームエンジンから本メッセージを送信する。
	/// 「今日は疲れた GetPersonalTraining」を選んだ場合に送信する。
	/// </summary>
	public class MessageTrainingSaveAllTraining : Message
	{
		public MessageTrainingSaveAllTraining(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingSaveAllTraining, callback, callbackError) {}

		/// <summary>
		/// チーム番号
		/// </summary>
		public int TeamNo { get; set; }

		//--------------------------------------------------
		#region Response
		/// <summary>
		/// ユーザーオブジェクト
		/// 一括特訓サーバ処理結果として、ユーザーの状態を返却する
		/// </summary>
		public UserData User { get; private set; }

		public List<UserPlayerData> UserPlayers { get; private set; }

		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam (this.Command);
			// A Dictionary<string, int> is enough because team_no is the only field, and it still
			// fits the IDictionary parameter.
			data = new Dictionary<string, int>{
				{"team_no",TeamNo},
			};
			return true;
		}

		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}
			UserData user;
			// A missing user returns false before user_players is read.
			if (!JsonHelper.FromJson<UserData>(data,out user, "user")) {
				return false;
			}
			this.User = user;
			Debug.Log ("MessageTrainingSaveAllTraining User="+User);

			List<UserPlayerData> user_players;
			// The players are parsed after User is set, so a failure here leaves User updated and
			// UserPlayers unchanged.
			if (!GetUserPlayerList (data,out user_players)) {
				return false;
			}
			this.UserPlayers = user_players;

			return true;
		}

		/// <summary>
		/// Reads user_players as a list of dictionaries and converts each one into UserPlayerData.
		/// A missing key gives null. A bad entry returns false with the entries already converted.
		/// </summary>
		private bool GetUserPlayersFromJson(IDictionary data,out List<UserPlayerData> user_players)
		{
			//更新ユーザー選手データ
			List<object> user_players_data;
			if (!GetData(data, "user_players",out user_players_data)) {
				user_players = null;
				return false;
			}
			user_players = new List<UserPlayerData> ();
			// Entries keep their server order. The loop stops at the first non-dictionary entry,
			// logging a warning, or at the first conversion failure, without one.
			foreach (var item in user_players_data) {
				var item_dict = item as IDictionary;
				if (item_dict == null) {
					Debug.LogWarning("wrong UserPlayerData");
					return false;
				}
				UserPlayerData user_player;
				if (JsonHelper.FromJson<UserPlayerData>(item_dict, out user_player)) {
					user_players.Add(user_player);
					Debug.Log ("MessageTrainingSaveAllTraining UserPlayers="+user_player);
				} else {
					return false;
				}
			}
			return true;
		}

	}
}
