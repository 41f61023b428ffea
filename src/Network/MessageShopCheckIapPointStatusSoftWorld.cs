/*
 * Asks the server for the state of a SoftWorld payment. The caller sets TxnId, and SendContent
 * posts it as txn_id to the command's URL. CallbackNetworkContent then reads purchase_state from
 * the reply into PurchaseState. The txn_id key is the same key from which the SoftWorld prepare
 * request reads its transaction ID.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// ソフトワールド 決済処理状態確認
    /// </summary>
    public class MessageShopCheckIapPointStatusSoftWorld : Message
    {
        #region PurchaseState

        /// <summary>
        /// 購入ステータス
        /// </summary>
        public enum PURCHASE_STATE
        {
            /// <summary>
            /// These values match the integers the server sends in purchase_state. The reply
            /// handler casts without a range check, so an integer not listed here is stored as an
            /// unnamed PURCHASE_STATE value.
            /// </summary>
            NONE = 0,
			START = 1,
            COMPLETE = 2,
            CANCEL = 3,
        };

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">コールバック関数</param>
        public MessageShopCheckIapPointStatusSoftWorld(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopCheckIapPointStatusSoftWorld, callback, callbackError)
		{
		}

        /// <summary>
        /// [送]txnIdパラメータ
        /// </summary>
        public string TxnId { get; set; }
            
        /// <summary>
        /// [受]購入ステータス
        /// </summary>
        public PURCHASE_STATE PurchaseState { get; private set; }

        /// <summary>
        /// パラメーター送信
        /// </summary>
        /// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
        /// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
        protected override bool SendContent(ref string url, ref IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);

            // POSTデータ
            data = new Dictionary<string, string>();
            // TxnId is posted as given; a null TxnId is put into the dictionary as null.
            data["txn_id"] = TxnId;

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

            // A missing or unreadable purchase_state makes the reply count as failed and leaves
            // PurchaseState unchanged, which is NONE on a fresh instance.
            if (!GetData(data, "purchase_state", out int purchaseState)) { return false; }
            PurchaseState = (PURCHASE_STATE)purchaseState;

			return true;
		}
	}
}
