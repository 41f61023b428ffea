/*
 * Fetches one page of the in-app point addition history. SendContent posts the requested Page.
 * CallbackNetworkContent reads the total count, the page count and the page's rows, converting
 * each row's updated_at into updated_at_time before exposing the list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// アプリ内ポイント獲得履歴取得
    /// </summary>
	public class MessageShopGetIapHistory : Message
	{
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopGetIapHistory(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopGetIapHistory, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]ページ番号
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// [受]現在の購入件数
        /// </summary>
        public int Cnt { get; private set; }

        /// <summary>
        /// [受]全ページ数
        /// </summary>
        public int PageCnt { get; private set; }

        /// <summary>
        /// [受]アプリ内ポイント獲得履歴
        /// </summary>
        public List<IapPointAdditionData> UserIapPointAdditions { get; private set; }

		/// <summary>
		/// パラメーター送信
		/// </summary>
		/// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
		/// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
            
			// POSTデータ
			data = new Dictionary<string, int>();
            // Page is posted as given, with no range check on this side.
            data["page"] = Page;
            
			return true;
		}

		/// <summary>
		/// コンテンツ受信成功
		/// </summary>
		/// <param name="success">通信が成功したか</param>
		/// <param name="data">返答データ</param>
		/// <param name="statusCode">処理のステータスコード</param>
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

            // The three reads run in order and stop at the first missing key, so a failure after
            // this point leaves Cnt, and possibly PageCnt, already holding the new reply's values.
            if (!GetData(data, "cnt", out int cnt)) { return false; }
            Cnt = cnt;

            if (!GetData(data, "page_cnt", out int pageCnt)) { return false; }
            PageCnt = pageCnt;

			if (!GetData(data, "user_iap_point_additions", out List<IapPointAdditionData> uipa)) { return false; }
			// Sets the parsed DateTime on each row in place; an empty list skips the loop and is
			// stored as an empty history.
			foreach (IapPointAdditionData row in uipa) {
				row.updated_at_time = Utility.ToDateTime( row.updated_at );
			}
			UserIapPointAdditions = uipa;


			return true;
		}
	}
}
