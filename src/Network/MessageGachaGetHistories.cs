/*
 * Requests one page of gacha play history for a gacha type and reads the page count, the page size
 * and the history rows into output properties. GachaHistoryData is the JSON row shape; played_at
 * is converted to a DateTime after each row is parsed. Outputs are assigned only after every key
 * and row has parsed, so a failed parse leaves all three properties untouched.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network {

	/// <summary>
	/// ガチャプレイ履歴の取得
	/// </summary>
	public class MessageGachaGetHistories : Message {
		//input
		public int GachaType { get; set; }
		public int Page { get; set; }

		public int MaxPage { get; private set; }		//最大ページ
		public int CountPerPage { get; private set; } //1ページあたりの件数
		public List<GachaHistoryData> GachaHistories { get; private set; }

		/// <summary>
		/// Fields are matched to response keys by name; played_at_time is marked JsonNonSerialized
		/// and is filled by the callback, not by the parser.
		/// </summary>
		[JsonSerializable]
		public class GachaHistoryData {
			public int gacha_group_id;	//ガチャ群ID
			public string name_key;		//当てたガチャの名前
			public int player_id;		//選手ID
			public int rarity_id;		//選手レアリティアイテムID
			public int item_id;		//クッションアイテムID
			public int inventory_category_id;		//過去ファン用
			public int inventory_value_id;			//同上
			public int rarity;			//選手レアリティ
			public int level;			//クッションレベル
			public int cnt;				//個数
			public int gacha_type;		//ガチャの種類
			public int price_type;		//金額の種類
			public int payment_type;	//代金の払い方
			public int payment_item_id; //使用するアイテムのid
			public int price;   		//価格
			public long played_at;		//プレイ日時
			[JsonNonSerialized]
			public System.DateTime played_at_time; //プレイ日時
		}

		public MessageGachaGetHistories(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.GachaGetHistories, callback, callbackError) {
		}

		//要求値
		protected override bool SendContent(ref string url, ref IDictionary data) {
			url = GetUrlWithBaseParam(Command);
			data = new Dictionary<string, int> {
				{ "page", Page },
				{ "gacha_type", GachaType },
			};
			return true;
		}

		//戻り値
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode) {
			if (!success) {
				return false;
			}
			//ガチャプレイ履歴の取得
			int max_page;
			if (!GetData(data, "max_page", out max_page)) {
				return false;
			}
			int count_per_page;
			if (!GetData(data, "count_per_page", out count_per_page)) {
				return false;
			}
			List<object> jsonGachaDataList;
			if (!GetData(data, "gacha_histories", out jsonGachaDataList)) {
				return false;
			}
			List<GachaHistoryData> gachaDataList = new List<GachaHistoryData>();
			foreach (object o in jsonGachaDataList) {
				IDictionary dic = o as IDictionary;
				// Any row that is not a dictionary, or that JsonHelper cannot parse, aborts the
				// whole page with false.
				if (dic == null) {
					Debug.LogWarning("wrong GachaPlayerHistoryData");
					return false;
				}
				GachaHistoryData gachaData;
				if (!JsonHelper.FromJson(dic, out gachaData)) {
					return false;
				}
				// played_at is a long that Utility.ToDateTime turns into played_at_time.
				gachaData.played_at_time = Utility.ToDateTime(gachaData.played_at);
				gachaDataList.Add(gachaData);
			}
			// Assigned together here, so the three outputs always come from the same response.
			MaxPage = max_page;
			CountPerPage = count_per_page;
			GachaHistories = gachaDataList;

			return true;
		}
	}
}
