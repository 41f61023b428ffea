/*
 * Requests one page of delivery box players, filtered by rarity and sorted by an order key, and
 * parses the reply. SendContent sends Page, Rarity and Order. CallbackNetworkContent reads the
 * page counts, the player list, and then the item, accessory and medal counts, in that order. A
 * missing field or a malformed element ends parsing with false. Properties assigned before that
 * point keep the new reply's values, and later ones keep whatever they held before.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: デリバリーボックスプレイヤー一覧リクエスト
	/// </summary>
	public class MessageDeliveryBoxPlayerGetList : Message, IPagenation {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxPlayerGetList( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxGetPlayerList, callback, callbackError )
		{
		}

		/// <summary>
		/// ページ指定
		/// </summary>
		public int Page{ get; set; }

		/// <summary>
		/// レア度指定
		/// </summary>
		public int Rarity{ get; set; }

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
		/// レスポンス: プレイヤー
		/// </summary>
		public List<DeliveryBoxPlayerData> UserDeliveryBoxPlayers{ get; private set; }
		/// <summary>
		/// レスポンス: アイテム
		/// </summary>
		public int UserDeliveryBoxItemCnt{ get; private set; }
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
			// The incoming data is replaced, so only these three keys are sent by this method.
			data = new Dictionary<string,object>();

			data[ "page" ] = this.Page;
			data[ "rarity" ] = this.Rarity;
			data[ "order" ] = this.Order;

			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// A failed transport returns false before anything is parsed.
			if( !success ) {
				return false;
			}

			// The counts are stored one at a time, so a failure at condition_cnt leaves TotalCnt
			// updated and everything after it unchanged.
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
			if( !GetData( data, "user_delivery_box_players", out deliveryBoxPlayerList ) ) {
				return false;
			}
			// The players are published only once every element parses, so a bad element leaves
			// UserDeliveryBoxPlayers at its previous value. An empty array still gives an empty
			// list.
			List<DeliveryBoxPlayerData> dataList = new List<DeliveryBoxPlayerData>();
			foreach( object o in deliveryBoxPlayerList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				// An entry that is not a JSON object stops the whole parse and logs a warning.
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DeliveryBoxPlayerData");
					return false;
				}
				DeliveryBoxPlayerData player;
				if( !Network.JsonHelper.FromJson<DeliveryBoxPlayerData>( jsonElement, out player ) ) {
					return false;
				}
				// The *_time fields are computed from the raw values after deserialization and are
				// not read from the reply.
				player.expires_at_time = Network.Utility.ToDateTime( player.expires_at );
				player.created_at_time = Network.Utility.ToDateTime( player.created_at );
				player.updated_at_time = Network.Utility.ToDateTime( player.updated_at );

				dataList.Add( player );
				UnityEngine.Debug.Log("MessageDeliveryBoxPlayerGetList Players=" + player);
			}
			this.UserDeliveryBoxPlayers = dataList;


			// The counts for the other categories come after the player list. If one is missing,
			// the method returns false although the new player list is already stored.
			int userDeliveryBoxItemCnt;
			if( !GetData( data, "user_delivery_box_item_cnt", out userDeliveryBoxItemCnt ) ) {
				return false;
			}
			this.UserDeliveryBoxItemCnt = userDeliveryBoxItemCnt;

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
