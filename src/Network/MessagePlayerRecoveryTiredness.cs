/*
 * Sends one user player id, a championship schedule id and an item id, and reads back the changed
 * player and one item stack. The player comes back as a nested dictionary: it is first pulled out
 * with GetData and then converted by GetUserPlayer. The item stack is handed to
 * DataBase.Items.Instance.SetItemData before it is exposed through UserItemStack.
 */
using UnityEngine;
using System.Collections;
using Network;

namespace Network
{
	/// <summary>
	/// player疲れ回復協定.
	/// </summary>
	public class MessagePlayerRecoveryTiredness : Message
	{
		public MessagePlayerRecoveryTiredness(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.PlayerRecoveryTiredness, callback, callbackError)
		{
		}

		#region 送信項目
		public int ChampionshipScheduleId { get; set;}

		public int UserPlayerId { get; set; }

		public int ItemId { get; set; }
		#endregion
		#region 受信項目
		public UserPlayerData UserPlayer { get; private set; }

		public ItemData UserItemStack { get; private set; }

		#endregion
		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// All three ids are always sent, and an unset one goes out as 0.
			data = new System.Collections.Generic.Dictionary<string, int>();
			
			data["championship_schedule_id"] = this.ChampionshipScheduleId;
			data["user_player_id"] = this.UserPlayerId;
			data["item_id"] = this.ItemId;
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

			// プレイヤーのデータ取得
			UserPlayerData userPlayerData;
			System.Collections.IDictionary user_player;
			// The player is read in two steps: the raw nested dictionary first, then the typed
			// conversion.
			if( !GetData(data, "user_player", out user_player) ) {
				return false;
			}
			// IDictionaryでは上手く取れないので自前の構造体に詰め替え          
			if( !GetUserPlayer(user_player, out userPlayerData) ) {
				return false;
			}
			this.UserPlayer = userPlayerData;

			// 獲得アイテム情報取得
			ItemData userItemStack;
			// A missing user_item_stack fails the reply after UserPlayer has already been set.
			if(!JsonHelper.FromJson<ItemData>(data, out userItemStack, "user_item_stack")){
				return false;
			}

			//経験アイテム情報登録
			DataBase.Items.Instance.SetItemData(ref userItemStack);
			// SetItemData takes the stack by ref, so UserItemStack holds whatever the local refers
			// to after that call.
			this.UserItemStack = userItemStack;

			return true;
			
		}
		#endregion
	}
}
