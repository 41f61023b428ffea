/*
 * Keeps one persistent manager that reads an app-info JSON at startup to set the server addresses.
 * After that it sends HTTP requests through WWW one at a time, signs API-server requests with a
 * SHA-256 hash header and reports each result to the caller's callback. Login state (user id,
 * session id, server time gap, saved data paths) lives on the instance and is read while requests
 * are built; the user id and both paths are stored as binary-serialized strings. A failure the
 * callback does not handle ends in an error dialog whose button returns to login.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Globalization;
using Network;
using MiniJSON;

public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Return true when the response was handled; false makes Process show an error dialog, with
	/// one message for a transport failure and another for a successful response the callback
	/// refused.
	/// </summary>
	public delegate bool Callback(object idnt, bool success, string html);

	/// <summary>
	/// Carries one request from Send or SendDelay through Process and the timeout check; error and
	/// html are filled in along the way, and success is judged solely by error being null.
	/// </summary>
	private class ReqWork
	{
		public object idnt;

		public Callback callback;

		public string url;

		public byte[] param;

		public string contentType;

		public int delaySeconds;

		public bool isBinaryReceive;

		public volatile string error;

		public volatile string html;

		public ReqWork(object idnt, Callback callback, string url, byte[] param = null, string contentType = null, bool isBinaryReceive = false, int delaySeconds = 0)
		{
			this.idnt = idnt;
			this.callback = callback;
			this.url = url;
			if (param != null)
			{
				// A copy, so the caller may reuse or change its buffer after Send returns.
				this.param = (byte[])param.Clone();
			}
			this.contentType = contentType;
			this.isBinaryReceive = isBinaryReceive;
			this.delaySeconds = delaySeconds;
		}
	}

	/// <summary>
	/// Lets the binary formatter rebuild only a plain string; any other type name in the saved
	/// stream throws SerializationException instead of being instantiated.
	/// </summary>
	private sealed class StringOnlyBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(string).FullName)
			{
				return typeof(string);
			}
			throw new SerializationException("Unexpected type: " + typeName);
		}
	}

	private static NetworkManager instance;

	private static readonly string MANAGER_PREFAB = "Network/NetworkManager";

	private static readonly string USER_ID_SAVE_FILE = "userid.sav";

	private static readonly string MASTER_PATH_SAVE_FILE = "masterpath.sav";

	private static readonly string OPERATION_PATH_SAVE_FILE = "operationpath.sav";

	public bool debugForceErrorNetwork;

	public bool debugForceErrorServer;

	/// <summary>
	/// Compared with the type name of the request's idnt; empty means the debug error flags apply
	/// to every request.
	/// </summary>
	public string debugForceErrorLimitIdnt = string.Empty;

	public TextAsset textKeyNetwork;

	public TextAsset textKeyNetwork_dev_sta;

	public TextAsset textKeySave;

	private int _userId;

	/// <summary>
	/// Set by DeleteUserId so that UserId reads -1 while _userId keeps its old value; a successful
	/// load or save clears it.
	/// </summary>
	private bool userIdDeleted;

	public static NetworkManager Instance { get { return GetInstance(); } }

	private string KeyNetwork { get; set; }

	public string KeySave { get; private set; }

	public string getKeyNetwork()
	{
		return KeyNetwork;
	}

	public string Uiid { get; private set; }

	public string MyUiid { get; private set; }

	public string SessionId { get; private set; }

	public bool IsSererTimeCheck { get; private set; }

	public TimeSpan GetServerTimeGap { get; private set; }

	public int UserId
	{
		get
		{
			if (userIdDeleted)
			{
				return -1;
			}
			return _userId;
		}
		private set
		{
			_userId = value;
		}
	}

	public string MasterDataPath { get; private set; }

	public string OperationDataPath { get; private set; }

	private string ProcessUrl { get; set; }

	public int ProcessCount { get; set; }

	private string DocumentPath{  get; set; }	

	/// <summary>
	/// Instantiating the prefab runs its Awake, which assigns instance, so the value returned after
	/// creation is the new component.
	/// </summary>
	public static NetworkManager GetInstance()
	{
		if (instance == null)
		{
			GameObject original = (GameObject)Resources.Load(MANAGER_PREFAB);
			UnityEngine.Object.Instantiate(original);
			Debug.Log("NetworkManager#GetInstance create instance=" + instance);
		}
		return instance;
	}

	/// <summary>
	/// Destroys only the component; the game object kept by DontDestroyOnLoad remains.
	/// </summary>
	public void OnApplicationQuit()
	{
		if (instance != null)
		{
			UnityEngine.Object.Destroy(instance);
		}
	}

	/// <summary>
	/// A second copy destroys its whole game object, so only the first one survives scene loads.
	/// The key file is loaded from Resources here, replacing any inspector value, before
	/// SetKeyNetWork reads it; user id, paths, session and server time gap are then reset from
	/// storage or to empty.
	/// </summary>
	public void Awake()
	{
		if (instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		instance = this;
		Debug.Log("NetworkManager#Awake");

		textKeyNetwork = Resources.Load("KeyNetwork/BRIRONOR/KeyNetwork") as TextAsset;
		SetKeyNetWork();


		KeySave = Utility.EraseUtfBom(textKeySave.text);
		UpdateUiid();
		UpdateUserId();
		UpdateMasterDataPath();
		UpdateOperationDataPath();
		ProcessCount = 0;
		EndSession();
		EndServerTimeCheck();

		DocumentPath = Utility.GetDocumentPath ();		
	}
	
	public void SetKeyNetWork()
	{
		// The BOM is stripped so the key text is exact when it is appended to the hash source.
		KeyNetwork = Network.NetworkDefine.IsUseReleaseServerURL() ?
						Utility.EraseUtfBom(textKeyNetwork.text) :
						Utility.EraseUtfBom(textKeyNetwork_dev_sta.text);
		Debug.Log("KeyNetwork set");

	}

	public void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public IEnumerator Start()
	{
		// SetKeyNetWork runs again so the key choice is made after CheckAppVer has written the
		// server settings into NetworkDefine.
		yield return StartCoroutine(CheckAppVer());
		SetKeyNetWork();
	}

	public void Update() { }

	/// <summary>
	/// Loops until the app-info JSON parses to a dictionary with a "default" entry; each failure
	/// shows a connection-error dialog and waits for its OK before the next try. Every entry
	/// becomes an AppInfo, and the default one supplies the server URLs and feature flags.
	/// </summary>
	public IEnumerator CheckAppVer()
	{
		string revision_number = NetworkDefine.RevisionNumber;
		bool retry = true;
		while (retry)
		{
			Debug.Log(NetworkDefine.UrlAppInfo);
			WWW www = new WWW(NetworkDefine.UrlAppInfo);
			yield return www;
			if (www == null)
			{
				continue;
			}

			Dictionary<string, object> appInfos = null;
			if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
			{
				Debug.Log(www.text);

				appInfos = Json.Deserialize(www.text) as Dictionary<string, object>;
			}
			if (appInfos != null && appInfos.ContainsKey("default"))
			{
				Dictionary<string, AppInfo> dicAppInfos = new Dictionary<string, AppInfo>();
				foreach(KeyValuePair<string, object> kv in appInfos)
				{
					dicAppInfos.Add(kv.Key, new AppInfo(kv.Value));
				}
				NetworkDefine.AppInfos = dicAppInfos;

				AppInfo defaultAppInfo = dicAppInfos["default"];

				revision_number = defaultAppInfo.RevisionNumber;
				NetworkDefine.UrlApiServer = defaultAppInfo.UrlApiServer;
				NetworkDefine.UrlAssetBundleServer = defaultAppInfo.UrlAssetBundleServer;
				NetworkDefine.UrlWebServer = defaultAppInfo.UrlWebServer;

				NetworkDefine.UrlMispServer = defaultAppInfo.UrlMispServer;

				NetworkDefine.UrlStore = defaultAppInfo.UrlStore;
				NetworkDefine.UrlFox = defaultAppInfo.UrlFox;
				NetworkDefine.FullFunctionEnabled = defaultAppInfo.FullFunctionEnabled;
				NetworkDefine.CheckRoot = defaultAppInfo.CheckRoot;
				NetworkDefine.CheckCheatCSV = defaultAppInfo.CheckCheatCSV;
				NetworkDefine.EnableTOSPopup = defaultAppInfo.EnableTOSPopup;
				// Runs after UrlApiServer and the other fields are assigned, so anything it
				// derives sees the new values.
				NetworkDefine.SetupApiBase();
				retry = false;
			}

			if (retry)
			{
				string errmsg = DataBase.TextDataManager.Change("NETWORK_MESSGE_ERROR_CONNECT");
				bool ok = false;
				SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, errmsg, delegate
				{
					ok = true;
					SimpleDialogManager.Instance.Exit();
				}, null);
				// Yields one frame at a time until the dialog's button sets ok, so the next
				// attempt waits for the player.
				while (!ok)
				{
					yield return 0;
				}
			}
		}
		Debug.Log("NetworkManager URL_API_BASE=[" + NetworkDefine.URL_API_BASE + "]");
		Debug.Log("NetworkManager CLIENT_TYPE=[" + NetworkDefine.CLIENT_TYPE + "]");
		Debug.Log("NetworkManager CLIENT_VERSION=[" + NetworkDefine.RevisionNumber + "]");
		// When the server reports a revision different from the built-in one, the server URLs are
		// cleared and the dialog's button opens the store URL.
		if (revision_number != NetworkDefine.RevisionNumber)
		{
			NetworkDefine.UrlApiServer = null;
			NetworkDefine.UrlAssetBundleServer = null;
			NetworkDefine.UrlWebServer = null;
			NetworkDefine.UrlMispServer = null;
			string msg = DataBase.TextDataManager.Change("NETWORK_MESSGE_ERROR_VERSION_ANDROID");
			SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, msg, delegate
			{
				Application.OpenURL(NetworkDefine.UrlStore);
			}, null);
			SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, DataBase.TextDataManager.Change("NETWORK_BUTTON_UPDATE_VERSION"));
		}
	}

	/// <summary>
	/// Also resets ProcessCount, because a Process coroutine stopped mid-request never reaches its
	/// decrement and would block every later request.
	/// </summary>
	public void StopAllProcesses()
	{
		StopAllCoroutines();
		ProcessCount = 0;
	}

	public void Send(object idnt, Callback callback, string url, byte[] param = null, string contentType = null, bool isBinaryReceive = false)
	{
		StartCoroutine(Process(new ReqWork(idnt, callback, url, param, contentType, isBinaryReceive)));
	}

	public void SendDelay(object idnt, Callback callback, string url, byte[] param = null, string contentType = null, bool isBinaryReceive = false)
	{
		// Waits 5 seconds before the request unless the NETWORK_SEND_DELAY_SECONDS game constant
		// gives another value.
		int intValue = 5;
		if (DataBase.GameConstants.ContainsId("NETWORK_SEND_DELAY_SECONDS"))
		{
			intValue = DataBase.GameConstants.Get("NETWORK_SEND_DELAY_SECONDS").intValue;
		}
		StartCoroutine(Process(new ReqWork(idnt, callback, url, param, contentType, isBinaryReceive, intValue)));
	}

	/// <summary>
	/// Runs one request: shows a loading display, builds the headers, starts the WWW, waits through
	/// ResponceCheckForTimeOutWWW, then clears the busy state and calls the callback. Exceptions
	/// thrown while the request is built are caught and stored as the error, so the callback still
	/// runs with success false.
	/// </summary>
	private IEnumerator Process(ReqWork reqWork)
	{
		Debug.Log("NetworkManager request idnt=" + reqWork.idnt + " url=[" + reqWork.url + "]");
		// Only one request may be in flight; a call made while ProcessCount is above zero throws,
		// naming both URLs.
		if (ProcessCount > 0)
		{
			throw new Exception("NetworkManager already access: [" + ProcessUrl + "] -> [" + reqWork.url + "]");
		}
		ProcessUrl = reqWork.url;
		ProcessCount++;
		if (Singleton<GameStateManager>.Instance.IsInGame)
		{
			LoadingManager.Instance.ShortLoadingDraw(true, true);
		}
		else
		{
			LoadingManager.Instance.TitleDataLoadDraw(true);
		}
		// The escaped URL, not reqWork.url, is what the prefix test and the hashed path use.
		string encodedUrl = Uri.EscapeUriString(reqWork.url);
		yield return 0;
		if (reqWork.delaySeconds > 0)
		{
			yield return new WaitForSeconds(reqWork.delaySeconds);
		}
		WWW www = null;
		try
		{
			if (debugForceErrorNetwork && (string.IsNullOrEmpty(debugForceErrorLimitIdnt) || debugForceErrorLimitIdnt.Equals(reqWork.idnt.GetType().Name)))
			{
				throw new Exception("DEBUG FORCE ERROR");
			}
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("User-Agent", NetworkDefine.USER_AGENT);
			dictionary.Add("Cache-Control", "no-cache");
			// NETWORK_KEEP_ALIVE: absent or non-zero gives Keep-Alive, zero gives close.
			if (DataBase.GameConstants.ContainsId("NETWORK_KEEP_ALIVE"))
			{
				if (DataBase.GameConstants.Get("NETWORK_KEEP_ALIVE").intValue != 0)
				{
					dictionary.Add("Connection", "Keep-Alive");
				}
				else
				{
					dictionary.Add("Connection", "close");
				}
			}
			else
			{
				dictionary.Add("Connection", "Keep-Alive");
			}
			// Only API-server requests get the session header and the request hash; other URLs are
			// sent with just the common headers.
			if (encodedUrl.StartsWith(NetworkDefine.UrlApiServer))
			{
				if (IsSession)
				{
					dictionary.Add("X-CT-SessionId", SessionId);
				}
				string key = KeyNetwork;
				// With UrlApiServer "base/" and encodedUrl "base/user/login", url becomes
				// "/user/login".
				string url = "/" + encodedUrl.Substring(NetworkDefine.UrlApiServer.Length);

				// The hash source is the path, the body decoded as UTF-8, the session id and the
				// network key, joined by single spaces with absent parts skipped: "/user/login
				// {"a":1} abc <key>" with a session, or "/user/login <key>" for a bodiless request
				// without one.
				string hashSource = url;
				if (reqWork.param != null)
				{
					string json = Encoding.UTF8.GetString(reqWork.param);
					hashSource = hashSource + " " + json;
				}
				if (IsSession)
				{
					hashSource = hashSource + " " + SessionId;
				}
				hashSource = hashSource + " " + key;
				if (debugForceErrorServer && (string.IsNullOrEmpty(debugForceErrorLimitIdnt) || debugForceErrorLimitIdnt.Equals(reqWork.idnt.GetType().Name)))
				{
					// Debug only: hashing an empty string in place of the real source gives a hash
					// that does not match the request.
					hashSource = string.Empty;
				}
				byte[] hash = Utility.CalcSha256(Encoding.UTF8.GetBytes(hashSource));
				string hashString = Utility.BytesToHexString(hash);
				dictionary.Add("X-CT-RequestHash", hashString);
			}
			if (reqWork.param == null)
			{
				www = new WWW(encodedUrl, null, dictionary);
			}
			else
			{
				// Bodies default to form-urlencoded, and Content-Length is the byte count of the
				// copied body.
				reqWork.contentType = ((reqWork.contentType != null) ? reqWork.contentType : "application/x-www-form-urlencoded");
				dictionary.Add("Content-Type", reqWork.contentType);
				dictionary.Add("Content-Length", reqWork.param.Length.ToString());
				www = new WWW(encodedUrl, reqWork.param, dictionary);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("NetworkManager request fail url=[" + reqWork.url + "] e=" + e);
			reqWork.error = e.ToString();
		}
		if (www == null)
		{
			if (reqWork.error == null)
			{
				reqWork.error = "www is null.";
			}
		}
		else
		{
			// The timeout is twice TIMEOUT_OPEN_STREAM, measured in Time.time by the check
			// coroutine.
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(reqWork, www, NetworkDefine.TIMEOUT_OPEN_STREAM * 2));

			if (www.error != null)
			{
				reqWork.error = www.error;
			}
		}
		// Success depends only on no error being recorded; an empty or null html still counts as
		// success.
		bool success = reqWork.error == null;
		if (www != null)
		{
			www.Dispose();
			www = null;
		}
		if (success)
		{
			Debug.Log("NetworkManager request success url=[" + reqWork.url + "]");
			Debug.Log("html=[" + reqWork.html + "]");
		}
		// The busy state and the loading display are cleared before the callback, so the callback
		// can start the next request without tripping the in-flight check.
		ProcessCount--;
		LoadingManager.Instance.DestroyObj();
		// A callback that returns true ends processing here; otherwise an error dialog follows,
		// except after a successful request that has no callback.
		if (reqWork.callback != null && reqWork.callback(reqWork.idnt, success, reqWork.html))
		{
			yield break;
		}
		string errmsg;
		if (success)
		{
			if (reqWork.callback == null)
			{
				yield break;
			}
			string strUserID = "-";
			string strSessionID = "-";
			strUserID = UserId.ToString();
			if (!string.IsNullOrEmpty(SessionId))
			{
				strSessionID = SessionId;
			}
 			// A response the callback rejected shows the generic error with code 19999, the user
 			// id (-1 when unknown) and the session id, or "-" when there is no session.
 			errmsg = string.Format(DataBase.TextDataManager.Change("NETWORK_MESSGE_ERROR_ETC"), 19999, strUserID, strSessionID);
		}
		else
		{
			errmsg = DataBase.TextDataManager.Change("NETWORK_MESSGE_ERROR_CONNECT");
		}
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, errmsg, ErrorCallback, null);
	}

	/// <summary>
	/// Polls each frame until the WWW finishes or timeout seconds of Time.time pass; a timeout
	/// records "Time out." and leaves html null. A finished response is either saved to disk
	/// (binary) or decoded as UTF-8 into html.
	/// </summary>
	private IEnumerator ResponceCheckForTimeOutWWW(ReqWork reqWork ,WWW www, float timeout)
	{
		float requestTime = Time.time;
		while (!www.isDone)
		{
			if (Time.time - requestTime >= timeout)
			{
				reqWork.error = "Time out.";
				break;
			}
			yield return null;
		}
		if (www.error != null)
		{
			reqWork.error = www.error;
		}
		else if (www.isDone)
		{
            if (reqWork.isBinaryReceive)
            {
                using (Stream stream = new MemoryStream(www.bytes))
                {
                    string hashname;
                    // The file name is the hex SHA-256 of the URL's UTF-16 bytes, so the same URL
                    // always writes to the same file in DocumentPath.
                    hashname = Utility.BytesToHexString(Utility.CalcSha256(Encoding.Unicode.GetBytes(reqWork.url)));
                    Utility.EasySave(DocumentPath, hashname, false, delegate(Stream st)
                    {
                        // Copies in 512 KiB chunks (512 × 1024 = 524288 bytes).
                        byte[] buffer = new byte[524288];
                        int readSize;
                        while ((readSize = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            st.Write(buffer, 0, readSize);
                        }
                        return true;
                    });
                    TimeSpan ticks = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // Server time is local UTC minus the stored gap, as seconds since the Unix
                    // epoch; when no time check is running the gap is zero and local time is used.
                    TimeSpan serverticks = DateTime.UtcNow - GetServerTimeGap - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // For binary responses html is built JSON rather than the body: result_code 0,
                    // that server time and the full path of the saved file.
                    reqWork.html = "{\"result_code\":0, \"time\":" + serverticks.TotalSeconds.ToString(CultureInfo.InvariantCulture) + ", \"path\":\"" + Path.Combine(DocumentPath, hashname) + "\", \"master_data_hash\":\"dummy\", \"operation_data_hash\":\"dummy\"}";
                    Debug.Log("ct : binary=[" + reqWork.html + "]");
                }
            }
            else
            {
                using (Stream stream = new MemoryStream(www.bytes))
                {
                    Encoding encoding = Encoding.UTF8;
                    StreamReader streamReader = new StreamReader(stream, encoding);
                    reqWork.html = streamReader.ReadToEnd();
                    Debug.Log("ct : html=[" + reqWork.html + "]");
                    streamReader.Close();
                }
            }
        }
	}

	/// <summary>
	/// Button action of the error dialog in Process: closes the dialog and returns to login.
	/// </summary>
	private void ErrorCallback()
	{
		SimpleDialogManager.Instance.Exit();
		Singleton<GameStateManager>.Instance.GotoLogin();
	}

	public void UpdateUiid()
	{
		Uiid = UiidUtility.Get();
		MyUiid = UiidUtility.GetMyUIID();

		Debug.Log("NetworkManager UIID=[" + Uiid + "]");
		Debug.Log("NetworkManager GetMyUIID=[" + MyUiid + "]");
	}

	public void UpdateUserId()
	{
		// Without a saved file user_id stays "-1", which parses to -1 and still clears the deleted
		// flag; a value that int.Parse rejects leaves UserId at -1 and the flag unchanged.
		string user_id = "-1";
		Utility.EasyLoad(Utility.GetPrivatePath(), USER_ID_SAVE_FILE, true, delegate (Stream stream)
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Binder = new StringOnlyBinder();
			user_id = (string)formatter.Deserialize(stream);
			return true;
		});
		try
		{
			UserId = int.Parse(user_id);
			userIdDeleted = false;
		}
		catch
		{
			UserId = -1;
		}
	}

	public void UpdateMasterDataPath()
	{
		// A missing file leaves the path empty.
		string master_path = string.Empty;
		Utility.EasyLoad(Utility.GetDocumentPath(), MASTER_PATH_SAVE_FILE, true, delegate (Stream stream)
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Binder = new StringOnlyBinder();
			master_path = (string)formatter.Deserialize(stream);
			return true;
		});
		MasterDataPath = master_path;
	}

	public void UpdateOperationDataPath()
	{
		string operation_path = string.Empty;
		Utility.EasyLoad(Utility.GetDocumentPath(), OPERATION_PATH_SAVE_FILE, true, delegate (Stream stream)
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Binder = new StringOnlyBinder();
			operation_path = (string)formatter.Deserialize(stream);
			return true;
		});
		OperationDataPath = operation_path;
	}

	/// <summary>
	/// The id is stored as its decimal string, which UpdateUserId reads back through
	/// StringOnlyBinder; the value in memory changes only when the save reports success.
	/// </summary>
	public bool SaveUserId(int user_id)
	{
		if (Utility.EasySave(Utility.GetPrivatePath(), USER_ID_SAVE_FILE, true, delegate (Stream stream)
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, user_id.ToString());
			return true;
		}))
		{
			UserId = user_id;
			userIdDeleted = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// As with the operation path, MasterDataPath changes only when the save succeeds.
	/// </summary>
	public bool SaveMasterDataPath(string path)
	{
		if (Utility.EasySave(Utility.GetDocumentPath(), MASTER_PATH_SAVE_FILE, true, delegate (Stream stream)
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, path);
			return true;
		}))
		{
			MasterDataPath = path;
			return true;
		}
		return false;
	}

	public bool SaveOperationDataPath(string path)
	{
		if (Utility.EasySave(Utility.GetDocumentPath(), OPERATION_PATH_SAVE_FILE, true, delegate (Stream stream)
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, path);
			return true;
		}))
		{
			OperationDataPath = path;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes all three saved files; the paths and _userId in memory stay as they are, and only
	/// UserId reads -1 afterwards.
	/// </summary>
	public void DeleteUserId()
	{
		Utility.EasyDelete(Utility.GetPrivatePath(), USER_ID_SAVE_FILE, true);
		Utility.EasyDelete(Utility.GetDocumentPath(), MASTER_PATH_SAVE_FILE, true);
		Utility.EasyDelete(Utility.GetDocumentPath(), OPERATION_PATH_SAVE_FILE, true);
		userIdDeleted = true;
	}

	public bool IsSession
	{
		get
		{
			// A null or empty SessionId means no session; EndSession sets it to empty.
			return !string.IsNullOrEmpty(SessionId);
		}
	}

	public void StartSession(string sessionId)
	{
		SessionId = sessionId;
		Debug.Log("NetworkManager StartSession");
	}

	public void EndSession()
	{
		SessionId = string.Empty;
		Debug.Log("NetworkManager EndSession");
	}

	/// <summary>
	/// The gap is subtracted from local UTC time to estimate server time in the binary-response
	/// path.
	/// </summary>
	public void StartServerTimeCheck(TimeSpan gap)
	{
		IsSererTimeCheck = true;
		GetServerTimeGap = gap;
		Debug.Log("NetworkManager StartServerTimeCheck gap=[" + gap + "]");
	}

	public void EndServerTimeCheck()
	{
		IsSererTimeCheck = false;
		GetServerTimeGap = default(TimeSpan);
		Debug.Log("NetworkManager EndServerTimeCheck");
	}

	/// <summary>
	/// Sets the id without saving it and without clearing the deleted flag, so UserId still reads
	/// -1 after DeleteUserId.
	/// </summary>
	public void ChangeUserId(int userId)
	{
		_userId = userId;
	}

}
