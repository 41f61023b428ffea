/*
 * Saves the result of a normal match and reads back the changed user state. The caller fills
 * TransactionId, both scores, MatchPlayers and CheatData before sending. SendContent packs these
 * into one request, with each player already turned into JSON, and switches on automatic retry.
 * CallbackNetworkContent then reads user, the player list, normal_match_awards and user_raid_boss
 * in that order and stops at the first one it cannot read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;

namespace Network
{
	/// <summary>
	/// 通常ゲーム保存協定.
	/// </summary>
	public class MessageNormalMatchSaveMatch : Message
	{
		public MessageNormalMatchSaveMatch(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.NormalMatchSaveMatch, callback, callbackError)
		{
		}

		#region 送信項目
		public string TransactionId { get; set; }
		public int UserScore { get; set; }
		public int OpponentScore { get; set; }
		public List<MatchPlayerData> MatchPlayers { get; set; }
		public List<System.Object> CheatData { get; set; }
		#endregion

		#region 受信項目
		public UserData User { get; private set; }
		public List<UserPlayerData> UserPlayers { get; private set; }
		public List<AwardData> NormalMatchAwards { get; private set; }
		public UserRaidBossData UserRaidboss { get; set; }

		#endregion
		
		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// Values are object-typed because this request mixes a string, ints, a list and a
			// bool.
			data = new Dictionary<string, System.Object>();
			data["transaction_id"] = this.TransactionId;
			data["user_score"] = this.UserScore;
			data["opponent_score"] = this.OpponentScore;
			
			List<System.Object> _matchPlayers = new List<System.Object>();
			// MatchPlayers must be set before sending; a null list throws NullReferenceException
			// here before any request is built. Each player goes in as the result of
			// JsonHelper.ToJson, not as a MatchPlayerData object.
			foreach(var player in MatchPlayers)
			{
				_matchPlayers.Add( JsonHelper.ToJson(player, null) );
			}
			data["match_players"] = _matchPlayers;
			data["cheat_log"] = this.CheatData;
			// need_shoes is always sent as true, whatever the caller set.
			data["need_shoes"] = true;
			this.isAutoRetry = true; // リトライをONにします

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
			UserData user;
			if(!JsonHelper.FromJson<UserData>(data,out user, "user")){
				return false;
			}
			this.User = user;

			List<UserPlayerData> userPlayers;
			// No key is passed, so the key for the player list is fixed inside the base helper
			// GetUserPlayerList.
			if(!GetUserPlayerList(data,out userPlayers)){
				return false;
			}
			this.UserPlayers = userPlayers;

			List<AwardData> normalMatchAwards ;
			if(!GetData<AwardData>(data,"normal_match_awards",out normalMatchAwards)){
				return false;
			}
			this.NormalMatchAwards = normalMatchAwards;

			UserRaidBossData userRaidBossData;
			// The raid boss data is required. If it cannot be read, the whole reply fails, but
			// User, UserPlayers and NormalMatchAwards have already been assigned.
			if(!JsonHelper.FromJson<UserRaidBossData>(data,out userRaidBossData, "user_raid_boss")){
				return false;
			}
			this.UserRaidboss = userRaidBossData;
			return true;
		}
		#endregion
	}
}
