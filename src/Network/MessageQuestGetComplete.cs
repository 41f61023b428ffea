/*
 * Reads the user's quest group states and quest states after quests are done. Nothing is sent
 * besides the base URL parameters, and both lists in the reply are required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// クエスト終了処理.
	/// </summary>
	public class MessageQuestGetComplete : Message
    {
		public MessageQuestGetComplete(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.QuestGetComplete, callback, callbackError)
		{
		}

		#region 送信項目

		/// <summary>
		/// クエストグループの状態
		/// </summary>
		public List<QuestUserGroupData> UserQuestGroups
		{
			get;
			private set;
		}

		/// <summary>
		/// クエストの状態
		/// </summary>
		public List<QuestUserData> UserQuests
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
			// No body is built; only the base URL parameters go out.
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
			List<QuestUserGroupData> userQuestGroups;
			// user_quest_groups is read first. A failure on user_quests later still leaves
			// UserQuestGroups replaced.
			if(!GetData<QuestUserGroupData>(data,"user_quest_groups",out userQuestGroups)){
				return false;
			}
			this.UserQuestGroups = userQuestGroups;

			List<QuestUserData> userQuests ;
			if(!GetData<QuestUserData>(data,"user_quests",out userQuests)){
				return false;
			}
			this.UserQuests = userQuests;
			return true;
		} 
		#endregion
	}
}
