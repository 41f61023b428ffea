/*
 * Requests one page of delivery box items, filtered by a list of category ids and sorted by an
 * order key, and parses the reply. SendContent builds the body from Page, CategoryIds and Order.
 * CallbackNetworkContent fills the page counts, the item list and the counts of the player,
 * accessory and medal categories, in that order. Each read that fails ends the parse with false,
 * leaving properties read earlier updated and the later ones unchanged. Every item is passed
 * through DataBase.Items before its timestamps are converted.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: デリバリーボックスアイテムリストリクエスト
	/// </summary>
	public class MessageDeliveryBoxItemGetList : Message, IPagenation {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxItemGetList( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxGetItemList, callback, callbackError )
		{
		}

		/// <summary>
		/// ページ指定
		/// </summary>
		public int Page{ get; set; }

		/// <summary>
		/// カテゴリー指定
		/// </summary>
		public List<int> CategoryIds{ get; set; }

		/// <summary>
		/// 並び順指定
		/// </summary>
		public int Order{ get; set; }

		/// <summary>
		/// レスポンス: 件数全て
		/// </summary>
		public int TotalCnt{ get; private set; }
		/// <summary>
		/// レスポンス: 条件に合う件数
		/// </summary>
		public int ConditionCnt{ get; private set; }
		/// <summary>
		/// レスポンス: 末尾ページ
		/// </summary>
		public int MaxPage{ get; private set; }
		/// <summary>
		/// レスポンス: アイテム
		/// </summary>
		public List<DeliveryBoxItemData> UserDeliveryBoxItems{ get; private set; }
		/// <summary>
		/// レスポンス: プレイヤー
		/// </summary>
		public int UserDeliveryBoxPlayerCnt{ get; private set; }
		/// <summary>
		/// レスポンス: 装備
		/// </summary>
		public int UserDeliveryBoxAccessoryCnt{ get; private set; }
		/// <summary>
		/// レスポンス: メダル
		/// </summary>
		public int UserDeliveryBoxMedalCnt{ get; private set; }

		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			url = this.GetUrlWithBaseParam( this.Command );
			// A new dictionary replaces the incoming data, so this method sends only page,
			// category_ids and order.
			data = new Dictionary<string,object>();

			data[ "page" ] = this.Page;
			// The category list is put into the body as the same list object, not a copy, so
			// changes made to CategoryIds before the request is serialized go with it.
			data[ "category_ids" ] = this.CategoryIds;
			data[ "order" ] = this.Order;

			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="success">通信に成功したかどうか</param>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// A failed transport returns false with no property changed.
			if( !success ) {
				return false;
			}

			// If a count is missing, the counts stored before it keep the new reply's values and
			// the rest keep the old ones.
			int totalCnt;
			if( !GetData( data, "total_cnt", out totalCnt ) ) {
				return false;
			}
			this.TotalCnt = totalCnt;

			int conditionCnt;
			if( !GetData( data, "condition_cnt", out conditionCnt ) ) {
				return false;
			}
			this.ConditionCnt = conditionCnt;

			int maxPage;
			if( !GetData( data, "max_page", out maxPage ) ) {
				return false;
			}
			this.MaxPage = maxPage;

			List<object> deliveryBoxPlayerList;
			if( !GetData( data, "user_delivery_box_items", out deliveryBoxPlayerList ) ) {
				return false;
			}
			// The items are gathered locally and assigned only after the loop completes, so
			// UserDeliveryBoxItems is never a half-built list. An empty array yields an empty
			// list.
			List<DeliveryBoxItemData> dataList = new List<DeliveryBoxItemData>();
			foreach( object o in deliveryBoxPlayerList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				// A non-object element stops the parse with a warning instead of being skipped.
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DeliveryBoxItemData");
					return false;
				}
				DeliveryBoxItemData item;
				if( !Network.JsonHelper.FromJson<DeliveryBoxItemData>( jsonElement, out item ) ) {
					return false;
				}
				// The item is passed by ref, so DataBase.Items can change or replace it before the
				// timestamp fields are computed.
				DataBase.Items.Instance.SetDeliveryBoxItemData( ref item );

				// The three *_time fields are derived from the raw values here, after the lookup
				// above.
				item.expires_at_time = Network.Utility.ToDateTime( item.expires_at );
				item.created_at_time = Network.Utility.ToDateTime( item.created_at );
				item.updated_at_time = Network.Utility.ToDateTime( item.updated_at );

				dataList.Add( item );
				UnityEngine.Debug.Log("MessageDeliveryBoxItemGetList Items=" + item);
			}
			this.UserDeliveryBoxItems = dataList;



			// These category counts are read after the item list is stored. If one is missing, the
			// call returns false even though UserDeliveryBoxItems already holds the new items.
			int userDeliveryBoxPlayerCnt;
			if( !GetData( data, "user_delivery_box_player_cnt", out userDeliveryBoxPlayerCnt ) ) {
				return false;
			}
			this.UserDeliveryBoxPlayerCnt = userDeliveryBoxPlayerCnt;

			int userDeliveryBoxAccessoryCnt;
			if( !GetData( data, "user_delivery_box_inventory_accessory_cnt", out userDeliveryBoxAccessoryCnt ) ) {
				return false;
			}
			this.UserDeliveryBoxAccessoryCnt = userDeliveryBoxAccessoryCnt;

			int userDeliveryBoxMedalCnt;
			if( !GetData( data, "user_delivery_box_inventory_medal_cnt", out userDeliveryBoxMedalCnt ) ) {
				return false;
			}
			this.UserDeliveryBoxMedalCnt = userDeliveryBoxMedalCnt;

			return true;
		}
	}

}
