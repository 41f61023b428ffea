/*
 * Fetches the trade detail for TargetUserId together with the trade limit count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageTradeGetDetail : Message
	{
		public MessageTradeGetDetail( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradeGetDetail, callback, callbackError )
		{}

		//	リクエスト
		public int						TargetUserId		{ get; set; }
		
		//	レスポンス
		public TradeDetailData				Trade				{ get; private set; }
		public int							TradeLimitCount		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();

			( data as Dictionary<string, System.Object> )[ "target_user_id" ]	= TargetUserId;
			
			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;
			
			TradeDetailData	trade;
			if	(!	JsonHelper.FromJson< TradeDetailData >( data, out trade, "trade" ) )	return	false;
			// A null trade is stored as is; otherwise its expires and accept_at UNIX values are
			// converted into the DateTime fields before Trade is set.
			if( trade != null ){
				trade.expires_time	= Utility.ToDateTime( trade.expires );
				trade.accept_at_time	= Utility.ToDateTime( trade.accept_at );
			}
			Trade	=	trade;
			int		trade_limit_count;
			// trade_limit_count is required: if it fails, Trade is already set but the call
			// returns false.
			if	( !	GetData( data, "trade_limit_count", out trade_limit_count ) )	return	false;
			TradeLimitCount	=	trade_limit_count;

			return	true;
		}
	}
}
