/*
 * Loads the Google Play in-app point catalogue in two stages. Send issues a
 * MessageShopGetInfoIapAndroid request instead of this message's own command, and SuccessGetInfo
 * copies that reply's catalogue, balance and developer payload into this object. SuccessGetInfo
 * also registers this message and its callbacks on the PurchaseEventListener component. It then
 * either queries the Google IAB inventory for the catalogue's product IDs or, when billing was not
 * initialised, reports success at once with an empty catalogue.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// IAB(Google Play)情報
    /// </summary>
    public class MessageShopGetInfoIap : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopGetInfoIap(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopGetInfoIapAndroid, callback, callbackError)
        {
        }

        /// <summary>
        /// [受]アプリ内課金基本情報（アプリ内課金ごとのProductName、amount、product_id）
        /// </summary>
        public List<ShopIapPointData> ShopIapPoints { get; set; }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; private set; }

        /// <summary>
        /// [受]状態遷移の区別を行う文字列
        /// </summary>
        public string DeveloperPayload { get; set; }

        /// <summary>
        /// パラメーター送信
        /// </summary>
        /// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
        /// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
        protected override bool SendContent(ref string url, ref IDictionary data)
        {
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
            // 古い課金情報はこれを利用しないので返答は無効
            return false;
        }

        /// <summary>
        /// IAB(Google Play)情報要求
        /// </summary>
        public void Send()
        {
            // Google play IAB情報を要求
            MessageShopGetInfoIapAndroid message = new MessageShopGetInfoIapAndroid(this.SuccessGetInfo, callbackError);
            // The reply goes to SuccessGetInfo, and errors go straight to this message's own error
            // callback.
            message.Send();
        }

        /// <summary>
        /// Google play IAB情報要求成功返答
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool SuccessGetInfo(Message message)
        {
            // リクエストに使う状態を保存
            PurchaseEventListener instance = GameStateManager.Instance.GetComponent<PurchaseEventListener>();
            // The listener is given this message and both callbacks before the inventory query
            // below is started, so they are already in place when the query begins.
            instance.MessageIap     = this;
            instance.SuccessCallback= this.callbackSuccess;
            instance.ErrorCallback  = this.callbackError;

            // 取得して結果を返答
            MessageShopGetInfoIapAndroid receiveMessage = message as MessageShopGetInfoIapAndroid;
            ShopIapPoints   = receiveMessage.ShopIapPoints;
            IapPoint        = receiveMessage.IapPoint;
            DeveloperPayload= receiveMessage.DeveloperPayload;

            // IsSuccessInit on the listener picks the branch; the product IDs are collected in
            // catalogue order, one per row, duplicates included.
            if (instance.IsSuccessInit) {
                // Google play InAppBilling状態要求
                List<string> productIds = new List<string>();
                foreach (ShopIapPointData row in receiveMessage.ShopIapPoints) {
                    productIds.Add(row.product_id);
                }
                GoogleIAB.queryInventory(productIds.ToArray());
            } else {
                // 空のリストで成功コールバック
                ShopIapPoints = new List<ShopIapPointData>();
                this.callbackSuccess(this);
            }

            // Returns true in both branches; in the inventory branch this method does not call the
            // success callback itself.
            return true;
        }
    }
}
