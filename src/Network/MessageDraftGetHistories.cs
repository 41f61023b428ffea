using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: ドラフトガチャ利用履歴情報取得
	/// </summary>
	public class MessageDraftGetHistories : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDraftGetHistories( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DraftGetHistories, callback, callbackError )
		{
		}

		/// <summary>
		/// The field names mirror the snake_case keys of each draft_histories entry. played_at_time
		/// is the only field not read from JSON.
		/// </summary>
		[JsonSerializable]
		public class DraftHistoryData {
			/// <summary>
			/// ドラフトグループID
			/// </summary>
			public int draft_group_id;
			/// <summary>
			/// 名称キー
			/// </summary>
			public string name_key;
			/// <summary>
			/// 抽選プレイヤーID
			/// </summary>
			public int player_id;
			/// <summary>
			/// レアリティID
			/// </summary>
			public int rarity_id;
			/// <summary>
			/// レベル
			/// </summary>
			public int level;
			/// <summary>
			/// 複数支払い種類
			/// </summary>
			public DraftPaymentType payment_type;
			/// <summary>
			/// 選択使用アイテム
			/// </summary>
			public int payment_item_id;
			/// <summary>
			/// 支払い金額
			/// </summary>
			public int price;
			/// <summary>
			/// 購入日時
			/// </summary>
			public long played_at;
			/// <summary>
			/// Excluded from JSON and filled from played_at once the entry has parsed.
			/// </summary>
			[JsonNonSerialized]
			public System.DateTime played_at_time;
		}


		/// <summary>
		/// レスポンスをページ指定
		/// </summary>
		public int Page{ get; set; }

		/// <summary>
		/// レスポンス: マックスページ数
		/// </summary>
		public int MaxPage{ get; private set; }
		/// <summary>
		/// レスポンス: ページ毎の表示数
		/// </summary>
		public int CountPerPage{ get; private set; }
		/// <summary>
		/// レスポンス: ドラフト履歴
		/// </summary>
		public List<DraftHistoryData> DraftHistories{ get; private set; }
		
		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			url = this.GetUrlWithBaseParam( this.Command );
			// Only int values fit this dictionary. Assigning any other type through the
			// IDictionary indexer throws.
			data = new Dictionary<string,int>();
			data[ "page" ] = this.Page;
			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="success">通信に成功したかどうか</param>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// Nothing is assigned until every key and element has parsed. A failed parse leaves
			// MaxPage, CountPerPage and DraftHistories as they were.
			if( !success ) {
				return false;
			}

			int maxPage;
			if( !GetData( data, "max_page", out maxPage ) ) {
				return false;
			}

			int countPerPage;
			if( !GetData( data, "count_per_page", out countPerPage ) ) {
				return false;
			}

			List<object> draftHistoryList;
			if( !GetData( data, "draft_histories", out draftHistoryList ) ) {
				return false;
			}
			List<DraftHistoryData> draftHistoryDataList = new List<DraftHistoryData>();
			// A single element that is not a JSON object, or that FromJson rejects, fails the
			// whole response.
			foreach( object o in draftHistoryList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DraftPlayerHistoryData");
					return false;
				}
				DraftHistoryData draftHistoryData;
				if( !Network.JsonHelper.FromJson<DraftHistoryData>( jsonElement, out draftHistoryData ) ) {
					return false;
				}
				
				// played_at is a long and is converted per entry; no other field is derived.
				draftHistoryData.played_at_time = Network.Utility.ToDateTime( draftHistoryData.played_at );

				draftHistoryDataList.Add( draftHistoryData );
			}

			this.MaxPage= maxPage;
			this.CountPerPage= countPerPage;
			this.DraftHistories = draftHistoryDataList;
			
			return true;
		}
	}
}
