/*
 * Sends the delivery box player ids to receive and parses the reply into the chosen box entries
 * and the players obtained. SendContent sends only the id list. CallbackNetworkContent fills
 * UserDeliveryBoxPlayers first and UserPlayers second. When the first step fails, the second one
 * never runs.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: デリバリーボックスプレイヤー受け取りリクエスト
	/// </summary>
	public class MessageDeliveryBoxReceivePlayer : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxReceivePlayer( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxReceivePlayer, callback, callbackError )
		{
		}


		/// <summary>
		/// クエリ: 選択プレイヤー
		/// </summary>
		public List<int> UserDeliveryBoxPlayerIds{ get; set;}


		/// <summary>
		/// レスポンス: 選択プレイヤー
		/// </summary>
		public List<DeliveryBoxPlayerData> UserDeliveryBoxPlayers{ get; private set; }
		/// <summary>
		/// レスポンス: 獲得プレイヤー
		/// </summary>
		public List<UserPlayerData> UserPlayers{ get; private set; }
		
		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			url = this.GetUrlWithBaseParam( this.Command );
			// A new dictionary replaces the incoming data, so the body holds the single key below.
			data = new Dictionary<string,object>();
			// The caller's list object is placed in the body as is, so the ids must be set before
			// sending.
			data[ "user_delivery_box_player_ids" ] = this.UserDeliveryBoxPlayerIds;
			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="success">通信に成功したかどうか</param>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// A failed transport returns false with both lists left unchanged.
			if( !success ) {
				return false;
			}
			
			// 選択プレイヤー
			List<DeliveryBoxPlayerData> userDeliveryBoxPlayers;
			// The box entries come from user_delivery_box_players. A failure here leaves both
			// properties at their previous values.
			if( !GetUserDeliveryBoxPlayersFromJson( data, out userDeliveryBoxPlayers ) ) {
				return false;
			}
			this.UserDeliveryBoxPlayers = userDeliveryBoxPlayers;
			
			// 獲得プレイヤー
			List<UserPlayerData> userPlayers;
			// If this step fails, UserDeliveryBoxPlayers already holds this reply's entries while
			// UserPlayers keeps its old value.
			if( !GetUserPlayerList( data, out userPlayers ) ) {
				return false;
			}
			this.UserPlayers = userPlayers;

			return true;
		}
			
		/// <summary>
		/// Parses user_delivery_box_players into box entries. A missing key sets players to null. A
		/// non-object or unparsable element returns false with only the elements before it added.
		/// </summary>
		private bool GetUserDeliveryBoxPlayersFromJson( System.Collections.IDictionary data, out List<DeliveryBoxPlayerData> players ) {
			List<object> deliveryBoxPlayerList;
			if( !GetData( data, "user_delivery_box_players", out deliveryBoxPlayerList ) ) {
				players = null;
				return false;
			}
			players = new List<DeliveryBoxPlayerData>();
			foreach( object o in deliveryBoxPlayerList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DeliveryBoxPlayerData");
					return false;
				}
				DeliveryBoxPlayerData player;
				if( !Network.JsonHelper.FromJson<DeliveryBoxPlayerData>( jsonElement, out player ) ) {
					return false;
				}
				// Entries are stored as deserialized. This helper does not derive any *_time
				// fields.
				players.Add( player );
				UnityEngine.Debug.Log("MessageDeliveryBoxReceivePlayer DeliveryBoxPlayers="+player);
			}
			return true;
		}
		
		private bool GetUserPlayersFromJson( System.Collections.IDictionary data, out List<UserPlayerData> players ) {
			List<object> playerList;
			if( !GetData( data, "user_players", out playerList ) ) {
				players = null;
				return false;
			}
			players = new List<UserPlayerData>();
			foreach( object o in playerList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong UserPlayerData");
					return false;
				}
				UserPlayerData player;
				if( !Network.JsonHelper.FromJson<UserPlayerData>( jsonElement, out player ) ) {
					return false;
				}
				players.Add( player );
				UnityEngine.Debug.Log("MessageDeliveryBoxReceivePlayer Players="+player);
			}
			return true;
		}

	}

}
