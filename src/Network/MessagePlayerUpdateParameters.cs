/*
 * Sends ten integer parameter values for one user player and reads back that player's updated
 * record. The reply goes through the same two-step conversion as other player messages, first a
 * raw nested dictionary and then GetUserPlayer, and the result is logged.
 */
using UnityEngine;
using System.Collections;

namespace Network
{
	/// <summary>
	/// playerパラメータ更新協定.
	/// </summary>
	public class MessagePlayerUpdateParameters : Message
	{
		public MessagePlayerUpdateParameters(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.PlayerUpdateParameters, callback, callbackError)
		{
		}

		#region 送信項目
		public int UserPlayerId { get; set;}
		public int InsideShoot { get; set;}
        public int OutsideShoot { get; set; }
        public int Pass { get; set; }
        public int Dribble { get; set; }
        public int Rebound { get; set; }
        public int Block { get; set; }
        public int Steal { get; set; }
        public int Passcut { get; set; }
        public int Stamina { get; set; }
        #endregion
        #region 受信項目
        public UserPlayerData UserPlayer { get; private set; }

		#endregion
		#region 個別処理
		/// <summary>
		/// Sends the content.
		/// </summary>
		/// <returns>string</returns>
		protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
		{
			url = GetUrlWithBaseParam(Command);
			// All ten values are always sent. Any property the caller did not set goes out as 0,
			// not left out.
			data = new System.Collections.Generic.Dictionary<string, int>();
			
			data["user_player_id"] = this.UserPlayerId;
            data["inside_shoot"] = this.InsideShoot;
            data["outside_shoot"] = this.OutsideShoot;
            data["pass"] = this.Pass;
            data["dribble"] = this.Dribble;
            data["rebound"] = this.Rebound;
            data["block"] = this.Block;
            data["steal"] = this.Steal;
            data["passcut"] = this.Passcut;
            data["stamina"] = this.Stamina;
            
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
			// user_player is required and must be a nested dictionary before GetUserPlayer can
			// convert it.
			if( !GetData(data, "user_player", out user_player) ) {
				return false;
			}
			// IDictionaryでは上手く取れないので自前の構造体に詰め替え          
			if( !GetUserPlayer(user_player, out userPlayerData) ) {
				return false;
			}
			this.UserPlayer = userPlayerData;
			// The log line uses UserPlayerData's string form through concatenation.
			Debug.Log("MessagePlayerParameterUpdate UserPlayer=" + UserPlayer );

			return true;
			
		}
		#endregion
	}
}
