/*
 * Declines a trade, sending the same trade id, target user, displays and tenders as an accept,
 * plus State. Unlike accept, it reads back the user record, the player list and the item stacks,
 * and fails at the first of them that is missing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageTradeDecline : Message
	{
		public MessageTradeDecline( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradeDecline, callback, callbackError )
		{}

		//	リクエスト
		public int								UserFriendlyTradeId { get; set; }
		public int								TargetUserId		{ get; set; }
		public TradeState						State				{ get; set; }
		public List<TradeDisplayData>			Displays			{ get; set; }
		public List<TradeDisplayData>			Tenders				{ get; set; }
		
		//	レスポンス
		public UserData						User { get; private set; }
		public List< UserPlayerData >		UserPlayers		{ get; private set; }
		public List< ItemData >			UserItemStacks		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			// State is written into the body as its integer value, not its name.
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();

			( data as Dictionary<string, System.Object> )[ "user_friendly_trade_id" ]	= UserFriendlyTradeId;
			( data as Dictionary<string, System.Object> )[ "target_user_id" ]			= TargetUserId;
			( data as Dictionary<string, System.Object> )[ "state" ]					= (int)State;
			
			// Displays and Tenders are each converted entry by entry with JsonHelper.ToJson, and
			// both must be non-null before sending.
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

			//	user
			UserData user;
			if	(!	JsonHelper.FromJson< UserData >( data, out user, "user" ) )	return	false;
			User	=	user;
			
			//	users
			List< UserPlayerData > users;
			if	( !	GetUserPlayerList( data, out users ) )	return	false;
			UserPlayers	=	users;

			//	items
			if	( !	GetData( data, "user_item_stacks", out List< ItemData > items ) )	return	false;
			// user_item_stacks is read straight into ItemData through GetData; unlike
			// MessageSpecialMatchGet, these items are not passed through the item database or the
			// shared item store.
			UserItemStacks	=	items;
			
			return	true;
		}
	}
}
