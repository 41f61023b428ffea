/*
 * Sends the delivery box item ids to receive and parses what the server reports back. SendContent
 * puts the ids into the body. CallbackNetworkContent reads, in order, the chosen box items, the
 * item stacks gained, the updated user and the gacha point balance. Each step must succeed before
 * the next one runs, so a failure leaves earlier properties updated from this reply and later ones
 * unchanged. Box items and item stacks each pass through DataBase.Items as they are parsed.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: デリバリーボックスアイテム受け取りリクエスト
	/// </summary>
	public class MessageDeliveryBoxReceiveItem : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxReceiveItem( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxReceiveItem, callback, callbackError )
		{
		}


		/// <summary>
		/// クエリ: 選択アイテム
		/// </summary>
		public List<int> UserDeliveryBoxItemIds{ get; set;}


		/// <summary>
		/// レスポンス: 選択アイテム
		/// </summary>
		public List<DeliveryBoxItemData> UserDeliveryBoxItems{ get; private set; }
		/// <summary>
		/// レスポンス: 獲得アイテム
		/// </summary>
		public List<ItemData> UserItemStacks{ get; private set; }
		/// <summary>
		/// レスポンス: 更新ユーザーデータ
		/// </summary>
		public UserData User{ get; private set; }
		/// <summary>
		/// レスポンス: ガチャポイント
		/// </summary>
		public int IapPoint{ get; private set; }
		
		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			url = this.GetUrlWithBaseParam( this.Command );
			data = new Dictionary<string,object>();
			// The id list is put into the body as the same object, and no other key is added.
			data[ "user_delivery_box_item_ids" ] = this.UserDeliveryBoxItemIds;
			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="success">通信に成功したかどうか</param>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// A failed transport ends parsing before any property is written.
			if( !success ) {
				return false;
			}
			
			// 選択アイテム
			List<DeliveryBoxItemData> userDeliveryBoxItems;
			// The helper reports a missing or malformed array by returning false. The list it may
			// have partly filled is then discarded.
			if( !GetUserDeliveryBoxItemsFromJson( data, out userDeliveryBoxItems ) ) {
				return false;
			}
			this.UserDeliveryBoxItems = userDeliveryBoxItems;
			
			// 獲得アイテム
			List<ItemData> userItemStacks;
			if( !GetUserItemStacksFromJson( data, out userItemStacks ) ) {
				return false;
			}
			this.UserItemStacks = userItemStacks;				

			// 更新ユーザーデータ
			UserData user;
			// The user object is read from the nested "user" key of the reply.
			if( !Network.JsonHelper.FromJson<UserData>( data, out user, "user" ) ) {
				return false;
			}
			this.User = user;
			UnityEngine.Debug.Log("MessageDeliveryBoxReceiveItem User=" + this.User);
			
			// ガチャポイント
			int iap_point;
			// The balance is read last, so a missing iap_point still leaves the lists and User
			// updated from this reply.
			if( !GetData( data, "iap_point", out iap_point ) ) {
				return false;
			}
			this.IapPoint = iap_point;

			return true;
		}
			
		/// <summary>
		/// Reads the user_delivery_box_items array. A missing key sets items to null, and a
		/// non-object or unparsable element returns false after the earlier elements were already
		/// added.
		/// </summary>
		private bool GetUserDeliveryBoxItemsFromJson( System.Collections.IDictionary data, out List<DeliveryBoxItemData> items ) {
			List<object> deliveryBoxPlayerList;
			if( !GetData( data, "user_delivery_box_items", out deliveryBoxPlayerList ) ) {
				items = null;
				return false;
			}
			items = new List<DeliveryBoxItemData>();
			foreach( object o in deliveryBoxPlayerList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DeliveryBoxItemData");
					return false;
				}
				DeliveryBoxItemData item;
				if( !Network.JsonHelper.FromJson<DeliveryBoxItemData>( jsonElement, out item ) ) {
					return false;
				}
				// The item is passed by ref so DataBase.Items can update it before it is added to
				// the list.
				DataBase.Items.Instance.SetDeliveryBoxItemData( ref item );
				items.Add( item );
				UnityEngine.Debug.Log("MessageDeliveryBoxReceiveItem DeliveryBoxItems="+item);
			}
			return true;
		}
		
		/// <summary>
		/// Parses the gained item stacks in the same way, and on a missing user_item_stacks key
		/// sets items to null and returns false.
		/// </summary>
		private bool GetUserItemStacksFromJson( System.Collections.IDictionary data, out List<ItemData> items ) {
			List<object> itemList;
			if( !GetData( data, "user_item_stacks", out itemList ) ) {
				items = null;
				return false;
			}
			items = new List<ItemData>();
			foreach( object o in itemList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong ItemData");
					return false;
				}
				ItemData item;
				if( !Network.JsonHelper.FromJson<ItemData>( jsonElement, out item ) ) {
					return false;
				}
				// Each stack is passed by ref to SetItemData before it is stored, so the stored
				// copy reflects any change that call makes.
				DataBase.Items.Instance.SetItemData(ref item);
				items.Add( item );
				UnityEngine.Debug.Log("MessageDeliveryBoxReceiveItem Items="+item);
			}
			return true;
		}

	}

}
