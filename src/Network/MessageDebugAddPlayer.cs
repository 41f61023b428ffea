/*
 * Debug request to add a player. Destination, player id, level, reason id and expiry go out as
 * integers, and the echoed destination, player_id and level replace those properties.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageDebugAddPlayer : Message
	{
		/// <summary>
		/// Takes only a success callback; the error callback passed to the base is always null.
		/// </summary>
		public MessageDebugAddPlayer( CallbackSuccess callback )
			: base( Command.DebugAddPlayer, callback, null )
		{
		}

		public int Destination { get; set; } = 0;
		public int PlayerId { get; set; } = 0;
		public int Level { get; set; } = 0;
		public int ReasonId { get; set; } = 0;
		public int Expires { get; set; } = 0;

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url = GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, int>();
			param["destination"]	= Destination;
			param["player_id"]		= PlayerId;
			param["level"]			= Level;
			param["reason_id"]		= ReasonId;
			param["expires"]		= Expires;

			data	= param;

			return	true;
		}

		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, Network.StatusCode statusCode )
		{
			if ( !success )
			{
				return	false;
			}

			int result;
			// Keys are checked in order, so a failure partway leaves earlier properties replaced
			// and later ones still holding the request values.
			if ( !GetData( data, "destination", out result ) )
			{
				return	false;
			}
			Destination = result;

			if ( !GetData( data, "player_id", out result ) )
			{
				return	false;
			}
			PlayerId	= result;

			if ( !GetData( data, "level", out result ) )
			{
				return	false;
			}
			Level	= result;

			return	true;
		}
	}

}
