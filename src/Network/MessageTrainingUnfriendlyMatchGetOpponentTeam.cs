/*
 * Fetches one opponent's team and players for an unfriendly match. It sends the opponent id with
 * need_shoes always true. It parses opponent_team through JsonHelper and the player list through
 * the base GetOpponentUserPlayerList. The private GetOpponentPlayersFromJson has its own parsing
 * of the opponent_players array; CallbackNetworkContent uses the base helper instead.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Network
{
	/// <summary>
    /// 非親善試合用の対戦相手情報の取得 
    /// ゲームエンジンから本メッセージを送信する。
    /// 対戦相手のチームデータと、対戦相手の選手データを取得する。
    /// 現在の実装では、AIを対戦相手として、試合を行う場合は本リクエストを送信する必要ない。
    /// 将来、他のプレイヤーとの対戦を行う場合は、本リクエストを送信して、対戦相手のデータを取得する。
    /// </summary>
	public sealed class MessageTrainingUnfriendlyMatchGetOpponentTeam : Message
	{
		public MessageTrainingUnfriendlyMatchGetOpponentTeam(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingUnfriendlyMatchGetOpponentTeam, callback, callbackError) {}
		
		/// <summary>
		/// 対戦相手ユーザーID
		/// </summary>
		public int OpponentUserId { get; set; }

		//--------------------------------------------------
		#region Response
		public OpponentTeamData OpponentTeam { get; private set; }
		public List<UserPlayerData> OpponentPlayers { get; private set; }
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			// need_shoes is fixed at true on every call.
			data = new Dictionary<string, object> {
				{"opponent_user_id", OpponentUserId},
				{"need_shoes", true},
			};
			return true;
		}

		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			//対戦チーム情報
			{
				OpponentTeamData opponent_team;
				// A missing opponent_team returns false before any players are read.
				if (!JsonHelper.FromJson<OpponentTeamData>(data, out opponent_team, "opponent_team")) {
					return false	;
				}
				this.OpponentTeam = opponent_team;
				Debug.Log(GetType().Name + " OpponentTeam="+OpponentTeam);
			}	
			{
				List<UserPlayerData> players;
				// The base helper builds the list; a failure leaves OpponentTeam updated and
				// OpponentPlayers unchanged.
				if (!GetOpponentUserPlayerList (data, out players)) {
					return false;
				}
				this.OpponentPlayers = players;
			}	

			return true;
		}

		/// <summary>
		/// Converts each dictionary in opponent_players into UserPlayerData. A missing key gives
		/// null. If a later entry is bad, players keeps what was converted before it. For example,
		/// with four entries where the third fails conversion, the method returns false holding two
		/// players.
		/// </summary>
		private bool GetOpponentPlayersFromJson(IDictionary data,out List<UserPlayerData> players)
		{
			//対戦チーム所属選手データ
			List<object> user_players_data;
			if (!GetData(data, "opponent_players", out user_players_data)) {
				players = null;
				return false;
			}
			players = new List<UserPlayerData>();
			foreach (var item in user_players_data) {
				// A non-dictionary entry logs a warning and stops the loop.
				var item_dict = item as IDictionary;
				if (item_dict == null) {
					Debug.LogWarning("wrong UserPlayerData");
					return false;
				}
				UserPlayerData user_player_data;
				// A conversion failure also stops the loop, but logs nothing.
				if (JsonHelper.FromJson<UserPlayerData>(item_dict, out user_player_data)) {
					players.Add(user_player_data);
					Debug.Log ("MessageFriendlyMatchOpponentTeam Players="+user_player_data);
				} else {
					return false;
				}
			}
			return true;
		}

	}
}
