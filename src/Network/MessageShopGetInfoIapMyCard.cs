/*
 * Requests the MyCard point catalogue from the server, sending only the base URL, and keeps the
 * product list and the point balance from the reply. Its shape matches the iOS catalogue request,
 * but it uses the MyCard command.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// MyCard課金情報
    /// </summary>
    public class MessageShopGetInfoIapMyCard : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopGetInfoIapMyCard(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopGetInfoIapMyCard, callback, callbackError)
        {
        }

        /// <summary>
        /// [受]アプリ内課金基本情報（アプリ内課金ごとのproduct_name、amount、product_id）
        /// </summary>
        public List<ShopIapPointData> ShopIapPoints { get; private set; }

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
            // data is left as passed in, so nothing beyond the URL's base parameters is posted.
            url = GetUrlWithBaseParam(Command);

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
            // A failed transport skips parsing entirely, so properties from any earlier reply on
            // this instance stay as they were.
            if (!success) {
                return false;
            }

            // Both keys are mandatory. The list is assigned before iap_point is checked, so a
            // reply without iap_point still updates ShopIapPoints.
            if (!GetData(data, "shop_iap_points", out List<ShopIapPointData> shopIapPoints)) { return false; }
            ShopIapPoints = shopIapPoints;

            if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
            IapPoint = iapPoint;

            return true;
        }
    }
}
