/*
 * First step of the HK device change. It sends only the chosen password and receives a
 * change_device_id, which is stored in ChangeDeviceId.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageChangeDevicePrepareHK : Message
	{
		public MessageChangeDevicePrepareHK( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChangeDevicePrepareHK, callback, callbackError )
		{
		}

		public string ChangeDevicePassword {	get;	set; }

		/// <summary>
		/// Never sent by this message; it is filled only from the response. MessageChangeDeviceHK
		/// takes a property of the same name along with the password.
		/// </summary>
		public string	ChangeDeviceId	{ get; set; }

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, object>();
			param[ "change_device_password" ] = ChangeDevicePassword;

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

			string result;
			if ( !GetData( data, "change_device_id", out result ) )
			{
				return	false;
			}
			this.ChangeDeviceId	= result;


			return	true;
		}
	}
}
