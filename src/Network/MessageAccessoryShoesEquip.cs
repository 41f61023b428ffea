/*
 * Request to equip or unequip a shoe on a player. The reply needs nothing beyond the base checks,
 * so the outcome depends only on the common status handling.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// シューズ装着
	/// </summary>
	public class MessageAccessoryShoesEquip : Message
	{
		public MessageAccessoryShoesEquip(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.AccessoryShoesEquip, callback, callbackError)
		{
		}
		public int UserPlayerId
		{
			get;
			set;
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
		/// 装着フラグ
		/// </summary>
		public bool EquipFlg
		{
			get;
			set;
		}

		#region メッセージ
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = this.GetUrlWithApi(this.Command);
			data = new Dictionary<string, object>();
			data["user_player_id"] = this.UserPlayerId;
			// As in the other shoe requests, the long ID goes out as a string. user_player_id and
			// equip_flg are sent as JSON number and boolean.
			data["user_shoes_id"] = this.UserShoesId.ToString();
			data["equip_flg"] = this.EquipFlg;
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

			return true;
		}
		#endregion //メッセージ

	}
}
