using System.Linq;
using System.Collections;
using System.Collections.Generic;

using DataBase;


namespace Network
{
	/// <summary>
	/// ショップ倉庫統合表示カテゴリ毎情報取得
	/// </summary>
	public class MessageShopGetInfoList : Message
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
		/// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
		public MessageShopGetInfoList(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.ShopGetInfoList, callback, callbackError)
		{
		}

		/// <summary>
		/// [送]Req_Param (配列もしくはカンマ結合文字列)
		/// </summary>
		public ArrayList CategoryIds { get; set; }

		/// <summary>
		/// [受]情報リスト
		/// </summary>
		public List<ShopInfoItemData> ShopItems { get; private set; }

		/// <summary>
		/// [受]ユーザーデータ
		/// </summary>
		public UserData User { get; private set; }

		/// <summary>
		/// [受]アプリ内ポイント残高
		/// </summary>
		public int IapPoint { get; private set; }

		/// <summary>
		///  [受]上限数 (大倉庫の上限数)
		/// </summary>
		public int InventoryLimit { get; private set; }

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
			// The ArrayList goes into the POST data as is; nothing here checks it for null or
			// empty.
			data["category_ids"] = CategoryIds;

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

			if (!GetData(data, "shop_items", out List<ShopInfoItemData> shopItems)) { return false; }
			// Sorted by ascending sequence. Ties keep the server order because OrderBy is stable.
			ShopItems = shopItems.OrderBy(n => n.sequence).ToList();

			if (!JsonHelper.FromJson(data, out UserData user, "user")) {
				return false;
			}
			User = user;

			if (!GetData(data, "iap_point", out int iapPoint)) { return false; }

			if (!GetData(data, "inventory_limit", out int inventoryLimit)) { return false; }

			// Balance and limit are assigned together, only after both keys are read, so a partial
			// reply changes neither. ShopItems and User above are set earlier and can still
			// change.
			IapPoint = iapPoint;
			InventoryLimit = inventoryLimit;

			return true;
		}
	}
}
