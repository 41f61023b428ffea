/*
 * Reports a finished special match. The request posts TransactionId, both scores, each
 * MatchPlayerData serialized through JsonHelper.ToJson, and need_shoes set to true, and it is
 * marked for automatic retry. The reply must carry user, user_players, special_match_awards and
 * user_raid_boss, and parsing returns false at the first one that fails, leaving earlier
 * properties set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageSpecialMatchSaveMatch : Message
	{
		public MessageSpecialMatchSaveMatch( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.SpecialMatchSaveMatch, callback, callbackError )
		{}

		//	リクエスト
		public string					TransactionId { get; set; }
		public int						UserScore { get; set; }
		public int						OpponentScore { get; set; }
		public List<MatchPlayerData>	MatchPlayers		{ get; set; }
		
		//	レスポンス
		public UserData				User { get; private set; }
		public List<UserPlayerData>	UserPlayers		{ get; private set; }
		public List<AwardData>		SpecialMatchAwards		{ get; private set; }
		public UserRaidBossData		UserRaidboss			{ get; set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();
			( data as Dictionary<string, System.Object> )[ "transaction_id" ]		= TransactionId;
			( data as Dictionary<string, System.Object> )[ "user_score" ]			= UserScore;
			( data as Dictionary<string, System.Object> )[ "opponent_score" ]		= OpponentScore;
			// MatchPlayers must be non-null before sending; each entry is converted on its own,
			// and the list of converted objects is sent under match_players.
			List<System.Object>	tmpMatchPlayers = new List<System.Object>();
			foreach( MatchPlayerData mpd in MatchPlayers){
				tmpMatchPlayers.Add( JsonHelper.ToJson( mpd ) );
			}
			( data as Dictionary<string, System.Object> )[ "match_players" ]			= tmpMatchPlayers;
			( data as Dictionary<string, System.Object> )[ "need_shoes" ]			= true;
			// Turns on the base Message isAutoRetry flag each time this body is built.
			isAutoRetry	=	true;

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;

			//	user
			UserData user;
			if	(!	JsonHelper.FromJson< UserData >( data, out user, "user" ) )	return	false;
			User	=	user;
			
			//	users
			List< UserPlayerData > users;
			if	( !	GetUserPlayerList( data, out users ) )	return	false;
			UserPlayers	=	users;
			if	( !	GetData( data, "special_match_awards", out List< AwardData > awards ) )	return	false;
			SpecialMatchAwards	=	awards;
			if	( !	JsonHelper.FromJson< UserRaidBossData >( data, out UserRaidBossData raidboss, "user_raid_boss" ) )	return	false;
			UserRaidboss	=	raidboss;

			return	true;
		}
	}
}
