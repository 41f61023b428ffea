/*
 * Fetches the special-match and raid listing in one request with no body, and unpacks the reply
 * into group, user-progress, gacha, item and raid lists. MatchGroupData holds the poster, two
 * gacha group ids and UNIX start and end times shared by raid, special-match and normal groups,
 * and each subclass maps group_id to its own id field. CallbackNetworkContent merges raid_groups
 * and special_match_groups into one Groups list, raid groups first, and pushes parsed item stacks
 * into the GameStateManager item store. Most keys are optional; only
 * previous_user_raid_group_result must parse for the reply to succeed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Network
{
	//--------------------------------------------------------
	public abstract class MatchGroupData
	{
		public string					poster;	//	四国選抜ポスター
		public int						gacha_group_id1;	//	ガチャグループID1
		public int						gacha_group_id2;	//	ガチャグループID2
		public int			start_at;	//	開始日時 UNIX時刻
		public int			end_at;		//	終了日時 UNIX時刻
		/// <summary>
		/// Each subclass returns its own id field here; NormalMatchGroupListData has no id field
		/// and returns -1.
		/// </summary>
		public abstract int	group_id { get; }

		/// <summary>
		/// Converted through Utility.ToDateTime on every read and never cached, so a change to
		/// start_at shows up on the next read.
		/// </summary>
		public DateTime	start_at_time
		{
			get	{ return Utility.ToDateTime( start_at ); }
		}
		
		public DateTime	end_at_time
		{
			get	{ return Utility.ToDateTime( end_at ); }
		}
	}

	[JsonSerializable]
	public class SpecialMatchGroupData : MatchGroupData
	{
		public int				special_match_group_id;	//	特別対戦グループID
		public int				unlock_id;	//	解禁するときのアイテムID

		public override int	group_id
		{
			get	{ return special_match_group_id; }
		}
	}

	[JsonSerializable]
	public class RaidGroupData : MatchGroupData
	{
		public int				raid_group_id;	//	レイド戦グループID

		public override int	group_id
		{
			get	{ return raid_group_id; }
		}
	}

	[JsonSerializable]
	public class NormalMatchGroupListData : MatchGroupData
	{
		public NormalMatchGroupListData()
		{}
	
		public override int	group_id
		{
			// Fixed at -1, since this class carries no group id field of its own.
			get	{ return -1; }
		}
	}

	//--------------------------------------------------------
	[JsonSerializable]
	public class UserSpecialMatchGroupData
	{
		public int		special_match_group_id;	//	特別対戦ID
		public int		complete_flg;		//	完了フラグ
		public int		total_ticket;	//	特別対戦で獲得した闘魂
		public int		rank;	//	ランキング
	}
	[JsonSerializable]
	public class UserSpecialMatchData
	{
		public int		special_match_group_id;	//	特別対戦ID
		public int		special_match_id;	//	特別対戦ID
		public int		complete_flg;		//	完了フラグ
	}

	[JsonSerializable]
	public class GachaData
	{
		public int		gacha_group_id;			//	ガチャID
		public string	name_key;				//	ガチャ名
		public string	poster;					//	ガチャポスター
		public int		gacha_type;				//	ガチャタイプ
		public int		price_type;				//	価格タイプ
		public int		payment_type;			//	消費通貨種別
		public int		payment_item_id;		//	消費アイテムID
		public int		price;					//	ガチャ価格
		public int		normal_price;			//	ノーマルなガチャ価格
		public GetTarget[]	get_targets;		//	排出物
		public int		start_at;				//	開始日時 UNIX時刻
		public int		end_at;					//	終了日時 UNIX時刻
		public int		user_played_at;			//	ユーザーが前回利用した日時 UNIX時刻
		public int		campaign_status;		//	キャンペーンステータス

		public DateTime	start_at_time
		{
			get	{ return Utility.ToDateTime( start_at ); }
		}
		
		public DateTime	end_at_time
		{
			get	{ return Utility.ToDateTime( end_at ); }
		}
	}
	
	[JsonSerializable]
	public class GetTarget
	{
		public int	player_id;
		public int	item_id;
		public int	level;
		public int	cnt;
		public int	normal_cnt;	//	無料ガチャ時の個数
		public int	sequence;
		public int	inventory_category_id;
		public int	inventory_value_id;
	}

	//--------------------------------------------------------
	public class MessageSpecialMatchGet : Message
	{
		public MessageSpecialMatchGet( CallbackSuccess callback, CallbackError callbackError = null )
		: base ( Command.SpecialMatchGet, callback, callbackError )
		{}

		//	レスポンス
		public List< MatchGroupData >			Groups { get; private set; }
		public List< UserSpecialMatchGroupData >	UserGroups { get; private set; }
		public List< UserSpecialMatchData >	UserMatches { get; private set; }
		public List< GachaData >				Gachas { get; private set; }
		public List< ItemData >	UserItemStacks { get; private set; }
		public List<UserRaidGroupResultData>	UserRaidGroupResults	{ get; set; }
		public List<UserRaidBossData>			UserRaidBosses			{ get; set; }
		public UserRaidGroupPreviousResultData	PreviousUserRaidGroupResult	{ get; set; }

		protected override bool SendContent( ref string url, ref IDictionary data )
		{
			url		=	GetUrlWithBaseParam( Command );

			return	true;
		}
		
		protected override bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode )
		{
			// Groups stays null unless raid_groups or special_match_groups parse, and each other
			// list property stays null when its key is absent or fails to convert.
			if	( !success )	return	false;

			if( GetListFromJson<RaidGroupData>( data, "raid_groups", out List<RaidGroupData> raid_groupsList ) ){
				// Groups is created on first use and then appended to, so raid groups come before
				// special-match groups; running this callback again on the same instance would add
				// to the existing list.
				Groups	=	Groups ?? new List<MatchGroupData>();
				// Select(n => n).ToList<MatchGroupData>() makes a base-typed copy of the list,
				// which AddRange then takes.
				Groups.AddRange( raid_groupsList.Select(n => n).ToList<MatchGroupData>() ) ;
			}
			if( GetListFromJson<SpecialMatchGroupData>( data, "special_match_groups", out List<SpecialMatchGroupData> special_match_groupsList ) ){
				Groups	=	Groups ?? new List<MatchGroupData>();
				Groups.AddRange( special_match_groupsList.Select(n => n).ToList<MatchGroupData>() ) ;
			}
			if( GetListFromJson<UserSpecialMatchGroupData>( data, "user_special_match_groups", out List<UserSpecialMatchGroupData> user_special_match_groups ) )	UserGroups	=	user_special_match_groups;
			if( GetListFromJson<UserSpecialMatchData>( data, "user_special_matches", out List<UserSpecialMatchData> user_special_matches ) )	UserMatches		=	user_special_matches;
			if( GetListFromJson<GachaData>( data, "gachas", out List<GachaData> gachas ) )	Gachas			=	gachas;
			// Parsed stacks are kept on this message and also handed to the shared
			// GameStateManager item store, so that store is refreshed while this reply is handled.
			if( GetItemsFromJson( data, out List<ItemData> items ) ){
				UserItemStacks	= items;
				Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData( UserItemStacks );
			}
			if( GetListFromJson( data, "user_raid_group_results", out List<UserRaidGroupResultData> user_raid_group_results ) )	UserRaidGroupResults	= user_raid_group_results;
			if( GetListFromJson( data, "user_raid_bosses", out List<UserRaidBossData> user_raid_bosses ) )	UserRaidBosses	= user_raid_bosses;
			// Unlike the keys above, a missing or unparsable previous_user_raid_group_result fails
			// the whole reply, though the properties assigned above stay set.
			if( !JsonHelper.FromJson< UserRaidGroupPreviousResultData >( data, out UserRaidGroupPreviousResultData user_raid_group_previous, "previous_user_raid_group_result") )	return	false;
			PreviousUserRaidGroupResult	= user_raid_group_previous;

			return	true;
		}
		
		//	お互い使いまわすのもなんと思うけど。。ダメなのか？
		//	分かり易さ重視
		bool GetListFromJson< Type >( IDictionary _data, string _key, out List< Type > _list )
		{
			// Returns false with a null list when the key is absent or GetData fails; a present
			// but null value yields an empty list and true. A non-dictionary element or a failed
			// JsonHelper.FromJson stops with false, and the partly filled list is still passed out
			// through _list.
			if	(	!	GetData( _data, _key, out List< object > objectList )	)
			{
				_list	=	null;
				return	false;
			}
			
			_list	=	new List< Type >();
			if( objectList != null ){
				foreach( var o in objectList )
				{
					var dict = o as IDictionary;
					if	(  dict  == null )
					{
						Debug.LogWarning( "wrong dict is null" );
						return	false;
					}
				
					Type data;
					if	(!	JsonHelper.FromJson< Type >( dict, out data ) )	return	false;
					_list.Add( data );
					Debug.Log( _key + "=" + data );
				}
			}
			return	true;
		}
		
		bool GetItemsFromJson( IDictionary data, out List< ItemData > items )
		{
			// Unlike GetListFromJson, a null user_item_stacks value counts as absent and returns
			// false, so the store update in CallbackNetworkContent is skipped.
			if	(	!	GetData( data, "user_item_stacks", out List< object > objectList ) || objectList == null	)
			{
				items	=	null;
				return	false;
			}
			
			items	=	new List< ItemData >();
			foreach( var o in objectList )
			{
				var dict = o as IDictionary;
				if	(  dict  == null )
				{
					Debug.LogWarning( "wrong ItemData" );
					return	false;
				}
				
				ItemData item;
				if	(!	JsonHelper.FromJson< ItemData >( dict, out item ) )	return	false;
				// Each item goes by ref through DataBase.Items SetItemData before it is added, so
				// the list holds the item as that call leaves it.
				DataBase.Items.Instance.SetItemData( ref item );
				items.Add( item );
				Debug.Log( "MessageSpecialMatchGet Items=" + item );
			}
			return	true;
		}		
	}
}
