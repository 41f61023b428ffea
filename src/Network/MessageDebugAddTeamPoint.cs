/*
 * Debug request to grant team points. Four integer fields are sent, and the response's destination
 * and team_point replace Destination and TeamPoint.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageDebugAddTeamPoint : Message
	{
		public MessageDebugAddTeamPoint( CallbackSuccess callback )
			: base( Command.DebugAddTeamPoint, callback, null )
		{
		}

		public int Destination { get; set; } = 0;
		public int TeamPoint { get; set; } = 0;
		public int ReasonId { get; set; } = 0;
		public int Expires { get; set; } = 0;

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url = GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, int>();
			param["destination"]	= Destination;
			param["team_point"]		= TeamPoint;
			param["reason_id"]		= ReasonId;
			param["expires"]		= Expires;

			data	= param;

			return	true;
		}

		protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, Network.StatusCode statusCode )
		{
			if ( !success )
			{
				return	false;
			}

			int result;
			// ReasonId and Expires are never read back. If team_point is missing, Destination has
			// already been overwritten when false is returned.
			if ( !GetData( data, "destination", out result ) )
			{
				return	false;
			}
			Destination = result;

			if ( !GetData( data, "team_point", out result ) )
			{
				return	false;
			}
			TeamPoint	= result;

			return	true;
		}
	}
}
