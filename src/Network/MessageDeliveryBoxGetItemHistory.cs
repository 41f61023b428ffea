/*
 * Fetches one page of delivery-box item history. The request sends the page number, category ids
 * and an order value, with no page size. The response supplies the total, filtered and max-page
 * counts and the items under "user_delivery_box_items". Each item is mapped by JsonHelper and
 * passed to DataBase.Items.Instance.SetDeliveryBoxItemData. Its expires_at, created_at and
 * updated_at values are then converted to DateTime before it is added.
 */
using System.Collections.Generic;
using System.Collections;
using DataBase;

namespace Network
{
	public class MessageDeliveryBoxGetItemHistory : Message, IPagenation
	{
		public MessageDeliveryBoxGetItemHistory( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxGetItemHistory, callback, callbackError )
		{
		}

		public int Page { get; set; } = 0;
		public List<int> CategoryIds { get; set; } = null;
		public int Order { get; set; } = 0;

		public int	TotalCnt			{ get; private set; }
		public int	ConditionCnt		{ get; private set; }
		public int	MaxPage				{ get; private set; }

		public List<DeliveryBoxItemData>	UserDeliveryBoxItems{ get; private set; }

		protected override bool SendContent(ref string url, ref System.Collections.IDictionary data )
		{
			url = GetUrlWithBaseParam( Command );

			var param = new Dictionary<string, object>();
			param["page"]			= Page;
			param["category_ids"]	= CategoryIds;
			// Sent under "order", where the inventory requests use a "sort" key.
			param["order"]			= this.Order;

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
			List<DeliveryBoxItemData> items = new List<DeliveryBoxItemData>();
			if ( !GetData( data, "user_delivery_box_items", out data_list ) )
			{
				return	false;
			}
			foreach ( var data_object in data_list )
			{
				IDictionary json_data = data_object as IDictionary;
				if ( json_data == null )
				{
					UnityEngine.Debug.LogWarning( "wrong DeliveryBoxItemData" );
					return	false;
				}

				DeliveryBoxItemData item;
				if ( !JsonHelper.FromJson<DeliveryBoxItemData>( json_data, out item ) )
				{
					return	false;
				}

				// The item is passed by ref, so the call may change or replace it; the timestamp
				// conversions below run on whatever it leaves in item.
				DataBase.Items.Instance.SetDeliveryBoxItemData( ref item );

				item.expires_at_time	= Network.Utility.ToDateTime( item.expires_at );
				item.created_at_time	= Network.Utility.ToDateTime( item.created_at );
				item.updated_at_time	= Network.Utility.ToDateTime( item.updated_at );

				items.Add( item );

				UnityEngine.Debug.Log( "MessageDeliveryBoxGetItemHistory Items=" + item );
			}

			// Assigned only after every entry has parsed. An earlier return false keeps the
			// previous list, but by then TotalCnt, ConditionCnt and MaxPage have already been
			// updated.
			this.UserDeliveryBoxItems = items;

			return	true;
		}
	}
}
