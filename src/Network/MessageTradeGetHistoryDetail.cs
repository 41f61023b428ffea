/*
 * Fetches one past trade by UserFriendlyTradeId and converts its expires and accept_at UNIX values
 * into DateTime fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageTradeGetHistoryDetail : Message
	{
		public MessageTradeGetHistoryDetail( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradeGetHistoryDetail, callback, callbackError )
		{}

		//	リクエスト
		public int						UserFriendlyTradeId { get; set; }
		
		//	レスポンス
		public TradeDetailData				Trade				{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();

			( data as Dictionary<string, System.Object> )[ "user_friendly_trade_id" ]		= UserFriendlyTradeId;
			
			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;
			
			TradeDetailData	trade;
			// If FromJson succeeds but yields null, Trade is set to null and the call still
			// returns true.
			if	(!	JsonHelper.FromJson< TradeDetailData >( data, out trade, "trade" ) )	return	false;
			if( trade != null ){
				trade.expires_time	= Utility.ToDateTime( trade.expires );
				trade.accept_at_time	= Utility.ToDateTime( trade.accept_at );
			}
			Trade	=	trade;

			return	true;
		}
	}
}
