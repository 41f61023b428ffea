/*
 * Fetches one page of in-app point purchase logs filtered by payment type. SendContent posts the
 * PaymentTypes list and Page. CallbackNetworkContent reads the totals and rows, adding a parsed
 * created_at_time to each row. The flow mirrors the point addition history, with the extra filter
 * list and a different timestamp field.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// アプリ内ポイント購入履歴取得
    /// </summary>
	public class MessageShopGetPurchaseHistory : Message
	{
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopGetPurchaseHistory(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopGetPurchaseHistory, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]購入区分リスト
        /// </summary>
        public List<ShopPaymentType> PaymentTypes { get; set; }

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
        /// [受]アプリ内ポイント購入履歴
        /// </summary>
        public List<PurchaseData> UserLogPurchases { get; private set; }

		/// <summary>
		/// パラメーター送信
		/// </summary>
		/// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
		/// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
            
			// POSTデータ
			data = new Dictionary<string, object>();
            // The list object is stored as is in the object-valued dictionary; a null list is
            // stored as null.
            data["payment_types"] = PaymentTypes;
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

            // Reads stop at the first missing key, so Cnt and PageCnt may already be updated when
            // the log list is absent.
            if (!GetData(data, "cnt", out int cnt)) { return false; }
            Cnt = cnt;

            if (!GetData(data, "page_cnt", out int pageCnt)) { return false; }
            PageCnt = pageCnt;

            if (!GetData(data, "user_log_purchases", out List<PurchaseData> logs)) { return false; }
            // Converts created_at in place on every row before the list is published; an empty
            // page stores an empty list.
            foreach (PurchaseData row in logs) {
                row.created_at_time = Utility.ToDateTime(row.created_at);
            }
            UserLogPurchases = logs;
            
			return true;
		}
	}
}
