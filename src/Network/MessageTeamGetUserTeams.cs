/*
 * Loads all of the user's teams together with the user's players, sending only need_shoes set to
 * true. CallbackNetworkContent requires both: teams are converted by the local
 * GetUserTeamsFromJson and players by the inherited GetUserPlayerList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	public class MessageTeamGetUserTeams : Message
	{
		public MessageTeamGetUserTeams( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TeamGetUserTeams, callback, callbackError )
		{}

		//	レスポンス
		public List<UserTeamData>	UserTeams	{ get; private set; }
		public List<UserPlayerData>	UserPlayers		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();
			( data as Dictionary<string, System.Object> )[ "need_shoes" ]		= true;

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;

			//	user_teams
			List<UserTeamData>	user_teams;
			// Teams are parsed first; if they fail, the call returns before UserPlayers is
			// touched.
			if	(!	GetUserTeamsFromJson( data, out user_teams ) )	return	false;
			UserTeams	=	user_teams;
			
			//	user_players
			List<UserPlayerData> listUserPlayers;
			if	( !	GetUserPlayerList( data, out listUserPlayers ) )	return	false;
			UserPlayers	=	listUserPlayers;

			return	true;
		}
		
		bool GetUserTeamsFromJson( IDictionary data, out List<UserTeamData> user_teams )
		{
			// Returns false with a null list when user_teams is absent; a non-dictionary element
			// or a failed conversion returns false with the partial list.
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
				Debug.Log( "MessageTeamGetUserTeams UserTeams=" + userTeam );
			}
			return	true;
		}		
		
		bool GetUserPlayersFromJson( IDictionary data, out List<UserPlayerData> user_players )
		{
			// Same walk as GetUserTeamsFromJson but over user_players, producing UserPlayerData
			// entries and failing the same way on a missing key or a bad element.
			if	( !	GetData( data, "user_players", out List< object > objectList ) )
			{
				user_players	=	null;
				return	false;
			}
			
			user_players = new List<UserPlayerData>();
			foreach( var o in objectList )
			{
				var dict = o as IDictionary;
				if	( dict == null )
				{
					Debug.LogWarning( "wrong UserPlayerData" );
					return	false;
				}
				
				UserPlayerData userPlayer;
				if	(!	JsonHelper.FromJson< UserPlayerData >( dict, out userPlayer ) )	return	false;
				user_players.Add( userPlayer );
				Debug.Log( "MessageTeamGetUserTeams UserPlayers=" + userPlayer );
			}
			return	true;
		}		
	}
}
