/*
 * Requests the opponent for one championship schedule, together with the players on both sides.
 * SendContent posts ChampionshipScheduleId with a need_shoes flag. CallbackNetworkContent then
 * reads four things in this order: the opponent user, the opponent team, the opponent's players
 * and the user's own players, filling the public properties. The first piece that fails to parse
 * stops the callback with false, and any properties already filled by then keep their new values.
 */
using System.Collections.Generic;
using System.Collections;

namespace Network
{
	public class MessageChampionshipGetMatchOpponent : Message
	{
		public MessageChampionshipGetMatchOpponent( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChampionshipGetMatchOpponent, callback, callbackError )
		{
		}

		/// <summary>
		/// Set this before sending; it defaults to 0 and is sent unchanged.
		/// </summary>
		public int							ChampionshipScheduleId	{ get; set; }

		public OpponentUserData				OpponentUser			{ get; private set; }
		public OpponentTeamData				OpponentTeam			{ get; private set; }
		public List<UserPlayerData>			OpponentPlayers			{ get; private set; }
		public List<UserPlayerData>			UserPlayers				{ get; private set; }

		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, object>();
			param["championship_schedule_id"]	= ChampionshipScheduleId;
			// Sent as true on every request; nothing in this class lets a caller change it.
			param[ "need_shoes" ]				= true;

			data	= param;

			return	true;
		}

		protected override bool CallbackNetworkContent(
			bool success, 
			System.Collections.IDictionary jsonData,
			Network.StatusCode statusCode )
		{
			if ( !success )
			{
				return	false;
			}

			OpponentUserData opponent_user;
			// "opponent_user" names a nested object inside the response, which JsonHelper maps
			// onto OpponentUserData; "opponent_team" below works the same way.
			if ( !JsonHelper.FromJson<OpponentUserData>( jsonData, out opponent_user, "opponent_user" ) )
			{
				return	false;
			}

			OpponentUser = opponent_user;

			UnityEngine.Debug.Log("MessageChampionshipGetMatchOpponent OpponentUser=" + OpponentUser );



			OpponentTeamData opponent_team;
			if ( !JsonHelper.FromJson<OpponentTeamData>( jsonData, out opponent_team, "opponent_team" ) )
			{
				return	false;
			}

			OpponentTeam = opponent_team;

			UnityEngine.Debug.Log("MessageChampionshipGetMatchOpponent OpponentTeam=" + OpponentTeam );



			List<UserPlayerData> opponent_players;
			// Both player lists are parsed by the inherited helpers GetOpponentUserPlayerList and
			// GetUserPlayerList. If either fails, the method returns false after OpponentUser and
			// OpponentTeam have already been set.
			if ( !GetOpponentUserPlayerList( jsonData, out opponent_players ) )
			{
				return	false;
			}

			OpponentPlayers = opponent_players;



			List<UserPlayerData> user_players;
			if ( !GetUserPlayerList( jsonData, out user_players ) )
			{
				return	false;
			}

			UserPlayers = user_players;



			return	true;

		}

		private bool GetUserPlayersFromJson( IDictionary data, out List<UserPlayerData> user_players )
		{
			List<object> data_list;
			if ( !GetData( data, "user_players", out data_list ) )
			{
				user_players	= null;
				return			false;
			}

			user_players = new List<UserPlayerData>();
			foreach ( var data_object in data_list )
			{
				IDictionary json_data = data_object as IDictionary;
				if ( json_data == null )
				{
					UnityEngine.Debug.LogWarning( "wrong UserPlayerData" );
					return	false;
				}

				UserPlayerData user_player;
				if ( !JsonHelper.FromJson<UserPlayerData>( json_data, out user_player ) )
				{
					return	false;
				}
				user_player.CopyShoesFromGameStateManager();
				user_players.Add( user_player );

				UnityEngine.Debug.Log( "MessageTeamGetUserTeams UserPlayers=" + user_player );
			}

			return	true;
		}

		private bool GetOpponentPlayersFromJson( IDictionary data, out List<UserPlayerData> players )
		{
			List<object> data_list;
			if ( !GetData( data, "opponent_players", out data_list ) )
			{
				players	= null;
				return	false;
			}

			players = new List<UserPlayerData>();
			foreach ( var data_object in data_list )
			{
				IDictionary json_data = data_object as IDictionary;
				if ( json_data == null )
				{
					UnityEngine.Debug.LogWarning( "wrong UserPlayerData" );
					return	false;
				}

				UserPlayerData user_player;
				if ( !JsonHelper.FromJson<UserPlayerData>( json_data, out user_player ) )
				{
					return	false;
				}
				players.Add( user_player );

				UnityEngine.Debug.Log( "MessageChampionshipGetMatchOpponent Players=" + user_player );
			}

			return	true;
		}
	}
}
