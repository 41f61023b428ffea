/*
 * Reports the end of a friendly match. The caller sets the transaction id returned by the
 * begin-match message, both scores, the cheat data and one MatchPlayerData per player. SendContent
 * serializes each match player, adds a constant need_shoes flag and turns on isAutoRetry. The
 * reply is read in order: exp, then user, then user players. The first missing part returns false.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
    /// 親善試合終了通知
    /// 親善試合終了通知の送信
    /// ゲームエンジンから本メッセージを送信する。
    /// チームの得点、選手の得点、選手の応援の成否を設定する。
    /// </summary>
	public sealed class MessageTrainingFriendlyMatchSaveMatch : Message
	{
		public MessageTrainingFriendlyMatchSaveMatch(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingFriendlyMatchSaveMatch, callback, callbackError) {}
		
		//--------------------------------------------------
		#region Response
		/// <summary>
		/// 親善試合開始時に受け取ったトランザクションIDを設定する。
		/// </summary>
		public string TransactionId { get; set; }

		/// <summary>
		/// 自チームの得点
		/// </summary>
		public int UserScore { get; set; }

		/// <summary>
		/// 敵チームの得点
		/// </summary>
		public int OpponentScore { get; set; }

		/// <summary>
		/// Each entry is turned into JSON when sending, so this list must be non-null.
		/// </summary>
		public List<MatchPlayerData> MatchPlayers { get; set; }

		/// <summary>
		/// Sent under the key cheat_log exactly as given, without conversion, and may be null.
		/// </summary>
		public List<object> CheatData { get; set; }

		/// <summary>
		/// Filled from exp in the reply, and read before the user and players.
		/// </summary>
		public int Exp { get; private set; }
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			data = new Dictionary<string, object> {
				{"transaction_id", TransactionId},
				{"user_score", UserScore},
				{"opponent_score", OpponentScore},
				{"cheat_log", CheatData},
			};

			var match_players = new List<object> ();
			// MatchPlayers must be set before sending; a null list makes this loop throw.
			foreach (var item in MatchPlayers) {
				match_players.Add(JsonHelper.ToJson(item));
			}
			data ["match_players"] = match_players;

			data ["need_shoes"] = true;

			// The retry flag is set here, at send time, so it holds for this request whenever
			// SendContent runs.
			isAutoRetry = true;
			return true;
		}

		/// <summary>
		/// exp comes first, so a reply missing it fails before User or UserPlayers are touched.
		/// </summary>
		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			//exp
			{
				int exp;
				if (!GetData(data, "exp",out exp)) {
					return false;
				}
				this.Exp = exp;
				Debug.Log (GetType().Name +" Exp="+Exp);
			}

			// user
			{
				UserData user;
				if (!JsonHelper.FromJson<UserData>(data, out user, "user")) {
					return false;
				}
				this.User = user;
				Debug.Log (GetType().Name +" User="+User);
			}

			// user_players
			{
				List<UserPlayerData> user_players;
				if (!GetUserPlayerList (data, out user_players)) {
					return false;
				}
				this.UserPlayers = user_players;
			}

			return true;
		}

		//--------------------------------------------------
		#region Output
		public UserData User { get; private set; }
		/// <summary>
		/// Set from user_players in the reply; it keeps its old value if exp or user fails first.
		/// </summary>
		public List<UserPlayerData> UserPlayers { get; private set; }
		#endregion

	}
}
