/*
 * Scene entry point that starts the game data, picks the production layer, loads its assets, and
 * then forwards fixed, frame and late updates to that layer. Start waits for GameStateManager,
 * runs StartGame, and in its callback begins Initial for the ChampionsWin layer. The update
 * methods do nothing until Initial has set mIsFinishInitial, which the layer also reads through
 * IsFinishLoadingAsset.
 */
using UnityEngine;
using System.Collections;
using Network;

public class ProductionScene : MonoBehaviour
{
	public enum ProductionType
	{
		ChampionsWin = 0,
	}

	// Inspector項目
	[SerializeField]
	private GameObject mObjectSpawn;				// オブジェクト生成親
	[SerializeField]
	private ProductionBaseLayer[] mProductionLayers;// プロダクションレイヤー
	[SerializeField]
	private ProductionCamera mProductionCamera;		// プロダクションカメラ

	[Header("For Debug( リプレイする時には「Rキー」を押してください )")]
	public bool IsDebug;							// デバッグ用
	public int IsDebugState;							// デバッグ用

	// メンバー変数
	private ProductionBaseLayer mCurrentLayer;		// 再生プロダクションレイヤー
	private bool mIsFinishInitial;					// プロダクション読み込み終了フラグ
	private Animation	mCameraAnimation;			// カメラアニメーション

	private IEnumerator Start()
	{
		// The screen goes black at once through a zero-length fade out, and the back key callback
		// is cleared before waiting for scene load.
		FadeManager.Instance.FadeOut(0,null,false,true);
		//戻る無効
		GameStateManager.Instance.CallBackAndroidKey = null;

		// ゲームステートマネージャーの初期化待機
		while( !GameStateManager.Instance.IsFinishSceneLoad )
		{
			yield return true;
		}
		LoadingManager.Instance.SceneChangeLoadingDraw();
		
		//マスターデータDL,ユーザーデータDL,ユーザーデータ適用
		GameStateManager.Instance.StartGame(delegate ()
		{
			StartCoroutine(Initial(ProductionType.ChampionsWin));
		}, false, false);
	}

	// プロダクション読み込み呼び出し
	public IEnumerator Initial( ProductionType type )
	{
		mIsFinishInitial = false;

		// プロダクションレイヤー変更
		ChangeLayer( type );

		// Assets are loaded only after the layer's networking has finished.
		while( mCurrentLayer.IsNetworking() )
		{
			yield return true;
		}

		// プロダクション用アセット読み込み
		yield return StartCoroutine( mCurrentLayer.LoadAsset() );
		
		mIsFinishInitial = true;
	}

	private void FixedUpdate()
	{
		if( mCurrentLayer == null )
		{
			return;
		}
		if( !mIsFinishInitial )
		{
			return;
		}

		// 更新間隔取得
		float FixedDeltaTime = Time.fixedDeltaTime;

		// プロダクションレイヤー更新
		mCurrentLayer.LayerFixedUpdate( FixedDeltaTime );
	}

	void Update()
	{
		// Debug replay: re-runs the layer's Initial without reloading assets.
		if (IsDebug && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.R))
		{
			mCurrentLayer.Initial(this);
		}

		if( mCurrentLayer == null )
		{
			return;
		}
		if( !mIsFinishInitial )
		{
			return;
		}
		
		// 更新間隔取得
		float deltaTime = Time.deltaTime;
		
		// プロダクションレイヤー更新
		mCurrentLayer.LayerUpdate( deltaTime );
	}

	private void LateUpdate()
	{
		if( mCurrentLayer == null )
		{
			return;
		}
		if( !mIsFinishInitial )
		{
			return;
		}
		
		// 更新間隔取得
		float deltaTime = Time.deltaTime;
		
		// プロダクションレイヤー更新
		mCurrentLayer.LayerLateUpdate( deltaTime );
	}

	void OnDestroy()
	{
		if( mCurrentLayer == null )
		{
			return;
		}

		mCurrentLayer.Destroy();
	}
	
	// プロダクションレイヤーを変更
	private void ChangeLayer( ProductionType type )
	{
		// The enum value is the array index, so ChampionsWin (0) must be the first element of
		// mProductionLayers.
		mCurrentLayer = mProductionLayers[ (int)type ];
		mCurrentLayer.Initial(this);
	}

	public GameObject GetObjectSpawn()
	{
		return this.mObjectSpawn;
	}

	public ProductionCamera GetProductionCamera()
	{
		return this.mProductionCamera;
	}

	public bool IsFinishLoadingAsset()
	{
		return this.mIsFinishInitial;
	}
}
