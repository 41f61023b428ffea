/*
 * Saves one team layout and reads back the user's full team list. SendContent flattens UserTeam
 * into team_no, tactics_id, five starter ids and five bench ids, so UserTeam must be set before
 * sending. The reply's user_teams array becomes UserTeams through the local converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	public class MessageTeamSaveUserTeam : Message
	{
		public MessageTeamSaveUserTeam( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TeamSaveUserTeam, callback, callbackError )
		{}

		//	リクエスト
		public UserTeamData	UserTeam { get; set; }

		//	レスポンス
		public List<UserTeamData>	UserTeams		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			// Every save sends the whole layout rather than a change set: the tactics id and all
			// ten player slots are copied from UserTeam below, each under its own key.
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();
			( data as Dictionary<string, System.Object> )[ "team_no" ]		= UserTeam.team_no;
			( data as Dictionary<string, System.Object> )[ "tactics_id" ]		= UserTeam.tactics_id;
			( data as Dictionary<string, System.Object> )[ "user_player_id1" ]		= UserTeam.user_player_id1;
			( data as Dictionary<string, System.Object> )[ "user_player_id2" ]		= UserTeam.user_player_id2;
			( data as Dictionary<string, System.Object> )[ "user_player_id3" ]		= UserTeam.user_player_id3;
			( data as Dictionary<string, System.Object> )[ "user_player_id4" ]		= UserTeam.user_player_id4;
			( data as Dictionary<string, System.Object> )[ "user_player_id5" ]		= UserTeam.user_player_id5;
			( data as Dictionary<string, System.Object> )[ "user_player_id_bench1" ]		= UserTeam.user_player_id_bench1;
			( data as Dictionary<string, System.Object> )[ "user_player_id_bench2" ]		= UserTeam.user_player_id_bench2;
			( data as Dictionary<string, System.Object> )[ "user_player_id_bench3" ]		= UserTeam.user_player_id_bench3;
			( data as Dictionary<string, System.Object> )[ "user_player_id_bench4" ]		= UserTeam.user_player_id_bench4;
			( data as Dictionary<string, System.Object> )[ "user_player_id_bench5" ]		= UserTeam.user_player_id_bench5;

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;

			//	user_teams
			List<UserTeamData>	user_teams;
			// A save counts as successful only when the reply's user_teams array parses
			// completely.
			if	(!	GetUserTeamsFromJson( data, out user_teams ) )	return	false;
			UserTeams	=	user_teams;
			
			return	true;
		}

		bool GetUserTeamsFromJson( IDictionary data, out List<UserTeamData> user_teams )
		{
			// Returns false with a null list when user_teams is absent; a non-dictionary element
			// or a failed JsonHelper.FromJson returns false with the list filled up to that point.
			if	( !	GetData( data, "user_teams", out List< object > objectList ) )
			{
				user_teams	=	null;
				return	false;
			}
			
			user_teams = new List<UserTeamData>();
			foreach( var o in objectList )
			{
				var dict = o as IDictionary;
				if	( dict == null )
				{
					Debug.LogWarning( "wrong UserTeamData" );
					return	false;
				}
				
				UserTeamData userTeam;
				if	(!	JsonHelper.FromJson< UserTeamData >( dict, out userTeam ) )	return	false;
				user_teams.Add( userTeam );
				Debug.Log( "MessageTeamSaveUserTeam UserTeams=" + userTeam );
			}
			return	true;
		}		
	}
}
