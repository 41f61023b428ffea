/*
 * Requests one page of the delivery box player history, filtered by rarity and sorted by an order
 * key, and parses the reply. The base Message calls SendContent to build the request and
 * CallbackNetworkContent when the reply arrives. Page, Rarity and Order must therefore be set
 * before the message is sent. Parsing reads the three counts and then the player list, and stops
 * at the first field or element it cannot read.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: デリバリーボックスプレイヤー履歴リクエスト
	/// </summary>
	public class MessageDeliveryBoxGetPlayerHistory : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxGetPlayerHistory( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxGetPlayerHistory, callback, callbackError )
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
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			// The URL is built from the command passed to the base constructor, so this method
			// chooses only the body.
			url = this.GetUrlWithBaseParam( this.Command );
			// A new dictionary replaces whatever the caller passed in, so the body holds only the
			// three keys written below.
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
			// If the transport failed, this returns false before any property is changed, so
			// values from an earlier reply stay in place.
			if( !success ) {
				return false;
			}

			int totalCnt;
			// Each field is stored as soon as it is read. If max_page is missing, for example,
			// TotalCnt and ConditionCnt already hold the new reply while MaxPage and the player
			// list keep their old values.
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
			// Players are collected in a local list and published only after every element parses,
			// so UserDeliveryBoxPlayers never holds a partial page. An empty array gives an empty
			// list, not null.
			List<DeliveryBoxPlayerData> dataList = new List<DeliveryBoxPlayerData>();
			foreach( object o in deliveryBoxPlayerList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				// An element that is not a JSON object aborts the whole parse instead of being
				// skipped.
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DeliveryBoxPlayerData");
					return false;
				}
				DeliveryBoxPlayerData player;
				if( !Network.JsonHelper.FromJson<DeliveryBoxPlayerData>( jsonElement, out player ) ) {
					return false;
				}
				// The *_time fields are filled here from the raw values after deserialization, not
				// read from the reply.
				player.expires_at_time = Network.Utility.ToDateTime( player.expires_at );
				player.created_at_time = Network.Utility.ToDateTime( player.created_at );
				player.updated_at_time = Network.Utility.ToDateTime( player.updated_at );

				dataList.Add( player );
				UnityEngine.Debug.Log("MessageDeliveryBoxGetPlayerHistory Players=" + player);
			}
			this.UserDeliveryBoxPlayers = dataList;

			return true;
		}
	}

}
