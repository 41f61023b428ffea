/*
 * Sends the ids of the delivery box inventory entries to receive and parses the entries returned
 * for them. SendContent puts the ids into the body. CallbackNetworkContent turns the
 * user_delivery_box_inventory_items array into DeliveryBoxInventoryItemData values. The list is
 * published only after every element parses.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: デリバリーボックスアイテム受け取りリクエスト
	/// </summary>
	public class MessageDeliveryBoxReceiveInventoryItem : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxReceiveInventoryItem( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxReceiveInventoryItem, callback, callbackError )
		{
		}


		/// <summary>
		/// クエリ: 選択アイテム
		/// </summary>
		public List<string> UserDeliveryBoxInventoryItemIds{ get; set;}


		/// <summary>
		/// レスポンス: 選択アイテム
		/// </summary>
		public List<DeliveryBoxInventoryItemData> DeliveryBoxInventoryItems{ get; private set; }


		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			url = this.GetUrlWithBaseParam( this.Command );
			// A new dictionary replaces the incoming data, so the only key sent is the id list.
			data = new Dictionary<string,object>();
			// These ids are strings, while the other delivery box requests use int ids. The list
			// object itself is placed in the body.
			data[ "user_delivery_box_inventory_item_ids" ] = this.UserDeliveryBoxInventoryItemIds;
			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="success">通信に成功したかどうか</param>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// A failed transport returns false with DeliveryBoxInventoryItems left unchanged.
			if( !success ) {
				return false;
			}
			List<object> items;
			if( !GetData( data, "user_delivery_box_inventory_items", out items ) ) {
				return false;
			}

			// The entries collect locally, so a malformed element leaves the property at its
			// previous value. An empty array gives an empty list.
			List<DeliveryBoxInventoryItemData> dataList = new List<DeliveryBoxInventoryItemData>();
			foreach( object o in items ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DeliveryBoxItemData");
					return false;
				}
				DeliveryBoxInventoryItemData item;
				if( !Network.JsonHelper.FromJson<DeliveryBoxInventoryItemData>( jsonElement, out item ) ) {
					return false;
				}
				
				// Only one time field is derived, and it comes from the expires value.
				item.expires_at_time = Network.Utility.ToDateTime( item.expires );

				dataList.Add( item );
				UnityEngine.Debug.Log("MessageDeliveryBoxItemGetList Items=" + item);
			}
			this.DeliveryBoxInventoryItems = dataList;
			
			return true;
		}

	}
}
