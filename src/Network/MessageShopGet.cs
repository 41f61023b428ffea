using System.Linq;
using System.Collections;
using System.Collections.Generic;

using DataBase;

namespace Network
{
	/// <summary>
	/// ショップ情報取得
	/// </summary>
	public class MessageShopGet : Message
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
		/// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
		public MessageShopGet(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.ShopGet, callback, callbackError)
		{
		}

		/// <summary>
		/// [送]カテゴリID
		/// </summary>
		public ShopItemCategory CategoryId { get; set; }

		/// <summary>
		/// [受]帰りデータ
		/// </summary>
		public List<ShopLimitedItemData> ShopItems { get; private set; }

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
			// The enum is sent as its integer value, so category numbers are shared with the
			// server.
			data["category_id"] = (int)CategoryId;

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

			if (!GetData(data, "shop_items", out List<ShopLimitedItemData> shopItems)) { return false; }
			// Items are ordered by ascending sequence whatever order the server used. OrderBy is
			// stable, so equal sequence values keep their arrival order.
			ShopItems = shopItems.OrderBy(n => n.sequence).ToList();

			if (!JsonHelper.FromJson(data, out UserData user, "user")) {
				return false;
			}
			User = user;

			// A missing balance fails the call after ShopItems and User have already been
			// replaced.
			if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
			IapPoint = iapPoint;

			return true;
		}
	}
}
