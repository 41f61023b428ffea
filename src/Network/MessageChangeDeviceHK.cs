/*
 * Carries out a device change on the HK platform. It sends this device's Uiid, the HK platform id,
 * and the device id and password supplied by the caller, then stores the returned user_id and
 * nickname in UserId and NickName.
 */
using System.Collections.Generic;

namespace Network
{
	public class MessageChangeDeviceHK : Message
	{
		public MessageChangeDeviceHK( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.ChangeDeviceHK, callback, callbackError )
		{
		}

		public string ChangeDevicePassword { get; set; } = null;

		public string ChangeDeviceId	{ get; set; }
		public int	UserId	{ get; set; }
		public string	NickName	{ get; set; }

		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data )
		{
			url		= GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, object>();
			param[ "uuid" ]						= NetworkManager.Instance.Uiid;
			// The enum value is cast to int, so the platform goes into the request as a number.
			param[ "platform_id" ]				= (int)GameSettings.PlayerMigrationPlatform.HK;
			param[ "change_device_id" ]			= ChangeDeviceId;
			param[ "change_device_password" ]	= ChangeDevicePassword;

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
			if ( !GetData( data, "user_id", out result ) )
			{
				return	false;
			}
			this.UserId = result;

			string nickName;
			// UserId is already set when this check runs, so a response without a nickname returns
			// false with only UserId updated.
			if ( !GetData( data, "nickname", out nickName ) )
			{
				return false;
			}
			this.NickName = nickName;

			return	true;
		}
	}
}
