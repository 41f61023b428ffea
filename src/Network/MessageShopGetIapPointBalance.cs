using System.Collections;

namespace Network
{
    /// <summary>
    /// アプリ内ポイント残高確認
    /// </summary>
	public class MessageShopGetIapPointBalance : Message
	{
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopGetIapPointBalance(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopGetIapPointBalance, callback, callbackError)
        {
        }

        /// <summary>
        /// [受]アプリ内ポイント残高
        /// </summary>
        public int IapPoint { get; private set; }

        /// <summary>
        /// [受]追加アプリ内ポイント
        /// </summary>
        public int AdditionalIapPoint { get; private set; }

		/// <summary>
		/// パラメーター送信
		/// </summary>
		/// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
		/// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			// No POST data: the request needs only the base URL parameters.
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
			if (!success) {
				return false;
			}

            // Both values are required. If additional_iap_point is absent, the call fails after
            // IapPoint has already been updated.
            if (!GetData(data, "iap_point", out int iapPoint)) { return false; }
            IapPoint = iapPoint;

            if (!GetData(data, "additional_iap_point", out int additionalIapPoint)) { return false; }
            AdditionalIapPoint = additionalIapPoint;
            
			return true;
		}
	}
}
