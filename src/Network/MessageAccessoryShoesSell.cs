/*
 * Request to sell one shoe. The body carries only the shoe ID, and the reply must contain an
 * integer get_team_point, which is stored in GetTeamPoint.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// シューズ売却
	/// </summary>
	public class MessageAccessoryShoesSell : Message
	{
		public MessageAccessoryShoesSell(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.AccessoryShoesSell, callback, callbackError)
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
		/// 取得したチームポイント
		/// </summary>
		public int GetTeamPoint
		{
			get;
			private set;
		}

		#region メッセージ
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = this.GetUrlWithApi(this.Command);
			// The body dictionary holds only strings, which fits because its single field is
			// converted with ToString.
			data = new Dictionary<string, string>();
			data["user_shoes_id"] = this.UserShoesId.ToString();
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

			int getTeamPoint;
			// A missing get_team_point fails the message even when the server status was Success.
			if (!GetData(data, "get_team_point", out getTeamPoint))
			{
				return false;
			}
			this.GetTeamPoint = getTeamPoint;

			return true;
		}
		#endregion //メッセージ
	}
}
