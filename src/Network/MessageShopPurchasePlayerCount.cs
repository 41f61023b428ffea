/*
 * Buys player slots with in-app points. SendContent posts the shop item ID and price.
 * CallbackNetworkContent reads the purchase total, the updated user record and the remaining point
 * balance.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 選手枠の購入
    /// </summary>
	public class MessageShopPurchasePlayerCount : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopPurchasePlayerCount(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopPurchasePlayerCount, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]商品ID
        /// </summary>
        public int ShopItemId { get; set; }

        /// <summary>
        /// [送]価格(IapPoint)
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// [受]購入合計
        /// </summary>
        public int SumPrice { get; private set; }

        /// <summary>
        /// [受]ユーザーデータ
        /// </summary>
        public UserData User { get; private set; }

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
            data = new Dictionary<string, int>();
            // Unlike the inventory purchase, no slot count is sent; the shop item ID alone
            // identifies what is bought.
            data["shop_item_id"] = ShopItemId;
            data["price"] = Price;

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

            // Each field is assigned as soon as it parses, so a failure further down leaves
            // SumPrice, and possibly User, already updated.
            if (!GetData(data, "sum_price", out int sumPrice)) {
                return false;
            }
            SumPrice = sumPrice;

            // user is parsed with JsonHelper.FromJson into a UserData object instead of being read
            // with GetData like the other keys.
            if (!JsonHelper.FromJson(data, out UserData user, "user")) {
                return false;
            }
            User = user;

            // iap_point is the last required key; only when it is present does the reply count as
            // successful.
            if (!GetData(data, "iap_point", out int iapPoint)) {
                return false;
            }
            IapPoint = iapPoint;

            return true;
        }
    }
}
