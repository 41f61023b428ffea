using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// Google Play課金
    /// </summary>
    public class MessageShopAddIapPointAndroid : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopAddIapPointAndroid(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopAddIapPointAndroid, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]注文ID
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// [送]パッケージ名
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// [送]商品ID
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// [送]購入時刻
        /// </summary>
        public long PurchaseTime { get; set; }

        /// <summary>
        /// [送]購入状態
        /// </summary>
        public int PurchaseState { get; set; }

        /// <summary>
        /// [送]購入トークン
        /// </summary>
        public string PurchaseToken { get; set; }

        /// <summary>
        /// [送受]状態遷移の区別を行う文字列
        /// </summary>
        public string DeveloperPayload { get; set; }

        /// <summary>
        /// [送]署名
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; private set; }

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
            // Keys are the server's parameter names. No value is reformatted or checked here.
            data["order_id"] = OrderId;
            data["package_name"] = PackageName;
            data["product_id"] = ProductId;
            // Sent as a long; narrowing it to int would cut off large values.
            data["purchase_time"] = PurchaseTime;
            data["purchase_state"] = PurchaseState;
            data["purchase_token"] = PurchaseToken;
            // Sent up and then replaced by the server's value on success, so read it after the
            // callback to get the current one.
            data["developer_payload"] = DeveloperPayload;
            data["signature"] = Signature;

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

            // The balance is stored before the payload is read.
            if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
            IapPoint = iapPoint;

            // If this key is missing the call fails, but IapPoint has already been updated above.
            if (!GetData(data, "developer_payload", out string developerPayload)) { return false; }
            DeveloperPayload = developerPayload;

            return true;
        }
    }

    /// <summary>
    /// iOSアプリストア課金
    /// </summary>
	public class MessageShopAddIapPointIos : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopAddIapPointIos(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopAddIapPointIos, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]receiptパラメータ(AppStoreReceipt)
        /// </summary>
        public string Receipt { get; set; }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; private set; }

        /// <summary>
        /// パラメーター送信
        /// </summary>
        /// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
        /// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
        protected override bool SendContent(ref string url, ref IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);

            // A string-valued dictionary: only the receipt is sent, with none of the separate
            // purchase fields used on Android.
            data = new Dictionary<string, string>();
            data["receipt"] = Receipt;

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

            // The iOS reply carries only the balance; there is no payload to echo back as there is
            // on Android.
            if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
            IapPoint = iapPoint;

            return true;
        }
    }
}
