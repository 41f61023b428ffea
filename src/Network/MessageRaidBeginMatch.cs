/*
 * Starts a raid match against one user raid boss and reads back the user record, the item stacks
 * and a transaction id. The item id is added to the request only when one is chosen. In the reply,
 * user and transaction_id are required, while the item stack read does not decide success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// レイド試合開始協定.
	/// </summary>
	public class MessageRaidBeginMatch : Message
    {
		/// <summary>
		/// A public field rather than a property, assigned on every successful parse from whatever
		/// the item stack read produced.
		/// </summary>
		public List<ItemData> UserItemStacks; //経験アイテムのリスト

		public MessageRaidBeginMatch(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.RaidBeginMatch, callback, callbackError)
		{
		}

		#region 送信項目
		public int UserRaidBossId
		{
			get;
			set;
		}
		public int MatchPoint
		{
			get;
			set;
		}
		public int[] UserPlayerIds
		{
			get;
			set;
		}
		public int TeamPower
		{
			get;
			set;
		}
		public int ItemId{
			get;set;
		}
		#endregion
		#region 受信データ
		public UserData User { get; private set; }
		public string TransactionId { get; private set; }
		#endregion

		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// Values are object-typed because user_player_ids is an int array alongside the ints.
			data = new System.Collections.Generic.Dictionary<string, System.Object>();
			data["user_raid_boss_id"] = this.UserRaidBossId;
			data["match_point"] = this.MatchPoint;
			data["user_player_ids"] = this.UserPlayerIds;
			data["team_power"] = this.TeamPower;
			// item_id is sent only for positive ids. With ItemId 0 the key is left out, and with
			// ItemId 12 it is sent as 12.
			if(ItemId >0){
				data["item_id"] = this.ItemId;
			}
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
			List<ItemData> itemList;
			// The result of this read is not checked. A reply without user_item_stacks still goes
			// on, and UserItemStacks gets whatever GetData assigned to itemList.
			if(!GetData<ItemData>(data, "user_item_stacks",out itemList)){
			}
			this.UserItemStacks = itemList;
			string transactionId;
			// transaction_id is required; without it the reply fails after User and UserItemStacks
			// are already set.
			if(!GetData(data, "transaction_id",out transactionId)){
				return false;
			}
			this.TransactionId = transactionId;
			Debug.Log("MessageRaidBeginMatch TransactionId=" + TransactionId );
			return true;
		}
		#endregion
	}
}
