/*
 * Buys additional inventory slots with in-app points. SendContent posts the requested slot count,
 * the shop item ID and the price. CallbackNetworkContent reads back the remaining point balance
 * and the resulting inventory limit.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// 大倉庫の購入
    /// </summary>
	public class MessageShopPurchaseInventoryCount : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopPurchaseInventoryCount(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopPurchaseInventoryCount, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]大倉庫の枠数
        /// </summary>
        public int InventoryLimit { get; set; }

        /// <summary>
        /// [送]商品ID
        /// </summary>
        public int ShopItemId { get; set; }

        /// <summary>
        /// [送]価格(IapPoint)
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; private set; }

        /// <summary>
        /// [受]大倉庫の枠数
        /// </summary>
        public int InventoryLimitResult { get; private set; }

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
            // All three values go into an int-valued dictionary; Price is the point price the
            // client sends for the item.
            data["inventory_limit"] = InventoryLimit;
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

            // Both keys are parsed before either property is written, so a reply missing either
            // one leaves IapPoint and InventoryLimitResult unchanged.
            if (!GetData(data, "iap_point", out int iapPoint)) {
                return false;
            }

            if (!GetData(data, "inventory_limit", out int inventoryLimit)) {
                return false;
            }

            IapPoint = iapPoint;
            // The result goes to InventoryLimitResult rather than InventoryLimit, so the requested
            // value stays readable next to the server's answer.
            InventoryLimitResult = inventoryLimit;

            return true;
        }
    }
}
