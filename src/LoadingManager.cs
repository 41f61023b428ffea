/*
 * Keeps one persistent loading overlay. It is created from a Resources prefab on first request,
 * and any duplicate is destroyed in Awake. Each Draw method shows one style of loader by toggling
 * the title, short and scene-change children. The overloads that take isIgnoreDestroy also set a
 * static flag that makes DestroyObj do nothing outside the game state until DestroyForceObj clears
 * it. IsDrawing turns true on every Instance access and false when the overlay is destroyed.
 */
using UnityEngine;

/// <summary>
/// ローディングマネージャー
/// シングルトン
/// </summary>
public class LoadingManager : MonoBehaviour
{
	private const string PREFAB_PATH = "Dialog/LoadingManager";
	private static LoadingManager instance;	// インスタンス

	[SerializeField] private UILabel		LogLabel;				// ログの表示用ラベル
	[SerializeField] private TitleLoading	TitleLoading;			// タイトルローディング
	[SerializeField] private ShortLoading	ShortLoading;			// ショートローディング
	[SerializeField] private SceneChangeLoading SceneChangeLoading;	// シーンチェンジローディング
	[SerializeField] private UIRootScale	LoadingRootScale;		// ローディング用UIRootScale

	[Header("ローディング中にログを確認する為のフラグ")]
	[Header("※リリース時にフラグをfalseにするのを忘れない事")]
	[SerializeField] private bool 		isLogDraw = true;		// ログを表示する

	private string message = string.Empty; 	// 表示用メッセージ

	// プロパティ
	public static bool			mIgnoreDestroy = false;
	public static LoadingManager Instance
	{
		get
		{
			// Reading Instance counts as starting to draw, while GetInstance returns the same
			// object without setting the flag.
			IsDrawing = true;
			return GetInstance();
		}
	}

	// ローディング中かフラグ
	public static bool IsDrawing { private set; get; }

	/// <summary>
	/// 起動時の処理
	/// </summary>
	void Awake()
	{
		// すでにインスタンスがあるならば破棄
		if( instance != null )
		{
			// A second copy destroys itself, so instantiating the prefab again still leaves one
			// manager.
			Debug.Log("破棄");
			Destroy( this.gameObject );
			return;
		}
		
		// このゲームオブジェクトの削除を防止する
		DontDestroyOnLoad( this.gameObject );
		
		// インスタンスの取得
		instance = this;
		LogLabel.text = string.Empty;
	}

	/// <summary>
	/// ゲーム開始時の処理
	/// </summary>
	void Start()
	{
		LoadingRootScale.Setup();
	}

	//============================
	// メソッド
	//============================
	/// <summary>
	/// インスタンスの取得
	/// </summary>
	/// <returns>インスタンス</returns>
	public static LoadingManager GetInstance()
	{
		if( instance == null )
		{
			// Instantiate runs the new object's Awake, which sets instance, so the method returns
			// the fresh object. The prefab reference is dropped before UnloadUnusedAssets so the
			// local no longer holds it.
			Object lodingPrefab = Resources.Load (PREFAB_PATH);
			GameObject.Instantiate( lodingPrefab );
			Debug.Log("生成");
			lodingPrefab = null;
			Resources.UnloadUnusedAssets();
		}

		return instance;
	}

	/// <summary>
	/// ロード画面の窓を開く
	/// </summary>
	public void LoadingDraw()
	{
		Debug.Log("Loading...");
	}

	public void LoadingDraw(bool isIgnoreDestroy)
	{
		// This overload only sets the flag. The flag stays in effect for later DestroyObj calls
		// until another overload or DestroyForceObj changes it.
		mIgnoreDestroy = isIgnoreDestroy;
	}

	public void TitleDataLoadDraw()
	{
		// Title loading shows the short loader alongside the title loader and then starts the
		// bundle load.
		this.ShortLoading.gameObject.SetActive( true );
		this.SceneChangeLoading.gameObject.SetActive( false );
		this.TitleLoading.gameObject.SetActive( true );
		this.TitleLoading.LoadBundle();

	}
	public void TitleDataLoadDraw(bool isIgnoreDestroy)
	{
		mIgnoreDestroy = isIgnoreDestroy;

		this.ShortLoading.gameObject.SetActive( true );
		this.SceneChangeLoading.gameObject.SetActive( false );
		this.TitleLoading.gameObject.SetActive( true );
		this.TitleLoading.LoadBundle();
	}

	//ショートローディング
	public void ShortLoadingDraw(bool isBoxColliderEnable = true)
	{
		this.TitleLoading.gameObject.SetActive( false );
		this.SceneChangeLoading.gameObject.SetActive( false );
		this.ShortLoading.gameObject.SetActive( true );
		// The sprite blocker stays off, and isBoxColliderEnable controls only the invisible
		// collider that blocks outside touches.
		this.ShortLoading.DisabledAreaEnable = false;
		this.ShortLoading.DisabledAreaNonSpriteEnable = isBoxColliderEnable;
	}
	//ショートローディング
	public void ShortLoadingDraw(bool isBoxColliderEnable ,bool isIgnoreDestroy)
	{
		mIgnoreDestroy = isIgnoreDestroy;

		this.TitleLoading.gameObject.SetActive( false );
		this.SceneChangeLoading.gameObject.SetActive( false );
		this.ShortLoading.gameObject.SetActive( true );
		this.ShortLoading.DisabledAreaEnable = false;
		this.ShortLoading.DisabledAreaNonSpriteEnable = isBoxColliderEnable;
	}
	//シーンチェンジ時のローディング
	public void SceneChangeLoadingDraw()
	{
		this.TitleLoading.gameObject.SetActive( false );
		this.ShortLoading.gameObject.SetActive( false );
		this.SceneChangeLoading.gameObject.SetActive( true );
		this.SceneChangeLoading.Setup();
	}
	//シーンチェンジ時のローディング
	public void SceneChangeLoadingDraw(bool isIgnoreDestroy)
	{
		mIgnoreDestroy = isIgnoreDestroy;

		this.TitleLoading.gameObject.SetActive( false );
		this.ShortLoading.gameObject.SetActive( false );
		this.SceneChangeLoading.gameObject.SetActive( true );
		this.SceneChangeLoading.Setup();
	}

	/// <summary>
	/// ロード画面の窓を閉じる
	/// </summary>
	public void DestroyObj()
	{
		// With the flag set, closing is skipped unless GameStateManager reports being in game. A
		// flagged loader outside the game stays up until DestroyForceObj is called.
		if(mIgnoreDestroy && !Singleton<GameStateManager>.Instance.IsInGame)
		{
			return;
		}

		// IsDrawing stays true when nothing is destroyed.
		if( instance != null )
		{
			IsDrawing = false;
			Debug.Log("破棄");
			Destroy( this.gameObject );
		}
	}
	
	/// <summary>
	/// バグ対策用強制消し
	/// </summary>
	public void DestroyForceObj()
	{
		mIgnoreDestroy = false;
		DestroyObj();
	}
}
