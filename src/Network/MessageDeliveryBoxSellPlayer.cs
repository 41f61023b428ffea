/*
 * Sells the chosen delivery box players and parses the result. SendContent sends the player ids.
 * CallbackNetworkContent reads the sold box entries, the team point value and the updated user, in
 * that order. Parsing stops at the first part that fails, so properties set before that point keep
 * this reply's values and the rest keep their old ones.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: プレイヤー売却リクエスト
	/// </summary>
	public class MessageDeliveryBoxSellPlayer : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDeliveryBoxSellPlayer( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DeliveryBoxSellPlayer, callback, callbackError )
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
		/// レスポンス: チームポイント
		/// </summary>
		public int TeamPoint{ get; private set; }
		/// <summary>
		/// レスポンス: 更新ユーザーデータ
		/// </summary>
		public UserData User{ get; private set; }
		
		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			url = this.GetUrlWithBaseParam( this.Command );
			// A new dictionary replaces the incoming data, so the body holds only the id list.
			data = new Dictionary<string,object>();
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
			// A failed transport returns false with no property changed.
			if( !success ) {
				return false;
			}
			
			// 選択プレイヤー
			List<DeliveryBoxPlayerData> userDeliveryBoxPlayers;
			// The box entries are read first. If they fail, TeamPoint and User are not touched.
			if( !GetUserDeliveryBoxPlayersFromJson( data, out userDeliveryBoxPlayers ) ) {
				return false;
			}
			this.UserDeliveryBoxPlayers = userDeliveryBoxPlayers;
			
			// チームポイント
			int team_point;
			// A missing team_point still leaves UserDeliveryBoxPlayers updated from this reply.
			if( !GetData( data, "team_point", out team_point ) ) {
				return false;
			}
			this.TeamPoint = team_point;
			UnityEngine.Debug.Log("MessageDeliveryBoxSellPlayer TeamPoint=" + this.TeamPoint);
			
			// 更新ユーザーデータ
			UserData user;
			// User comes from the nested "user" key and is the last value stored.
			if( !Network.JsonHelper.FromJson<UserData>( data, out user, "user" ) ) {
				return false;
			}
			this.User = user;
			UnityEngine.Debug.Log("MessageDeliveryBoxSellPlayer User=" + this.User);
			
			return true;
		}
			
		/// <summary>
		/// Parses user_delivery_box_players. A missing key gives null and false. A bad element
		/// gives false after the earlier elements were added to players.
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
				// Entries are stored as deserialized, with no DataBase lookup and no derived time
				// fields.
				players.Add( player );
				UnityEngine.Debug.Log("MessageDeliveryBoxSellPlayer DeliveryBoxPlayers="+player);
			}
			return true;
		}
	}

}
