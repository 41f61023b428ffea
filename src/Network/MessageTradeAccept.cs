/*
 * Accepts a trade identified by UserFriendlyTradeId and TargetUserId, posting the displayed and
 * tendered entries, each TradeDisplayData serialized through JsonHelper.ToJson. The reply body is
 * not read, so any successful response counts as done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageTradeAccept : Message
	{
		public MessageTradeAccept( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradeAccept, callback, callbackError )
		{}

		//	リクエスト
		public int								UserFriendlyTradeId { get; set; }
		public int								TargetUserId		{ get; set; }
		public List<TradeDisplayData>			Displays			{ get; set; }
		public List<TradeDisplayData>			Tenders				{ get; set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();

			( data as Dictionary<string, System.Object> )[ "user_friendly_trade_id" ]	= UserFriendlyTradeId;
			( data as Dictionary<string, System.Object> )[ "target_user_id" ]			= TargetUserId;
			
			// Displays and Tenders must both be non-null before sending; an empty list goes out as
			// an empty array.
			List<System.Object>				displays = new List<System.Object>();
			foreach( TradeDisplayData d in Displays ){
				displays.Add( JsonHelper.ToJson( d ) );
			}
			( data as Dictionary<string, System.Object> )[ "displays" ]	= displays;
			
			List<System.Object>				tenders = new List<System.Object>();
			foreach( TradeDisplayData d in Tenders ){
				tenders.Add( JsonHelper.ToJson( d ) );
			}
			( data as Dictionary<string, System.Object> )[ "tenders" ]	= tenders;
			
			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;
			
			// No fields are parsed from the reply, so this message exposes no updated user data.
			return	true;
		}
	}
}
