/*
 * Fetches the friends available for trading and the trade limit count, with no request body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageTradeGet : Message
	{
		public MessageTradeGet( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradeGet, callback, callbackError )
		{}

		//	レスポンス
		public List< FriendData >	Friends		{ get; private set; }
		public int					TradeLimitCount		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;

			List<FriendData>	friends;
			if	( !	GetData( data, "friends", out friends ) )	return	false;
			// A null friends value is kept as null; otherwise each friend's logged_in_at and
			// trade_expires are converted into the DateTime fields here, so readers can use the
			// *_time fields directly.
			if( friends != null ){
				foreach( FriendData fd in friends ){
					fd.logged_in_at_time	= Utility.ToDateTime( fd.logged_in_at );
					fd.trade_expires_time	= Utility.ToDateTime( fd.trade_expires );
				}
			}
			Friends	=	friends;
			int		trade_limit_count;
			if	( !	GetData( data, "trade_limit_count", out trade_limit_count ) )	return	false;
			TradeLimitCount	=	trade_limit_count;
			
			return	true;
		}
	}
}
