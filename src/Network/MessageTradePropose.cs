/*
 * Proposes a trade to TargetUserId, offering TeamPoint, a list of user player ids and item
 * entries. It then reads back the user record, the player list and the item stacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageTradePropose : Message
	{
		public MessageTradePropose( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.TradePropose, callback, callbackError )
		{}

		//	リクエスト
		public int 					TargetUserId		{ get; set; }
		public int					TeamPoint			{ get; set; }
		public List< int >			UserPlayerIds		{ get; set; }
		public List< TradeItemData >	Items		{ get; set; }
		
		//	レスポンス
		public UserData					User { get; private set; }
		public List< UserPlayerData >	UserPlayers		{ get; private set; }
		public List< ItemData >			UserItemStacks		{ get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data = new Dictionary<string, System.Object>();

			( data as Dictionary<string, System.Object> )[ "target_user_id" ]	= TargetUserId;
			( data as Dictionary<string, System.Object> )[ "team_point" ]		= TeamPoint;
			( data as Dictionary<string, System.Object> )[ "user_player_ids" ]	= UserPlayerIds;
			
			// UserPlayerIds goes into the body as the list itself, while each Items entry is
			// serialized with JsonHelper.ToJson, so Items must be non-null.
			List<System.Object>				items = new List<System.Object>();
			foreach( TradeItemData tid in Items ){
				items.Add( JsonHelper.ToJson( tid ) );
			}
			( data as Dictionary<string, System.Object> )[ "items" ]	= items;
			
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
			// Reply fields are required in the order user, user_players, user_item_stacks; a
			// failure returns false and leaves the earlier properties set.
			UserItemStacks	=	items;
			
			return	true;
		}
	}
}
