/*
 * Sends the special-match begin request and reads back the user record and a transaction id.
 * SendContent builds the body from special_match_id and UserPlayerIds. CallbackNetworkContent sets
 * User and TransactionId, and returns false as soon as either field is missing or fails to parse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class MessageSpecialMatchBeginMatch : Message
	{
		public MessageSpecialMatchBeginMatch( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.SpecialMatchBeginMatch, callback, callbackError )
		{}

		//	リクエスト
		public int special_match_id { get; set; }
		public	int[]	UserPlayerIds		{ get; set; }

		//	レスポンス
		public UserData	User { get; private set; }
		public string	TransactionId { get; private set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			//	submit {
			data	=	new Dictionary<string, System.Object>();
			( data as Dictionary<string, System.Object> )[ "special_match_id" ]		= special_match_id;
			( data as Dictionary<string, System.Object> )[ "user_player_ids" ]		= UserPlayerIds;

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			if	( !success )	return	false;

			//	user
			UserData user;
			// Parsing stops at the first failing field, so a reply with a good user but no
			// transaction_id leaves User set and TransactionId unset, and returns false.
			if	(!	JsonHelper.FromJson< UserData >( data, out user, "user" ) )	return	false;
			User	=	user;
			
			//	transaction_id
			string s;
			if	( !	GetData( data, "transaction_id", out s ) )	return	false;
			TransactionId	=	s;
			Debug.Log( "MessageSpecialMatchBeginMatch TransactionId=" + TransactionId );

			return	true;
		}
	}
}
