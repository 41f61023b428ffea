/*
 * Sells the user players listed in UserPlayerIds and reads back the remaining player list, the
 * team point total and the user record. The reads happen in that order, and the first failure ends
 * parsing.
 */
using UnityEngine;
using System.Collections;

namespace Network
{
	/// <summary>
	/// プレイヤー売却協定.
	/// </summary>
	public class MessagePlayerSell : Message
	{
		public MessagePlayerSell(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.PlayerSell, callback, callbackError)
		{
		}

		#region 送信項目
		/// <summary>
		/// The list is put into the request as the object itself; it is neither copied nor checked,
		/// so a null or empty list is sent as it is.
		/// </summary>
		public System.Collections.Generic.List<int> UserPlayerIds {get; set;}
		#endregion
		#region 受信項目
		public System.Collections.Generic.List<UserPlayerData> UserPlayers { get; private set; }

		public int TeamPoint { get; private set; }

		public UserData User { get; private set; }

		#endregion

		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			// Values are object-typed because the request holds a list and a bool.
			data = new System.Collections.Generic.Dictionary<string, System.Object>();
			
			data["user_player_ids"] = this.UserPlayerIds;

			data["need_shoes"] = true;

			// The URL is built after the body here. The two assignments do not depend on each
			// other.
			url = GetUrlWithBaseParam(Command);
			return true;
		}
		
		/// <summary>
		/// Netwok callback.
		/// </summary>
		/// <returns>The network content.</returns>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="data">Data.</param>
		protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
		{
			if(!success)
				return false;

			System.Collections.Generic.List<UserPlayerData> userPlayerList;
			if(!GetUserPlayerList(data, out userPlayerList)){
				return false;
			}
			this.UserPlayers = userPlayerList;

			int teampoint;
			// team_point is required; a reply without it fails after UserPlayers has already been
			// replaced.
			if(!GetData(data, "team_point", out teampoint)){
				return false;
			}
			this.TeamPoint = teampoint;

			UserData user;
			if(!JsonHelper.FromJson<UserData>(data,out user, "user")){
				return false;
			}
			this.User = user;
			
			return true;
			
		}
		#endregion
	}

}
