/*
 * Requests the Google Play point catalogue from the server and stores three reply fields: the
 * product list, the current in-app point balance and the developer payload string.
 * MessageShopGetInfoIap sends this request and reads these properties in its success handler.
 */
using System.Collections;
using System.Collections.Generic;
using DataBase;

namespace Network
{
    /// <summary>
    /// IAB(Google Play)情報
    /// </summary>
    public class MessageShopGetInfoIapAndroid : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopGetInfoIapAndroid(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopGetInfoIapAndroid, callback, callbackError)
        {
        }

        /// <summary>
        /// [受]アプリ内課金基本情報（アプリ内課金ごとのProductName、amount、product_id）
        /// </summary>
        public List<ShopIapPointData> ShopIapPoints { get; private set; }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; private set; }

        /// <summary>
        /// [受]状態遷移の区別を行う文字列
        /// </summary>
        public string DeveloperPayload { get; private set; }

        /// <summary>
        /// パラメーター送信
        /// </summary>
        /// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
        /// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
        protected override bool SendContent(ref string url, ref IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);

            // No POST body is built; the command URL with its base parameters is the whole
            // request.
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

            // Each key is required and read in order; the first missing one fails the reply and
            // leaves the earlier properties already assigned.
            if (!GetData(data, "shop_iap_points", out List<ShopIapPointData> shopIapPoints)) { return false; }
            ShopIapPoints = shopIapPoints;

            if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
            IapPoint = iapPoint;

            // Unlike the iOS and MyCard catalogue replies, this reply must also carry
            // developer_payload, which MessageShopGetInfoIap copies and keeps with the catalogue.
            if (!GetData(data, "developer_payload", out string developerPayload)) { return false; }
            DeveloperPayload = developerPayload;

            return true;
        }
    }
}
