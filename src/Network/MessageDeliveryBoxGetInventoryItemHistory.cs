/*
 * Fetches one page of delivery-box inventory item history. The request sends the page number,
 * items per page, category ids and sort value. The response gives the total count, the count
 * matching the filter, the last page number and the page's items. Each item is mapped by
 * JsonHelper; its created_date and updated_date strings are parsed into DateTime, and its expires
 * value is converted with Network.Utility.ToDateTime. The items are collected in a local list,
 * which is assigned only once every entry has parsed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DataBase;

namespace Network
{
	public class MessageDeliveryBoxGetInventoryItemHistory : Message, IPagenation
	{
		public MessageDeliveryBoxGetInventoryItemHistory( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxGetInventoryItemHistory, callback, callbackError )
		{
		}

		public int Page { get; set; } = 0;
		public int PageItemCnt { get; set; } = 0;
		public List<int> CategoryIds { get; set; } = null;
		public int Sort { get; set; } = 0;

		public int	TotalCnt			{ get; private set; }
		public int	ConditionCnt		{ get; private set; }
		public int	MaxPage				{ get; private set; }

		public List<DeliveryBoxInventoryItemData> DeliveryBoxInventoryItems{ get; private set; }

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url = GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, object>();
			param["page"]			= Page;
			param["page_item_cnt"]	= PageItemCnt;
			// CategoryIds defaults to null and is sent as given, with no check here.
			param["category_ids"]	= CategoryIds;
			param["sort"]			= Sort;

			data	= param;

			return	true;
		}

		protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, Network.StatusCode statusCode )
		{
			if ( !success )
			{
				return	false;
			}

			int	totalCnt;
			if ( !GetData( data, "total_cnt", out totalCnt ) )
			{
				return	false;
			}
			this.TotalCnt	= totalCnt;

			int	conditionCnt;
			if ( !GetData( data, "condition_cnt", out conditionCnt ) )
			{
				return	false;
			}
			this.ConditionCnt = conditionCnt;


			int maxPage;
			if ( !GetData( data, "max_page", out maxPage ) )
			{
				return	false;
			}
			this.MaxPage    = maxPage;

			List<object> data_list = null;
			List<DeliveryBoxInventoryItemData> items = new List<DeliveryBoxInventoryItemData>();
			if ( !GetData( data, "user_delivery_box_inventory_items", out data_list ) )
			{
				return	false;
			}
			foreach ( var data_object in data_list )
			{
				IDictionary json_data = data_object as IDictionary;
				// Any element that is not a JSON object aborts the whole page with false, and the
				// items parsed so far are dropped along with the local list.
				if ( json_data == null )
				{
					UnityEngine.Debug.LogWarning( "wrong DeliveryBoxItemData" );
					return	false;
				}

				DeliveryBoxInventoryItemData item;
				if ( !JsonHelper.FromJson<DeliveryBoxInventoryItemData>( json_data, out item ) )
				{
					return	false;
				}

				// The dates are read as strings from the raw entry and parsed with
				// Convert.ToDateTime. That call uses the current culture and throws
				// FormatException on text it cannot parse, instead of returning false.
				String acquire = null;
				if ( !GetData( json_data, "created_date", out acquire ) )
				{
					return	false;
				}
				item.created_date = Convert.ToDateTime( acquire );

				String expires = null;
				if ( !GetData( json_data, "updated_date", out expires ) )
				{
					return	false;
				}
				item.updated_date = Convert.ToDateTime( expires );

				item.expires_at_time	= Network.Utility.ToDateTime( item.expires );

				items.Add( item );

				UnityEngine.Debug.Log( "MessageDeliveryBoxGetInventoryItemHistory ItemHistory=" + item );
			}

			this.DeliveryBoxInventoryItems = items;

			return	true;
		}
	}
}
