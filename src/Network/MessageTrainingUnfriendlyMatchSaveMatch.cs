using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// 交流試合（フレンド以外との試合）終了通知
	/// Sent by the game engine at the end of the match, as the friendly match's is: the team scores,
	/// the players' results and the cheat log.
	/// </summary>
	public sealed class MessageTrainingUnfriendlyMatchSaveMatch : Message
	{
		public MessageTrainingUnfriendlyMatchSaveMatch(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingUnfriendlyMatchSaveMatch, callback, callbackError) {}

		//--------------------------------------------------
		#region Request
		/// <summary>
		/// 試合開始時に受け取ったトランザクションID
		/// </summary>
		public string TransactionId { get; set; }

		public int UserScore { get; set; }

		public int OpponentScore { get; set; }

		public List<MatchPlayerData> MatchPlayers { get; set; }

		public List<object> CheatData { get; set; }
		#endregion

		//--------------------------------------------------
		#region Output
		public UserData User { get; private set; }
		public List<UserPlayerData> UserPlayers { get; private set; }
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

			var match_players = new List<object>();
			foreach (var item in MatchPlayers) {
				match_players.Add(JsonHelper.ToJson(item));
			}
			data["match_players"] = match_players;

			data["need_shoes"] = true;

			// A lost result would lose the match, so it is retried like the friendly match's.
			isAutoRetry = true;
			return true;
		}

		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			UserData user;
			if (!JsonHelper.FromJson<UserData>(data, out user, "user")) {
				return false;
			}
			this.User = user;

			List<UserPlayerData> user_players;
			if (!GetUserPlayerList(data, out user_players)) {
				return false;
			}
			this.UserPlayers = user_players;
			return true;
		}
	}
}
