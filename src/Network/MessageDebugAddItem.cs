/*
 * Debug request that asks the server to add an item. All five properties go out as integers, and
 * the reply's destination, item_id and cnt overwrite the matching properties.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageDebugAddItem : Message
	{
		public MessageDebugAddItem(CallbackSuccess callback, CallbackError callbackError = null)
			: base( Command.DebugAddItem, callback, callbackError )
		{
		}

		public int Destination { get; set; } = 0;
		public int ItemId { get; set; } = 0;
		public int Cnt { get; set; } = 0;
		public int ReasonId { get; set; } = 0;
		public int Expires { get; set; } = 0;
		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url = GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, int>();
			param["destination"]	= Destination;
			param["item_id"]		= ItemId;
			param["cnt"]			= Cnt;
			param["reason_id"]		= ReasonId;
			param["expires"]		= Expires;

			data	= param;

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

			int result;
			// One result variable is reused for each key. ReasonId and Expires are not read back,
			// so they keep the values that were sent. A missing key stops with false after the
			// earlier properties have already been overwritten.
			if ( !GetData( data, "destination", out result ) )
			{
				return	false;
			}
			Destination = result;

			if ( !GetData( data, "item_id", out result ) )
			{
				return	false;
			}
			ItemId = result;

			if ( !GetData( data, "cnt", out result ) )
			{
				return	false;
			}
			Cnt = result;

			return	true;
		}
	}

}
