using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;

namespace Network
{
	/// <summary>
	/// 通常ゲーム終了処理.
	/// </summary>
	public class MessageNormalMatchGetComplete : Message
	{
		public MessageNormalMatchGetComplete(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.NormalMatchGetComplete, callback, callbackError)
		{
		}

		#region 送信項目

		/// <summary>
		/// 通常ゲームのグループ情報.
		/// </summary>
		/// <value>The user normal match groups.</value>
		public List<UserNormalMatchGroupData> UserNormalMatchGroups
		{
			get;
			private set;
		}


		/// <summary>
		/// 通常ゲームの試合情報.
		/// </summary>
		/// <value>The user normal matches.</value>
		public List<UserNormalMatchData> UserNormalMatches
		{
			get;
			private set;
		}


		/// <summary>
		/// 通常ゲームの通算勝利数.
		/// </summary>
		public int Total_win_count
		{
			get;
			private set;
		}

		#endregion

		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			// Sends no body. The request only names the command with the base parameters.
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
			List<UserNormalMatchGroupData> _userNormalMatchGroups;
			if(!GetData<UserNormalMatchGroupData>(data,"user_normal_match_groups",out _userNormalMatchGroups)){
				return false;
			}
			// Unlike MessageNormalMatchGet, these lists are stored as returned, so an empty list
			// stays empty here instead of becoming null.
			this.UserNormalMatchGroups = _userNormalMatchGroups;

			List<UserNormalMatchData> _userNormalMatch ;
			if(!GetData<UserNormalMatchData>(data,"user_normal_matches",out _userNormalMatch)){
				return false;
			}
			this.UserNormalMatches = _userNormalMatch;

			// All three keys are required. The first missing one fails the reply, and values read
			// before it stay assigned.
			var _totalWinCount = 0;
			if(!GetData(data,"total_win_count",out _totalWinCount)){
				return false;

			}
			this.Total_win_count = _totalWinCount;
			return true;
		} 
		#endregion
	}
}
