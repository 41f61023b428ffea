/*
 * Starts a Google Play in-app point purchase on the device. Send copies this message, its
 * callbacks and the product details onto the PurchaseEventListener component and remembers the
 * product name in save data. It then shows a short loading indicator, applies the configured
 * purchase timeout and calls GoogleIAB.purchaseProduct. The message's own server round trip is not
 * used: SendContent only builds a URL, and every reply is treated as invalid.
 */
using System.Collections;

namespace Network
{
    /// <summary>
    /// アプリ内ポイント購入
    /// </summary>
    public class MessageShopPurchaseIapPoint : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopPurchaseIapPoint(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopAddIapPointAndroid, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]商品名
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// [送]商品ID
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// [送]通貨記号付きの値段（IAPでは価格替りに表示に使う)
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// [送]整数の値段
        /// </summary>
        public int IntPrice { get; set; }

        /// <summary>
        /// [送]状態遷移の区別を行う文字列
        /// </summary>
        public string DeveloperPayload { get; set; }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; set; }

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
            // 古いアプリ内ポイント購入はこれを利用しないので返答は無効
            return false;
        }

        /// <summary>
        /// 送信(購入処理を行いながら、内容を送る)
        /// </summary>
        public void Send()
        {
            // アプリ内ポイント付与用のコールバック指定
            PurchaseEventListener instance = GameStateManager.Instance.GetComponent<PurchaseEventListener>();
            // Everything the listener needs is copied onto it here, before the store purchase is
            // requested at the end of Send.
            instance.MessagePurchase = this;
            instance.SuccessCallback = this.callbackSuccess;
            instance.ErrorCallback = this.callbackError;
            instance.ProductName = this.ProductName;
            instance.ProductId = this.ProductId;
            instance.Price = this.Price;
            instance.IntPrice = this.IntPrice;

            // A null or empty ProductName leaves the saved name untouched; otherwise the name is
            // written and saved immediately.
            if (!string.IsNullOrEmpty(this.ProductName))
            {
                SaveDataManager.Data.shopProductName = this.ProductName;
                SaveDataManager.Instance.Save();
            }

            // ローディング表示(高速表示)
            LoadingManager.Instance.ShortLoadingDraw(false);

            // 購入制限時間の登録
            if (DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.ContainsId("PURCHASE_TIME_OUT_SEC"))
            {
                // Without a PURCHASE_TIME_OUT_SEC constant, the listener's PurchaseTimeOut keeps
                // whatever value it already had.
                instance.PurchaseTimeOut = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("PURCHASE_TIME_OUT_SEC").floatValue;
            }
			// NowPurchase and NowDeveloperPayload are set before purchaseProduct, so the listener
			// is already marked as purchasing with this payload when the purchase is requested.
			instance.NowPurchase = true;
            instance.NowDeveloperPayload = this.DeveloperPayload;

            // Google アプリ内課金購入
            GoogleIAB.purchaseProduct(this.ProductId, this.DeveloperPayload);
        }
    }
}
