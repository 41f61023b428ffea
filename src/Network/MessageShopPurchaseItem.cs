using System.Collections;
using System.Collections.Generic;

using DataBase;

namespace Network
{
	/// <summary>
	/// ショップ選手の購入
	/// </summary>
	public class MessageShopPurchaseItem : Message
    {
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
		/// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
		public MessageShopPurchaseItem(CallbackSuccess callback, CallbackError callbackError = null) : base( Command.ShopPurchaseItem, callback, callbackError)
		{
		}

		/// <summary>
		/// [送]購入品のShopItemMstのid値
		/// </summary>
		public int ShopItemId { get; set; }

		/// <summary>
		/// [送]購入品の単価
		/// </summary>
		public int Price { get; set; }

		/// <summary>
		/// [送]get_typeは、ショップ種類
		/// </summary>
		public ShopLimitType LimitType { get; set; }

		/// <summary>
		/// [受]ユーザー所持アイテムリスト
		/// </summary>
		public List<ItemData> UserItemStacks { get; private set; }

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
			// Price is the unit price; the reply reports the total in sum_price.
			data["shop_item_id"] = ShopItemId;
			data["price"] = Price;
			// LimitType is sent as its integer value.
			data["limit_type"] = (int)LimitType;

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

			// If a later key is missing, the call fails after UserItemStacks has already been set.
			if (!GetData(data, "user_item_stacks", out List<ItemData> userItemStacks)) { return false; }
			// Each row passes through Items.Instance.SetItemData before the list is stored.
			foreach (ItemData row in userItemStacks) {
				ItemData bChangedRow = row;
				Items.Instance.SetItemData(ref bChangedRow);
			}
			UserItemStacks = userItemStacks;

			if (!GetData(data, "sum_price", out int sumPrice)) { return false; }
			SumPrice = sumPrice;

			if (!JsonHelper.FromJson(data, out UserData user, "user")) {
				return false;
			}
			User = user;

			// The balance is read last, so a reply without it fails after the items, total and
			// User are updated.
			if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
			IapPoint = iapPoint;

			return true;
		}
	}
}
