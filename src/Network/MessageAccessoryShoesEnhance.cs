/*
 * Request to enhance one of the user's shoes with a spray. SendContent posts the shoe ID and the
 * spray ID, and CallbackNetworkContent requires a boolean is_successful in the reply. IsSuccessful
 * holds that server-reported outcome. It is separate from the base IsSuccess, which only says the
 * request was handled without error.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// シューズ強化
	/// </summary>
	public class MessageAccessoryShoesEnhance : Message
	{
		public MessageAccessoryShoesEnhance(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.AccessoryShoesEnhance, callback, callbackError)
		{
		}

		/// <summary>
		/// ユーザーシューズid
		/// </summary>
		public long UserShoesId
		{
			get;
			set;
		}

		/// <summary>
		/// スプレーのid
		/// </summary>
		public int SprayId
		{
			get;
			set;
		}

		/// <summary>
		/// 成功フラグ
		/// </summary>
		public bool IsSuccessful
		{
			get;
			private set;
		}

		#region メッセージ
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = this.GetUrlWithApi(this.Command);
			data = new Dictionary<string, object>();
			// The long ID is sent as a string rather than as a JSON number.
			data["user_shoes_id"] = this.UserShoesId.ToString();
			data["spray_id"] = this.SprayId;
			return true;
		}
		/// <summary>
		/// レスポンスのデータを変換して保持する
		/// </summary>
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success)
			{
				return false;
			}

			bool isSuccessful;
			// A missing is_successful fails the message and sends it into the base error handling,
			// even when the server status was Success.
			if (!GetData(data, "is_successful", out isSuccessful))
			{
				return false;
			}
			this.IsSuccessful = isSuccessful;

			return true;
		}
		#endregion //メッセージ

	}
}
