/*
 * Keeps a static instance that holds post text and a cancel callback. GetInstance turns the static
 * tweetEnable flag off and, when no instance exists, creates a bare GameObject carrying this
 * component; AddComponent runs Awake at once, so the new component is the one returned. On its
 * next Update, because tweetEnable is off, the component calls CancelCallback if one is set,
 * clears the instance and destroys its object. Open stores only the callback, and ForceOpen does
 * nothing.
 */
using UnityEngine;


public class SNSLinkManager : MonoBehaviour
{
	/// <summary>多重防止用のインスタンス</summary>
	private static SNSLinkManager instance;
	
	/// <summary>投稿内容の本文</summary>
	public string Body { get; private set; }

	/// <summary>投稿内容の文面</summary>
	public string Message { get; private set; }

	/// <summary>投稿内容につけるURL</summary>
	public string Url { get; private set; }

	/// <summary>キャンセルされた際に呼ばれるコールバック</summary>
	public System.Action CancelCallback { get; private set; }

	/// <summary>
	/// Read by SNSLinkPopup to move its buttons.
	/// </summary>
	public static bool IsForce { get; private set; }

	private static bool tweetEnable = false;

	void Awake()
	{
		// The most recently woken component becomes the instance.
		instance = this;
	}
	
	void Update()
	{
		// While tweetEnable is off, the component cancels and removes itself on its first frame.
		if(!tweetEnable)
		{
			if (CancelCallback != null)
			{
				CancelCallback();
			}

			instance = null;
			Destroy(gameObject);
			return;
		}

		// The Escape key cancels in the same way.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (CancelCallback != null)
			{
				CancelCallback();
			}

			instance = null;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// SNS投稿画面を開く
	/// </summary>
	/// <param name="body">本文</param>
	/// <param name="message">投稿の文面</param>
	/// <param name="url">本文につけるURL</param>
	/// <param name="cancelCallback">キャンセルされた場合に呼ばれるコールバック</param>
	public void Open(string body, string message, string url, System.Action cancelCallback=null)
	{
		CancelCallback = cancelCallback;
	}


	/// <summary>
	/// SNS投稿画面を開く（設定無視で強制的に開く）
	/// </summary>
	/// <param name="body">本文</param>
	/// <param name="message">投稿の文面</param>
	/// <param name="url">本文につけるURL</param>
	public static void ForceOpen(string body, string message, string url)
	{
	}

	/// <summary>
	/// インスタンスを取得する
	/// </summary>
	/// <returns>SNS投稿クラスのインスタンス</returns>
	public static SNSLinkManager GetInstance()
	{
		// The flag is static, so each call turns it off for every existing instance as well.
		tweetEnable = false;

		if (instance == null)
		{
			if (tweetEnable)
			{
				Object obj = Resources.Load("Dialog/SNSLinkPopup");
				Object.Instantiate(obj);
				obj = null;
				Resources.UnloadUnusedAssets();
			}
			else
			{
				GameObject gObj = new GameObject();
				gObj.AddComponent<SNSLinkManager>();
			}
		}

		return instance;
	}

	/// <summary>
	/// シングルトンのインスタンスを作成したかどうか取得する
	/// </summary>
	/// <returns>シングルトンのインスタンスが作成済みかどうか</returns>
	public static bool IsExists { 
		get { return instance != null; }
	}

	/// <summary>
	/// インスタンスを取得する
	/// </summary>
	public static SNSLinkManager Instance
	{
		// Each read goes through GetInstance, resets tweetEnable and may create a new object.
		get { return GetInstance(); }
	}
	
}
