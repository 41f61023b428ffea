/*
 * Requests the player's normal-match progress for one match group and unpacks the reply. The
 * caller sets NormalMatchGroupId, SendContent turns it into the request, and
 * CallbackNetworkContent fills Groups, Matches and the two player award counters from the response
 * dictionary. The three JsonSerializable classes are row shapes for the lists read here and in
 * related match messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;

namespace Network
{
	/// <summary>
	/// One row of user_normal_match_groups; complete_flg is kept as the raw int the server sends.
	/// </summary>
	[JsonSerializable()]
	public class UserNormalMatchGroupData{
		public int normal_match_group_id;
		public int complete_flg; 
	}

	/// <summary>
	/// One row of user_normal_matches, tied to its group through normal_match_group_id.
	/// </summary>
	[JsonSerializable()]
	public class UserNormalMatchData{
		public int normal_match_group_id;
		public int normal_match_id;
		public int complete_flg;
	}

	[JsonSerializable()]
	public class UserTotalMatchWinCount{
		public int total_win_count;
	}


	public class MessageNormalMatchGet : Message
	{
		public MessageNormalMatchGet(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.NormalMatchGet, callback, callbackError)
		{
		}

		#region 送信項目
		public int NormalMatchGroupId
		{
			get;
			set;
		}

		/// <summary>
		/// 通常ゲームのグループ情報.
		/// </summary>
		/// <value>The groups.</value>
		public List<UserNormalMatchGroupData> Groups
		{
			get;
			private set;
		}

		/// <summary>
		/// 通常ゲームの試合情報.
		/// </summary>
		/// <value>The matches.</value>
		public List<UserNormalMatchData> Matches
		{
			get;
			private set;
		}

		/// <summary>
		/// プレイヤーアワードをもらえる回数.
		/// </summary>
		/// <value>The user player award count.</value>
		public int UserPlayerAwardCount
		{
			get;
			set;
		}

		/// <summary>
		/// プレイヤーアワードを次にもらうためのカウント.
		/// </summary>
		/// <value>The total player award count.</value>
		public int TotalPlayerAwardCount
		{
			get;
			set;
		}
		#endregion

		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);

			// The concrete type is Dictionary<string, int>, so only int values can go in through
			// the IDictionary indexer; storing any other type would throw ArgumentException.
			data = new Dictionary<string, int>();
			data["normal_match_group_id"] = this.NormalMatchGroupId;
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
			// On a failed transport nothing is parsed, and Groups, Matches and both counts keep
			// whatever values they had before.
			if(!success)
				return false;
			List<UserNormalMatchGroupData> _groups;
			// Each read that fails returns false at once, but values assigned by earlier steps
			// stay set, so a reply that breaks at user_normal_matches still leaves Groups updated.
			if(!GetData<UserNormalMatchGroupData>(data, "user_normal_match_groups", out _groups)){
				return false;
			}
			// An empty list is turned into null, so callers must test Groups for null rather than
			// Count: a reply with [] leaves Groups null.
			if(_groups != null && _groups.Count>0){
				this.Groups = _groups;
			}else{
				this.Groups = null;
			}


			List<UserNormalMatchData> _matches;
			if(!GetData<UserNormalMatchData>(data, "user_normal_matches", out _matches)){
				return false;
			}
			// Same rule as Groups: a list with no rows is stored as null.
			if(_matches != null && _matches.Count>0){
				this.Matches = _matches;
			}else{
				this.Matches = null;
			}

			var _playerAwardCount = 0;
			// Both award counts are required; a reply missing either one fails even though Groups
			// and Matches are already set.
			if(!GetData(data,"user_player_award_count",out _playerAwardCount)){
				return false;
			}
			this.UserPlayerAwardCount = _playerAwardCount;

			var _totalPlayerAwardCount = 0;
			if(!GetData(data,"total_player_award_count",out _totalPlayerAwardCount)){
				return false;

			}
			this.TotalPlayerAwardCount = _totalPlayerAwardCount;
			return true;
		} 
		#endregion
	}
}
