/*
 * Debug request that sends a product id and stores the iap_point value the server returns in
 * IapPoint.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageDebugAddIapPoint : Message
	{
		/// <summary>
		/// Only a success callback can be given; the base always receives null for the error
		/// callback.
		/// </summary>
		public MessageDebugAddIapPoint( CallbackSuccess callback )
			: base( Command.DebugAddIapPoint, callback, null )
		{
		}

		public string ProductId { get; set; }
		public int IapPoint { get; private set; }

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url = GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, string>();
			param["product_id"]				= ProductId;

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
			if ( !GetData( data, "iap_point", out result ) )
			{
				return	false;
			}
			IapPoint = result;

			return	true;
		}
	}

}
