/*
 * Maintenance check with no request body; the URL carries the user_id query.
 * CallbackNetworkContent adds nothing, so the outcome comes from the base status handling, where
 * the maintenance statuses become a Maintainance error.
 */
using System.Collections;

namespace Network
{
	/// <summary>
	/// メンテナンス中かどうかの確認
	/// </summary>
	public class MessageAppCheckMaintenance : Message
	{
        /// <summary>
        /// メンテナンス中かどうかの確認
        /// </summary>
		public MessageAppCheckMaintenance(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.AppCheckMaintenance, callback, callbackError) {

		}
		#region メッセージ
		/// <summary>
		/// パスを取得
		/// </summary>
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			return true;
		}
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success)
			{
				return false;
			}
			return true;
		}


		#endregion //メッセージ

	}

}
