/*
 * Saves the result of a quest match and reads back the changed user state. The caller fills
 * TransactionId, both scores, MatchPlayers and CheatData. SendContent builds an object-valued
 * request with each player turned into JSON and switches on automatic retry. The reply must
 * contain user, the player list and both award lists, which are read in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// quest保存協定.
	/// </summary>
	public class MessageQuestSaveMatch : Message
    {
		public MessageQuestSaveMatch(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.QuestSaveMatch, callback, callbackError)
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
		public List<AwardData> QuestGroupAwards { get; private set; }
		public List<AwardData> QuestAwards { get; private set; }

		#endregion
		
		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// Values are object-typed because the request mixes a string, ints and lists.
			data = new Dictionary<string, System.Object>();
			data["transaction_id"] = this.TransactionId;
			data["user_score"] = this.UserScore;
			data["opponent_score"] = this.OpponentScore;
			data["cheat_log"] = this.CheatData;
			List<System.Object> _matchPlayers = new List<System.Object>();
			// MatchPlayers must be set before sending; a null list throws NullReferenceException
			// here. Each entry becomes the result of JsonHelper.ToJson.
			foreach(var player in MatchPlayers)
			{
				_matchPlayers.Add( JsonHelper.ToJson(player, null) );
			}
			data["match_players"] = _matchPlayers;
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
			// The player list key is fixed inside the base helper GetUserPlayerList.
			if(!GetUserPlayerList(data,out userPlayers)){
				return false;
			}
			this.UserPlayers = userPlayers;

			List<AwardData> questGroupAwardsData;
			// Both award lists are required. A failure on quest_awards leaves User, UserPlayers
			// and QuestGroupAwards already replaced.
			if(!GetData<AwardData>(data,"quest_group_awards",out questGroupAwardsData)){
				return false;
			}
			this.QuestGroupAwards = questGroupAwardsData;

			List<AwardData> questAwardsData ;
			if(!GetData<AwardData>(data,"quest_awards",out questAwardsData)){
				return false;
			}
			this.QuestAwards = questAwardsData;
			return true;
		}
		#endregion
	}
}
