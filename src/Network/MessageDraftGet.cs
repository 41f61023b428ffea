/*
 * Fetches the draft gacha data and parses the reply into the draft list, the user, the item stacks
 * and the iap_point balance. The request carries no body fields of its own, only the URL. Parsing
 * runs in that fixed order, and each step must succeed before the next. A failure leaves earlier
 * properties updated from this reply and the later ones unchanged.
 */
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// メッセージ: ドラフトガチャ情報取得
	/// </summary>
	public class MessageDraftGet : Message {
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="callback">ネットワーク通信結果通知先</param>
		/// <param name="callbackError">エラー通知先</param>
		public MessageDraftGet( CallbackSuccess callback, CallbackError callbackError = null )
			: base( Command.DraftGet, callback, callbackError )
		{
		}

		/// <summary>
		/// レスポンス: ドラフトガチャ
		/// </summary>
		public List<DraftData> Drafts{ get; private set; }
		/// <summary>
		/// レスポンス: ユーザーデータ
		/// </summary>
		public UserData User{ get; private set; }
		/// <summary>
		/// レスポンス: アイテムデータ
		/// </summary>
		public List<ItemData> UserItemStacks{ get; private set; }
		/// <summary>
		/// レスポンス: プリズム
		/// </summary>
		public int IapPoint{ get; private set; }

		/// <summary>
		/// リクエストデータ作成
		/// </summary>
		/// <param name="url">URI</param>
		/// <param name="data">送信データ</param>
		/// <returns>作成に成功したらtrue</returns>
		protected override bool SendContent( ref string url, ref System.Collections.IDictionary data ) {
			// The URL is the only part set here. The data reference is left as the caller passed
			// it, so this method adds no body keys.
			url = this.GetUrlWithBaseParam( this.Command );
			return true;
		}
		/// <summary>
		/// レスポンスの解析
		/// </summary>
		/// <param name="success">通信に成功したかどうか</param>
		/// <param name="data">受信データ</param>
		/// <returns>解析に成功したらtrue</returns>
		protected override bool CallbackNetworkContent( bool success, System.Collections.IDictionary data, StatusCode statusCode ) {
			// A failed transport returns false before any property is written.
			if( !success ) {
				return false;
			}

			// パック
			List<DraftData> drafts;
			// If the drafts array is missing or malformed, none of the four properties change.
			if( !GetDraftsFromJson( data, out drafts ) ) {
				return false;
			}
			this.Drafts = drafts;

			// ユーザーデータ
			UserData user;
			// The user is read from the nested "user" key, after Drafts has already been stored.
			if( !Network.JsonHelper.FromJson<UserData>( data, out user, "user" ) ) {
				return false;
			}
			this.User = user;

			// アイテム
			List<ItemData> items;
			// Item stacks are parsed third. A failure here leaves Drafts and User updated but
			// UserItemStacks and IapPoint unchanged.
			if( !GetItemsFromJson( data, out items ) ) {
				return false;
			}
			this.UserItemStacks = items;

			// ガチャポイント
			int iap_point;
			// The balance is the last value read, so if it is missing the other three properties
			// already hold this reply.
			if( !GetData( data, "iap_point", out iap_point ) ) {
				return false;
			}
			IapPoint = iap_point;

			return true;
		}

		/// <summary>
		/// DraftDataをパース
		/// </summary>
		/// <param name="data">パース</param>
		/// <param name="drafts">結果を格納</param>
		/// <returns>成功したらtrue</returns>
		private bool GetDraftsFromJson( System.Collections.IDictionary data, out List<DraftData> drafts ) {
			// Reads the drafts array. A missing key sets drafts to null, and a non-object or
			// unparsable element returns false after adding only the elements before it.
			List<object> packList;
			if( !GetData( data, "drafts", out packList ) ) {
				drafts = null;
				return false;
			}
			// An empty drafts array produces an empty list and success.
			drafts = new List<DraftData>();
			foreach( object o in packList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong DraftData");
					return false;
				}
				DraftData pack;
				if( !Network.JsonHelper.FromJson<DraftData>( jsonElement, out pack ) ) {
					return false;
				}
				drafts.Add( pack );
				UnityEngine.Debug.Log("MessageDraftGet Drafts="+pack);
			}
			return true;
		}

		/// <summary>
		/// ItemDataをパース
		/// </summary>
		/// <param name="data">パース</param>
		/// <param name="items">結果を格納</param>
		/// <returns>成功したらtrue</returns>
		private bool GetItemsFromJson( System.Collections.IDictionary data, out List<ItemData> items ) {
			// Reads user_item_stacks in the same way, with null and false when the key is absent.
			List<object> itemList;
			if( !GetData( data, "user_item_stacks", out itemList ) ) {
				items = null;
				return false;
			}
			items = new List<ItemData>();
			foreach( object o in itemList ) {
				System.Collections.IDictionary jsonElement = o as System.Collections.IDictionary;
				if( jsonElement == null ) {
					UnityEngine.Debug.LogWarning("wrong ItemData");
					return false;
				}
				ItemData item;
				if( !Network.JsonHelper.FromJson<ItemData>( jsonElement, out item ) ) {
					return false;
				}
				// Each stack is passed by ref to SetItemData before it is stored, so any change
				// from that call is kept in the list.
				DataBase.Items.Instance.SetItemData(ref item);
				items.Add( item );
				UnityEngine.Debug.Log("MessageDraftGet Items="+item);
			}
			return true;
		}

	}
}
