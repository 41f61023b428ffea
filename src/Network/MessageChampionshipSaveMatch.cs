/*
 * Sends the result of a championship one-on-one match and reads back the updated user. SendContent
 * packs the transaction id, opponent, scores, cheat log and per-player data into the request and
 * turns on auto-retry. CallbackNetworkContent then reads "user", "user_result" and the user's
 * player list in that order, stopping with false at the first that fails.
 */
using System.Collections.Generic;
using System.Collections;

namespace Network
{
	public class MessageChampionshipSaveMatch : Message
	{
		public MessageChampionshipSaveMatch( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipSaveMatch, callback, callbackError )
		{
		}

		public string			TransactionId			{ get; set; }
		public int				ChampionshipScheduleId	{ get; set; }
		public int				OpponentId				{ get; set; }
		public int				OwnerScore				{ get; set; }
		public int				OpponentScore			{ get; set; }
		public List<MatchPlayerData>	MatchPlayers	{ get; set; }

		/// <summary>
		/// Sent unchanged under the "cheat_log" key.
		/// </summary>
		public List<object>			CheatData			{ get; set; }

		public UserData				User				{ get; private set; }
		public ChampionshipUserResultData	UserResult			{ get; private set; }
		public List<UserPlayerData>	UserPlayers			{ get; private set; }

		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, object>();
			param["transaction_id"]				= TransactionId;
			param["championship_schedule_id"]	= ChampionshipScheduleId;
			param["opponent_id"]				= OpponentId;
			param["owner_score"]				= OwnerScore;
			param["opponent_score"]				= OpponentScore;
     		 	param["cheat_log"]=CheatData;
			var temp = new List<object>();
			// MatchPlayers must be set before sending, because the foreach throws on a null list.
			// Each player is converted by JsonHelper.ToJson, so the request holds each player's
			// JSON form.
			foreach ( var player in MatchPlayers )
			{
				temp.Add( JsonHelper.ToJson( player ) );
			}

			// パラメータ詰め替え
			param["match_players"] = temp;


			param[ "need_shoes" ] = true;

			data	= param;

			isAutoRetry	= true;	// チャンピオンシップの1対1は自動リトライを行う

			return	true;
		}

		protected override bool CallbackNetworkContent(
			bool success, 
			System.Collections.IDictionary data,
			Network.StatusCode statusCode )
		{
			if ( !success )
			{
				return	false;
			}

			UserData user;
			if ( !JsonHelper.FromJson<UserData>( data, out user, "user" ) )
			{
				return	false;
			}

			this.User = user;


			ChampionshipUserResultData finalStageResult;
			if ( !JsonHelper.FromJson<ChampionshipUserResultData>( data, out finalStageResult, "user_result" ) )
			{
				return	false;
			}

			UserResult = finalStageResult;



			List<UserPlayerData> user_players;
			// Uses the inherited GetUserPlayerList helper, the same one the match-opponent request
			// uses for its own player list.
			if ( !GetUserPlayerList( data, out user_players ) )
			{
				return	false;
			}

			UserPlayers = user_players;


			return	true;
		}

	}
}
