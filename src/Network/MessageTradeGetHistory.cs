/*
 * Requests one page of trade history by Page and reads the total count, the page count and that
 * page's trades.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Network
{
	public class MessageTradeGetHistory : Message
	{
		public MessageTradeGetHistory( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradeGetHistory, callback, callbackError )
		{}

		//	リクエスト
		public int						Page				{ get; set; }

		//	レスポンス
		public int										Cnt				{ get; private set; }
		public int										PageCnt			{ get; private set; }
		public List< TradeDetailData >					Trades			{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();

			( data as Dictionary<string, System.Object> )[ "page" ]	= Page;
			
			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;
			
			int			cnt;
			// cnt and page_cnt are read before trades; if either is missing, nothing after it is
			// set and the call returns false.
			if	( !	GetData( data, "cnt", out cnt ) )	return	false;
			Cnt	=	cnt;
			int			page_cnt;
			if	( !	GetData( data, "page_cnt", out page_cnt ) )	return	false;
			PageCnt	=	page_cnt;
			
			List< TradeDetailData >	trades;
			// GetData<TradeDetailData> converts the trades array directly; when the list is
			// non-null, each trade's expires and accept_at are turned into DateTime fields, as in
			// MessageTradeGetDetail.
			if	(!	GetData< TradeDetailData >( data, "trades", out trades ) )	return	false;
			if( trades != null ){
				foreach( TradeDetailData td in trades ){
					td.expires_time	= Utility.ToDateTime( td.expires );
					td.accept_at_time	= Utility.ToDateTime( td.accept_at );
				}
			}
			Trades	=	trades;

			return	true;
		}
	}
}
