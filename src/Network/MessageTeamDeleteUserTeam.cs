/*
 * Deletes the team numbered TeamNo and reads back the user's remaining teams, converting each
 * element of the reply's user_teams array into UserTeams.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	public class MessageTeamDeleteUserTeam : Message
	{
		public MessageTeamDeleteUserTeam( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TeamDeleteUserTeam, callback, callbackError )
		{}

		//	リクエスト
		public int	TeamNo			{ get; set; }

		//	レスポンス
		public List<UserTeamData>	UserTeams		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, int>();
			( data as Dictionary<string, int> )[ "team_no" ]		= TeamNo;

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;

			//	user_teams
			List<UserTeamData>	user_teams;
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
				Debug.Log( "MessageTeamDeleteUserTeam UserTeams=" + userTeam );
			}
			return	true;
		}		
	}
}
