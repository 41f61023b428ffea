/*
 * Base for every API request. A derived class fills in the URL and an optional JSON body through
 * SendContent. Send or SendDelay then hands these to the NetworkManager, with CallbackNetwork as
 * the reply handler. CallbackNetwork checks the reply in a fixed chain: empty body, JSON parse,
 * time, clock gap, the two data hashes, result_code. It stores the outcome in the public
 * properties and then calls the derived CallbackNetworkContent. After that, the first of these
 * that handles the result ends processing: the success callback, an automatic resend, the error
 * callback, or a default error dialog. The static GetData overloads and the player parsers are
 * shared helpers for reading response dictionaries.
 */
using GameDataEnum;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network {
	/// <summary>
	/// APIのひな形
	/// </summary>
	public abstract class Message {
		/// <summary>
		/// レスポンスのコールバックの処理
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <returns>true:以降処理なし false:デフォルト処理</returns>
		public delegate bool CallbackSuccess(Message message);
		/// <summary>
		/// エラー時コールバックの処理
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <param name="error">サーバへのリクエスト失敗などのエラー種類</param>
		/// <param name="status">サーバからの結果ステータス 受信していない場合はStatusCode.Non</param>
		public delegate bool CallbackError(Message message, ErrorType error, StatusCode status);

		/// <summary>
		/// Set once in the constructor. Derived classes pass it to GetUrlWithApi or
		/// GetUrlWithBaseParam to build the request URL, and the retry dialog logs it.
		/// </summary>
		public Command Command {
			get;
			private set;
		}
		/// <summary>
		/// Either callback may be null. CallbackNetwork skips a null callback and moves on to the
		/// next handling step.
		/// </summary>
		protected Message.CallbackSuccess callbackSuccess = null;
		protected Message.CallbackError callbackError = null;

		/// <summary>
		/// Filled by SendContent on each send and cleared by ClearState. They are fields so they
		/// can be passed to SendContent by ref.
		/// </summary>
		private string url;
		private IDictionary data;

		/// <summary>
		/// Starts false. When a derived class sets it, connection failures are resent through
		/// SendDelay up to the retry limit. ClearState does not reset retryCount, so the limit
		/// counts resends over the whole life of the instance.
		/// </summary>
		protected bool isAutoRetry;
		private int retryCount;
		/// <summary>
		/// Send and SendDelay read this after SendContent returns, so a derived class can set it
		/// inside SendContent and have it apply to that same request.
		/// </summary>
		protected bool isBinaryReceive;

		/// <summary>
		/// The manager instance is captured once, when the message object is constructed.
		/// </summary>
		protected readonly NetworkManager manager = NetworkManager.Instance;

		protected Message( Command command, Message.CallbackSuccess callbackSuccess, Message.CallbackError callbackError = null ) {
			this.Command = command;
			this.callbackSuccess = callbackSuccess;
			this.callbackError = callbackError;
			this.isAutoRetry = false;
			this.retryCount = 0;
			this.isBinaryReceive = false;

			// Puts the result properties into their not-sent state, so they read as not done
			// before the first Send.
			this.ClearState();
		}

		// 送信処理
		// url, dataを送る内容に修正
		// urlはプロトコルなしのドメイン以降
		// dataは連想配列 内容をjsonにして送る false送信しない
		protected abstract bool SendContent( ref string url, ref IDictionary data );
		// 返信処理
		// trueで正常 falseでエラー扱いに移行
		// コマンド固有のエラー処理はここで行う
		protected abstract bool CallbackNetworkContent( bool success, IDictionary data, StatusCode statusCode );


		/// <summary>
		/// リクエストの送信が完了しているか
		/// </summary>
		public bool IsDone {
			get;
			private set;
		}

		/// <summary>
		/// リクエストが成功したか
		/// </summary>
		public bool IsSuccess {
			// The setter is public. CallbackNetwork writes this value twice: once after the base
			// checks, and again when CallbackNetworkContent returns false or throws.
			get;
			set;
		}

		/// <summary>
		/// サーバからのステータス
		/// </summary>
		private StatusCode StatusCode {
			// Private, so outside code sees the status only as the argument passed to
			// CallbackError.
			get;
			set;
		}

		/// <summary>
		/// サーバの現在時刻
		/// </summary>
		public DateTime ServerTime {
			// Stays default(DateTime) until a reply with a readable time value has been handled.
			get;
			private set;
		}

		/// <summary>
		/// エラーが発生した場合のエラー種類
		/// </summary>
		public ErrorType ErrorType {
			get;
			private set;
		}

		/// <summary>
		/// 含まれていればマスターデータのハッシュ値
		/// </summary>
		public string MasterDataHash {
			// Null when a reply failed before the hash step. The literal "dummy" makes
			// CallbackNetwork leave the update flag untouched.
			get;
			private set;
		}

		/// <summary>
		/// 含まれていればオペレーションデータのハッシュ値
		/// </summary>
		public string OperationDataHash {
			get;
			private set;
		}

		/// <summary>
		/// エラー時のコールバック処理
		/// </summary>
		public Message.CallbackError OnError {
			// Write-only. It replaces any error callback that was given to the constructor.
			set {
				this.callbackError = value;
			}
		}

		/// <summary>
		/// 通信データのクリア
		/// </summary>
		public void ClearState() {
			// Does not reset the two hashes, the callbacks or retryCount, so hashes from an
			// earlier reply stay readable until the next reply overwrites them.
			this.IsDone = false;
			this.IsSuccess = false;
			this.StatusCode = StatusCode.Non;
			this.ServerTime = default(DateTime);
			this.ErrorType = ErrorType.Non;

			this.url = null;
			this.data = null;
		}

		/// <summary>
		/// サーバへ通信を行う
		/// </summary>
		public void Send() {
			// Clearing comes first, so if SendContent cancels the send, IsDone stays false and
			// nothing else runs.
			this.ClearState();
			if( !this.SendContent( ref this.url, ref this.data ) ) {
				// 送信中止
				return;
			}

			byte[] post_data = null;
			string mime_type = null;
			// No body is posted when data is null. If serialization returns null, the request
			// still goes out, but with no body and no MIME type.
			if( this.data != null ) {
				string json_data = Json.Serialize( this.data );
				if( json_data == null ) {
					Debug.LogWarning( "Message#Send fail JSON Serialoze" );
					DumpLog( this.data );
				} else {
					Debug.Log( "Message#Send JSON=[" + json_data + "]" );
					post_data = System.Text.Encoding.UTF8.GetBytes( json_data );
					mime_type = "application/json";
				}
			}

			// CallbackNetwork is passed as the completion callback, so all reply handling runs
			// through this instance.
			this.manager.Send( this, this.CallbackNetwork, this.url, post_data, mime_type, this.isBinaryReceive );
		}

		/// <summary>
		/// サーバへ通信を行う（遅延発行）
		/// ※任意のタイミングで送信するのがベストだが、画面遷移時などのタイミングを簡単に指定するために、次のFrame終了直前に指定したものを一度だけ送信します。
		/// 　※多重使用は可能
		/// </summary>
		public void SendDelay()
		{
			// Same preparation as Send; only the final call differs, going to manager.SendDelay.
			// The auto-retry path below uses this method.
			this.ClearState();
			if (!this.SendContent(ref this.url, ref this.data))
			{
				// 送信中止
				return;
			}

			byte[] post_data = null;
			string mime_type = null;
			if (this.data != null)
			{
				string json_data = Json.Serialize(this.data);
				if (json_data == null)
				{
					Debug.LogWarning("Message#Send fail JSON Serialoze");
					DumpLog(this.data);
				}
				else
				{
					Debug.Log("Message#Send JSON=[" + json_data + "]");
					post_data = System.Text.Encoding.UTF8.GetBytes(json_data);
					mime_type = "application/json";
				}
			}

			this.manager.SendDelay(this, this.CallbackNetwork, this.url, post_data, mime_type, this.isBinaryReceive);
		}

		/// <summary>
		/// ネットワーク通信結果
		/// </summary>
		/// <param name="idnt">NetworkManagerから渡される ID</param>
		/// <param name="success">true:成功</param>
		/// <param name="html">受信した文字列</param>
		protected bool CallbackNetwork( object idnt, bool success, string html ) {
            // Each check below runs only while success is still true, so the first check that
            // fails decides status. A readable reply whose result_code is not Success fails last.
            Debug.Log("CallbackNetwork");
			string json_text = success ? html : null;

			// Keeps the transport result before any check clears success. Later this tells a
			// connection error (false) apart from a server or content error (true).
			bool communication = success;

			StatusCode status = StatusCode.Non;
			DateTime serverTime = new DateTime();
			IDictionary dict = null;
			if( success && string.IsNullOrEmpty( json_text ) ) {
				// データが空
				Debug.LogWarning( "Message#CallbackNetwork nothing html idnt=[" + idnt + "]" );
				status = StatusCode.NothingHtml;
				success = false;
			}

			if( success ) {
				// json文字列を解析
				dict = (IDictionary)Json.Deserialize( json_text );
				if( !Json.LastDecodeSuccessful() ) {
					Debug.LogWarning( "Message#CallbackNetwork JSON Fail idnt=[" + idnt + "] text=[" + json_text + "]" );
					status = StatusCode.WrongJson;
					success = false;
				}
			}

			if( success ) {
				// 通信結果チェック
				// サーバ時刻 time
				long data_server_millis;
				if( !GetData( dict, "time", out data_server_millis ) ) {
					Debug.LogWarning( "Message#CallbackNetwork not found serverTime idnt=[" + idnt + "]" );
					DumpLog( dict );
					status = StatusCode.NothingServerTime;
					success = false;
				} else {
					// Converted to a UTC DateTime, which the gap check below compares with
					// DateTime.UtcNow.
					serverTime = Utility.ToUtcDateTime( data_server_millis );
				}
			}

			if( success && this.manager.IsSererTimeCheck ) {
				// サーバ時刻チェック
				DateTime nowTime = DateTime.UtcNow;
				// The gap is client time minus server time, corrected by the manager's stored
				// GetServerTimeGap. Example: if the client runs 30 s ahead and 30 s is the stored
				// gap, nowGap is 0 and the check passes. Only a positive excess above
				// LIMIT_SERVER_TIME_GAP fails; a client clock behind the server gives a negative
				// gap and never trips the check.
				TimeSpan nowGap = nowTime - serverTime;
				nowGap -= this.manager.GetServerTimeGap;

				if( nowGap > NetworkDefine.LIMIT_SERVER_TIME_GAP ) {
					Debug.LogWarning( "Message#CallbackNetwork over gap time idnt=[" + idnt + "] gap=" + nowGap + " now=" + nowTime + " serverTime=" + serverTime + " StartGap=" + this.manager.GetServerTimeGap );
					status = StatusCode.ServerTimeOverGapError;
					success = false;
				}
			}

			string masterDataHash = null;
			string operationDataHash = null;
			// Both keys are looked up even when the first is missing. If both are missing, status
			// ends as NothingOperationDataHash, because that assignment runs second.
			if( success ) {
				if( !GetData( dict, "master_data_hash", out masterDataHash ) ) {
					status = StatusCode.NothingMasterDataHash;
					success = false;
				}
				if( !GetData( dict, "operation_data_hash", out operationDataHash ) ) {
					status = StatusCode.NothingOperationDataHash;
					success = false;
				}
			}

			if( success ) {
				int data_status_code;
				if( !GetData( dict, "result_code", out data_status_code ) ) {
					Debug.LogWarning( "Message#CallbackNetwork not found statusCode idnt=[" + idnt + "]" );
					DumpLog( dict );
					status = StatusCode.NothingStatusCode;
					success = false;
				} else {
					// A mapped value of Non is treated as an unknown code and reported as
					// WrongStatusCode.
					status = StatusCodeUtil.Change( data_status_code );
					if( status == StatusCode.Non ) {
						Debug.LogWarning( "Message#CallbackNetwork wrong statusCode idnt=[" + idnt + "] value=[" + data_status_code + "]" );
						status = StatusCode.WrongStatusCode;
						success = false;
					}
				}
			}

			// A readable but non-Success code still fails here, so the derived class receives
			// success false together with the server's status.
			if( success && status != StatusCode.Success ) {
				success = false;
				Debug.LogWarning( "Message#CallbackNetwork req fail statusCode idnt=[" + idnt + "] statusCode=" + status );
				Debug.LogWarning( "html=[" + html + "]" );
			}

			// Results are published before CallbackNetworkContent runs, so the derived handler and
			// the callbacks can read IsDone, ServerTime and the hashes.
			this.IsDone = true;
			this.IsSuccess = success;
			this.StatusCode = status;
			this.ServerTime = serverTime;
			this.MasterDataHash = masterDataHash;
			this.OperationDataHash = operationDataHash;

			// 後処理
			bool result = false;
			try {
				// Called even when success is already false, in which case dict may be null. A
				// false return or an exception marks the whole message as failed.
				result = this.CallbackNetworkContent( success, dict, status );
			} catch( System.Exception e ) {
				Debug.LogWarning( "Message#CallbackNetwork req fail CallbackNetworkContent e=" + e );
				DumpLog( dict );
			}
			if( !result ) {
				success = false;
				this.IsSuccess = success;
			}
			// A transport failure gives Connect. Otherwise the two maintenance statuses give
			// Maintainance, SESSION_ERROR gives Session, and every other status gives Etc. That
			// includes client-side ones such as WrongJson, or Success when CallbackNetworkContent
			// returned false.
			ErrorType error_type = ErrorType.Non;
			if( success ) {
				// 成功
			} else {
				// 失敗
				if( !communication ) {
					// 通信できていない
					error_type = ErrorType.Connect;
				} else {
					// サーバからのステータス
					// ロジックエラー
					Debug.LogWarning( "Message#CallbackNetwork error idnt=[" + idnt + "] statusCode=" + status );
					switch( status ) {
						case StatusCode.MAINTENANCE_ALL:
						case StatusCode.MAINTENANCE_ALL_EMERGENCY:
							// メンテナンス中
							error_type = ErrorType.Maintainance;
							break;
						case StatusCode.SESSION_ERROR:
							// セッションエラー
							error_type = ErrorType.Session;
							break;
						// 他の独自エラー
						default:
							error_type = ErrorType.Etc;
							break;
					}
				}
			}
			this.ErrorType = error_type;

			if( success ) {
				//マスターデータとオペレーションデータのハッシュ値のチェック
				//ダミー以外でハッシュ値に差異がある場合は取り直し要求を設定する
				GameStateManager manager = GameStateManager.Instance;
				// A "dummy" hash leaves the update flag as it was. Any other value sets the flag
				// to whether it differs from the stored hash, so a matching hash also clears a
				// flag set earlier.
				if( this.MasterDataHash != "dummy" ) {
					manager.NeedMasterDataUpdate = ( manager.MasterDataHash != this.MasterDataHash );
				}
				if( this.OperationDataHash != "dummy" ) {
					manager.NeedOperationDataUpdate = ( manager.OperationDataHash != this.OperationDataHash );
				}

				if( this.callbackSuccess != null ) {
					// A true return ends handling. A false return records ErrorType Etc but leaves
					// the local error_type at Non, so no auto-retry happens. Handling then goes on
					// to the error callback and the Etc dialog, which shows the Success status
					// number.
					if( this.callbackSuccess( this ) ) {
						// 独自処理
						return true;
					}
					// 正常終了とは言わなかった
					this.ErrorType = ErrorType.Etc;
				} else {
					// 終わり
					return true;
				}
			}

			if( this.isAutoRetry ) {
				if( error_type == ErrorType.Connect ) {
					// リトライ処理をするエラーの場合
					int limitRetryCount = 1;
					if( DataBase.GameConstants.ContainsId( "NETWORK_RETRY_COUNT" ) ) {
						limitRetryCount = DataBase.GameConstants.Get( "NETWORK_RETRY_COUNT" ).intValue;
					}

					if( this.retryCount < limitRetryCount ) {
						this.retryCount++;

						// リトライ
						this.SendDelay();
						return true;
					}
				}
			}

			// デフォルトのエラー処理
			if( callbackError != null ) {
				// A true return from the error callback suppresses the default dialog.
				if( callbackError( this, this.ErrorType, this.StatusCode ) ) {
					// 処理済み
					return true;
				}
			}

			System.Action retryCallback;
			string labelText;
			// The dialog title is the common error text; only the maintenance case replaces it.
			string dialogTitleKey = DataBase.TextDataManagerBase< DataBase.TextResources >.Change( "COMMON_DIALOG_ERROR" );
			switch( this.ErrorType ) {
				// Each case picks the message text and what the dialog button does: return to
				// login or to the title, resend, or just close.
				case ErrorType.Connect:
					//接続エラーでログインに戻りながらもエラーが起きてしまうループ回避の為判定
					labelText = DataBase.TextDataManagerBase< DataBase.TextResources >.Change( "NETWORK_MESSGE_ERROR_CONNECT" );
					retryCallback = this.ErrorDialogCallbackReturnLogin;
					break;
				case ErrorType.Etc:
					if( this.StatusCode == StatusCode.REQUEST_TIMEOUT ) {
						//リクエストタイムアウトエラー
						labelText = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "NETWORK_MESSGE_ERROR_REQUEST_TIMEOUT" );
						retryCallback = this.ErrorDialogCallbackRetry;
					} else if( this.StatusCode == StatusCode.ServerTimeOverGapError ) {
						//サーバー時刻のエラー
						labelText = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "NETWORK_MESSGE_FRAME_TIME_ERROR" );
						retryCallback = this.ErrorDialogCallbackReturnToTitle;
					} else if( this.StatusCode == StatusCode.POINT_ALREADY_FULL ) {
						//最大所持可能数を越えています
						labelText = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "ITEM_ERROR_MESSAGE_PARAMETER_MAX" );
						retryCallback = this.ErrorDialogCallbackNormal;
					} else if (this.StatusCode == StatusCode.USER_BANNED) {
						labelText = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_BLACK_LIST_LIMIT_MESSAGE");
						retryCallback = this.ErrorDialogCallbackReturnLogin;
					} else {
                        //エラー画面に、サーバーから返却されたステータスと、クライアントに保存しているセッション情報、ユーザーIDを表示
                        string userIdStr = "-";
                        string sessionStr = "-";

                        // The Etc fallback text is a format string that receives the numeric
                        // status, the user ID and the session ID, with "-" shown for an empty
                        // session.
                        userIdStr = NetworkManager.Instance.UserId.ToString();

                        if (!string.IsNullOrEmpty(NetworkManager.Instance.SessionId))
                        {
                            sessionStr = NetworkManager.Instance.SessionId;
                        }

                        labelText = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("NETWORK_MESSGE_ERROR_ETC"), (int)this.StatusCode , userIdStr, sessionStr);
						retryCallback = this.ErrorDialogCallbackReturnLogin;
					}
					break;
				// メンテナンス中
				case ErrorType.Maintainance:
					labelText = DataBase.TextDataManagerBase< DataBase.TextResources >.Change( "NETWORK_MESSGE_ERROR_MAINTENANCE" );
					dialogTitleKey = DataBase.TextDataManagerBase< DataBase.TextResources >.Change( "COMMON_DIALOG_MAINTENANCE" );
					retryCallback = this.ErrorDialogCallbackReturnToTitle;
					break;
				case ErrorType.Session:
					labelText = DataBase.TextDataManagerBase< DataBase.TextResources >.Change( "NETWORK_MESSGE_ERROR_SESSION" );
					retryCallback = this.ErrorDialogCallbackReturnLogin;
					break;
				default:
					// Every path that reaches this switch has set ErrorType to one of the four
					// handled values, so this branch only guards against any other enum value.
					throw new System.Exception( "wrong error-type=" + this.ErrorType );
			}

			DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
				DialogParam.WINDOW_ANIM.ALL,
				labelText, retryCallback, null );
			DialogManager.Instance.ChangeTitleLabel( dialogTitleKey );
			// CallbackNetwork returns true on every path that does not throw, including after the
			// dialog is shown.
			return true;
		}

		private void ErrorDialogCallbackNormal() {
			DialogManager.Instance.Exit();
		}

		/// <summary>
		/// Resends through Send, which calls ClearState, so the result starts fresh. This resend
		/// does not count toward retryCount.
		/// </summary>
		private void ErrorDialogCallbackRetry() {
			// ダイアログ外だし
			DialogManager.Instance.Exit();
			Debug.Log( "retry send commnd=" + this.Command );
			this.Send();
		}

		private void ErrorDialogCallbackReturnLogin() {
			// ダイアログ外だし
			DialogManager.Instance.Exit();

			// A negative UserId sends the player back to the title instead of the login screen.
			if (NetworkManager.Instance.UserId < 0) {
				GameStateManager.Instance.GotoTitle();
			}
			else {
				GameStateManager.Instance.GotoLogin();
			}
		}

		private void ErrorDialogCallbackReturnToTitle( ) {
			// ダイアログ外だし
			DialogManager.Instance.Exit();

			// タイトルに戻す
			GameStateManager.Instance.GotoTitle();
		}

		public override string ToString() {
			return Utility.ToDefaultString( this );
		}



		public string GetUrlWithApi( Command command ) {
			return NetworkDefine.URL_API_BASE + command.GetUrl();
		}

		/// <summary>
		/// Appends the manager's current UserId as a query to the API URL, e.g. ending in
		/// "?user_id=42" for user 42.
		/// </summary>
		public string GetUrlWithBaseParam( Command command ) {
			string url = this.GetUrlWithApi( command );
			return string.Format( "{0}?user_id={1}", url, NetworkManager.Instance.UserId );
		}



		/// <summary>
		/// レスポンスのjsonから Dictionary 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out IDictionary ret ) {
			return JsonUtility.GetData<IDictionary>( data, key, out ret );
		}

		/// <summary>
		/// レスポンスのjsonから List 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out List<object> ret ) {
			return JsonUtility.GetData<List<object>>( data, key, out ret );
		}

		/// <summary>
		/// レスポンスのjsonから List<int> 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out List<int> ret ) {
			// A null list counts as present and yields an empty list. An element that
			// Convert.ToInt32 rejects logs a warning and fails the whole lookup, leaving ret null.
			// Example: [1, "2"] gives {1, 2}.
			ret = null;

			List<object> listObject = null;
			if( !GetData( data, key, out listObject ) ) {
				// エラー
				return false;
			}
			if( listObject == null ) {
				ret = new List<int>();
			} else {
				List<int> listInt = new List<int>();
				try {
					foreach( var value in listObject ) {
						listInt.Add( System.Convert.ToInt32( value ) );
					}
				} catch( System.Exception e ) {
					Debug.LogWarning( "wrong table key=[" + key + "] idnt=[" + listObject + "] e=" + e );
					return false;
				}
				ret = listInt;
			}
			return true;
		}

		/// <summary>
		/// レスポンスのjsonに キーのデータがあるか
		/// </summary>
		public static bool IsKeyData( IDictionary data, object key ) {
			return JsonUtility.IsKeyData( data, key );
		}

		/// <summary>
		/// レスポンスのjsonから string 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out string ret ) {
			return JsonUtility.GetData<string>( data, key, out ret );
		}

		/// <summary>
		/// レスポンスのjson から int 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out int ret ) {
			return JsonUtility.GetData<int>( data, key, out ret );
		}

		/// <summary>
		/// レスポンスのjson から long 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out long ret ) {
			return JsonUtility.GetData<long>( data, key, out ret );
		}

		/// <summary>
		/// レスポンスのjson から bool 取得
		/// </summary>
		public static bool GetData( IDictionary data, object key, out bool ret ) {
			return JsonUtility.GetData<bool>( data, key, out ret );
		}

		/// <summary>
		/// レスポンスのjsonから List 取得
		/// </summary>
		public static bool GetData<T>( IDictionary data, object key, out List<T> ret ) {

			// A missing key fails with ret null, while a null or empty array succeeds with an
			// empty list. Every element must be a JSON object that JsonHelper.FromJson can read
			// into T; a single bad element discards the whole list.
			List<object> listObject = null;
			if( !GetData( data, key, out listObject ) ) {
				ret = null;
				return false;
			}

			List<T> list = new List<T>();
			if( listObject == null || listObject.Count == 0 ) {
				ret = list;
				return true;
			}

			foreach( var content in listObject ) {
				IDictionary childDict = content as IDictionary;
				if( childDict == null ) {
					ret = null;
					return false;
				}

				T temp;
				if( !JsonHelper.FromJson<T>( childDict, out temp, null ) ) {
					ret = null;
					return false;
				}
				list.Add( temp );
				Debug.Log( key + "=" + temp );
			}

			ret = list;
			return true;
		}

		/// <summary>
		/// デバッグ用にコンソールにデータを吐く
		/// </summary>
		/// <param name="data"></param>
		public static void DumpLog( ICollection data ) {
			JsonUtility.DumpLog( data, string.Empty );
		}

		/// <summary>
		/// user_shoesデータの取得
		/// </summary>
		private bool GetUserPlayerShoesList(IDictionary data, out UserShoesData user_shoes) {
			// A missing user_shoes object is not an error: the method returns true with user_shoes
			// null. When the object is present, every listed key is read with the indexer, so it
			// must contain all of them. Each value is turned into text and parsed with
			// int.TryParse, which leaves the field 0 for a null or non-integer value such as
			// "3.5".
			user_shoes = null;

			string key = "user_shoes";
			Dictionary<string, object> user_shoes_data = null;
			if (!JsonUtility.GetData(data, key, out user_shoes_data)) {
				// キーがなかった場合何もしない
				return true;
			}

			UserShoesData userShoes = new UserShoesData();

			userShoes.user_shoes_id = (string.Empty + user_shoes_data["user_shoes_id"]);
			int.TryParse(string.Empty + user_shoes_data["shoes_id"], out userShoes.shoes_id);
			int.TryParse(string.Empty + user_shoes_data["enhance_count"], out userShoes.enhance_count);
			int.TryParse(string.Empty + user_shoes_data["medal_slot"], out userShoes.medal_slot);
			int.TryParse(string.Empty + user_shoes_data["rise_type1"], out userShoes.rise_type1);
			int.TryParse(string.Empty + user_shoes_data["rise_init_value1"], out userShoes.rise_init_value1);
			int.TryParse(string.Empty + user_shoes_data["rise_scale_value1"], out userShoes.rise_scale_value1);
			int.TryParse(string.Empty + user_shoes_data["rise_bottomup_enhance_count1"], out userShoes.rise_bottomup_enhance_count1);
			int.TryParse(string.Empty + user_shoes_data["rise_bottomup_value1"], out userShoes.rise_bottomup_value1);
			int.TryParse(string.Empty + user_shoes_data["rise_type2"], out userShoes.rise_type2);
			int.TryParse(string.Empty + user_shoes_data["rise_init_value2"], out userShoes.rise_init_value2);
			int.TryParse(string.Empty + user_shoes_data["rise_scale_value2"], out userShoes.rise_scale_value2);
			int.TryParse(string.Empty + user_shoes_data["rise_bottomup_enhance_count2"], out userShoes.rise_bottomup_enhance_count2);
			int.TryParse(string.Empty + user_shoes_data["rise_bottomup_value2"], out userShoes.rise_bottomup_value2);
			int.TryParse(string.Empty + user_shoes_data["shoes_skill_id1"], out userShoes.shoes_skill_id1);
			int.TryParse(string.Empty + user_shoes_data["shoes_skill_id2"], out userShoes.shoes_skill_id2);

			user_shoes = userShoes;

			return true;
		}

		/// <summary>
		/// ユーザープレイヤーデータの取得
		/// </summary>
		protected bool GetUserPlayer( IDictionary dict, out UserPlayerData player_data ) {
			// Fields are read in order, and the first failed lookup returns false with player_data
			// partly filled. The shoes object is optional. created_date and updated_date are
			// required strings, parsed with Convert.ToDateTime.
			player_data = new UserPlayerData();

			if( !GetData( dict, "user_player_id", out player_data.user_player_id ) ) {
				return false;
			}
			if( !GetData( dict, "player_id", out player_data.player_id ) ) {
				return false;
			}
			if( !GetData( dict, "level", out player_data.level ) ) {
				return false;
			}
			if( !GetData( dict, "exp", out player_data.exp ) ) {
				return false;
			}
			if( !GetData( dict, "exp_total", out player_data.exp_total ) ) {
				return false;
			}
			if( !GetData( dict, "rarity_id", out player_data.rarity_id ) ) {
				return false;
			}
			if( !GetData( dict, "tiredness", out player_data.tiredness ) ) {
				return false;
			}
			if( !GetData( dict, "skill_id1", out player_data.skill_id1 ) ) {
				return false;
			}
			if( !GetData( dict, "skill_id2", out player_data.skill_id2 ) ) {
				return false;
			}
			if( !GetData( dict, "skill_id3", out player_data.skill_id3 ) ) {
				return false;
			}

			UserShoesData userShoes = null;
			if (!GetUserPlayerShoesList(dict, out userShoes)) {
				return false;
			}
			player_data.shoes_data = userShoes;
			
			string created_date;
			if( !GetData( dict, "created_date", out created_date ) ) {
				return false;
			}
			player_data.created_date = System.Convert.ToDateTime( created_date );
			string updated_date;
			if( !GetData( dict, "updated_date", out updated_date ) ) {
				return false;
			}
			player_data.updated_date = System.Convert.ToDateTime( updated_date );

			return true;
		}
		/// <summary>
		/// ユーザープレイヤーのlist取得
		/// </summary>
		protected bool GetUserPlayerList( IDictionary data, out List<UserPlayerData> user_players ) {
			var key = "user_players";
			return this.GetUserPlayerList( data, out user_players, key );
		}
		/// <summary>
		/// 相手のユーザープレイヤーのlist取得
		/// </summary>
		protected bool GetOpponentUserPlayerList( IDictionary data, out List<UserPlayerData> user_players ) {
			var key = "opponent_players";
			return this.GetUserPlayerList( data, out user_players, key );
		}

		/// <summary>
		/// A missing list key fails with user_players null. Entries that are not objects are
		/// skipped with a warning, but an object that GetUserPlayer cannot read fails the whole
		/// list.
		/// </summary>
		private bool GetUserPlayerList( IDictionary data, out List<UserPlayerData> user_players, string key ) {
			List<object> list;
			if( !GetData( data, key, out list ) ) {
				user_players = null;
				return false;
			}
			user_players = null;
			var players = new List<UserPlayerData>();

			foreach( var content in list ) {
				IDictionary childDict = content as IDictionary;
				if( childDict == null ) {
					Debug.LogWarning( "wrong UserPlayerData" );
					continue;
				}
				
				UserPlayerData user_player_data = null;
				if( !this.GetUserPlayer( childDict, out user_player_data ) ) {
					return false;
				}
				players.Add( user_player_data );
			}

			user_players = players;
			return true;
		}
	};
}
