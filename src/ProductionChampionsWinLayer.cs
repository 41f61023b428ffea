/*
 * Plays the championship victory cut-scene and then the final-result flow, run as a state machine
 * from the scene's fixed update. Initial picks the players to spawn, either from the previous
 * championship result or from the user's first team, and LoadAsset loads the trophy. LayerUpdate
 * holds back the first state until loading is done and the frame rate has settled. The states then
 * run in order: start, set up players, camera and trophy, play each production entry for its play
 * time, fade to a detail view that runs the result flow, and finally fade out and change scene
 * depending on whether a championship is current.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using StateMachine;

public class ProductionChampionsWinLayer : ProductionBaseLayer
{
	// メンバー定数
	private readonly string CAMERA_PATH_FORMAT = "ProductionScene/ChampionsWin/Camera/camera_{0}";
	/// <summary>
	/// {0:D2} pads the number to two digits, so 3 gives monitor_03, while the camera path format
	/// inserts the number unpadded.
	/// </summary>
	private readonly string SCREEN_TEXTURE_PATH_FORMAT = "ProductionScene/ChampionsWin/Texture/monitor_{0:D2}";
	
	/// <summary>
	/// Slot numbers for the ten spawned players. They index mCreatePlayerIds and
	/// mCreatePlayerShoesImageIds, whose element 0 is a -1 placeholder, so starters occupy 1 to 5
	/// and substitutes 6 to 10. They are also the keys of the sequence dictionary in
	/// CreateSequenceData.
	/// </summary>
	private const int STARTING_MEMBER_1 = 1;
	private const int STARTING_MEMBER_2 = 2;
	private const int STARTING_MEMBER_3 = 3;
	private const int STARTING_MEMBER_4 = 4;
	private const int STARTING_MEMBER_5 = 5;
	private const int SUB_MEMBER_1 = 6;
	private const int SUB_MEMBER_2 = 7;
	private const int SUB_MEMBER_3 = 8;
	private const int SUB_MEMBER_4 = 9;
	private const int SUB_MEMBER_5 = 10;

	/// <summary>
	/// State values dispatched by LayerFixedUpdate; while the state is STATE_NONE no state handler
	/// runs.
	/// </summary>
	private const int STATE_NONE = 0;

	private const int STATE_START_INITIAL = 1;	// プロダクション情報初期化フェーズ
	private const int STATE_START_ACTION = 2;	// カメラ＆キャラクター初期化フェーズ
	private const int STATE_IN_ACTION = 3;		// カメラ＆キャラクター演出中フェーズ
	private const int STATE_FINISH_ACTION = 4;	// カメラ＆キャラクター終了後フェーズ
	/// <summary>
	/// Detail phase: a fixed, slowly turning camera while the result flow plays.
	/// </summary>
	private const int STATE_EXPLAIN_DETAIL = 5;
	private const int STATE_END = 6;	// プロダクション終了フェーズ

	// Inspector設定項目
	[SerializeField]
	private RENLEZA.Championship.FinalResult.Flow	mChampionsFlow;
	/// <summary>
	/// Started in loop play by the camera's start callback and stopped again in Initial.
	/// </summary>
	[SerializeField]
	private ParticleObject[] mParticles;

	// メンバー変数
	private GameObject mChampionsTrophy;
	/// <summary>
	/// Timer, frame count, fallback seconds and start flag together gate the first state change in
	/// LayerUpdate; LoadAsset resets all four.
	/// </summary>
	private Util.FTimer mTimer;
	private int mFrameCount;
	private float mOverTime;
	private bool mIsStateStart;
	
	private MessageChampionshipGetDetail mChampionsipGet;

	/// <summary>
	/// Called by ProductionScene.ChangeLayer before assets load, and again by the scene's debug R
	/// key for a replay.
	/// </summary>
	public override void Initial(ProductionScene scene)
	{
		// プロダクションシーン参照代入
		base.Initial(scene);

		// Fallback values for when there is no previous result. With an empty list,
		// CreatePlayerIdList takes the team id from the user instead, so this 1 is then not used.
		int origin_team_id = 1;
		List<UserPlayerData> playerIdList = new List<UserPlayerData>();
		ChampionshipPreviousResultData champion_result = GameStateManager.Instance.ChampionshipPreviousResult;
		if (champion_result != null && champion_result.champion_result != null)
		{
			playerIdList = champion_result.champion_result.user_players;
			origin_team_id = champion_result.champion_result.original_team_id;
		}
		CreatePlayerIdList(playerIdList, origin_team_id);

		// パーティクル状態初期化
		ResetParticles();

		// Resets the world rotation that the detail phase turns and re-enables the camera
		// animation it switches off, so a replay starts from the same view.
		mProductionScene.GetProductionCamera().SetWorldRotation(Quaternion.identity);
		mProductionScene.GetProductionCamera().SetActiveCameraAnimation(true);

		// 各ファイル読み込みパス代入
		this.mLoadCameraPathFormat = CAMERA_PATH_FORMAT;
		this.mLoadScreenTextureFormat = SCREEN_TEXTURE_PATH_FORMAT;

		// デバッグ用
		if (mProductionScene.IsDebug)
		{
			// In debug mode the first state is set at once, without waiting for loading or the
			// frame-rate check.
			ChangeState(STATE_START_INITIAL);
		}

		mChampionsFlow.Initialize();
	}

	/// <summary>
	/// Runs as a coroutine from ProductionScene.Initial. The trophy is loaded before the base
	/// assets, and the start gate's timer and counters are reset only after the base load finishes,
	/// so loading time counts toward neither the frame-rate check nor the 10 second fallback.
	/// </summary>
	public override IEnumerator LoadAsset()
	{
		LoadingManager.Instance.SceneChangeLoadingDraw();
		// トロフィーロード
		mChampionsTrophy = ResourceManager.Instance.LoadChampionsTrophy();

		yield return StartCoroutine(base.LoadAsset());
		mTimer = new Util.FTimer();
		mTimer.Start();
		mIsStateStart = false;
		mFrameCount = 0;
		mOverTime = 0;
	}

	/// <summary>
	/// Runs the current state's handler once per fixed tick with the fixed delta time;
	/// ProductionScene calls this only after loading has finished.
	/// </summary>
	public override void LayerFixedUpdate( float time )
	{
		switch( mCurrentState )
		{
		case STATE_NONE:			break;
		case STATE_START_INITIAL:	ProcStateStart( time );			break;
		case STATE_START_ACTION:	ProcStateStartAction( time );	break;
		case STATE_IN_ACTION:		ProcStateInAction( time );		break;
		case STATE_FINISH_ACTION:	ProcStateFinishAction( time );	break;
		case STATE_EXPLAIN_DETAIL:	ProcStateExplainDetail( time );	break;
		case STATE_END:				ProcStateEnd( time );			break;
		};
	}

	/// <summary>
	/// Per-frame update; until the first state has been started it runs only the start gate and
	/// skips the base update.
	/// </summary>
	public override void LayerUpdate( float time )
	{
		// デバッグ用
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space))
		{
			ChangeState(STATE_EXPLAIN_DETAIL);
		}

		// Start gate: measure the frame rate in windows of at least 0.2 s and start once it
		// reaches the stable frame rate, or after 10 s of waiting in any case.
		if (!mIsStateStart)
		{
			// ローディングが完了したら処理開始
			if (!mProductionScene.IsFinishLoadingAsset())
			{
				return;
			}

			mFrameCount++;
			if (null != mTimer)
			{
				float timer = mTimer.GetElapsedTime();
				if (timer >= 0.2f)
				{
					// Example: 13 frames over 0.21 s gives about 62 fps; whether that passes
					// depends on CutSceneDefine.GetStableFrame.
					float fps = mFrameCount / timer;
					if (fps >= CutSceneDefine.GetStableFrame())
					{
						ChangeState(STATE_START_INITIAL);
						mIsStateStart = true;
					}
					// Each window restarts the timer and frame count, so one slow window does not
					// drag down later ones.
					mTimer.Start();
					mFrameCount = 0;
				}
				// Accumulated from Time.deltaTime rather than the passed time, and counted only
				// once loading is done. This check is separate from the fps test, so a device that
				// never reaches the stable rate still starts.
				mOverTime += Time.deltaTime;
				if (mOverTime >= 10.0f)
				{
					ChangeState(STATE_START_INITIAL);
					mIsStateStart = true;
				}
			}

			return;
		}
		
		base.LayerUpdate( time );
	}

	public override void LayerLateUpdate( float time )
	{
		base.LayerLateUpdate( time );
	}
	
	/// <summary>
	/// On the first production entry only, this removes the loading display, fades in over 1 s,
	/// stops the BGM and plays the victory jingle; later entries skip all of that. The following
	/// tick moves on to setup, so this state lasts two fixed ticks.
	/// </summary>
	private void ProcStateStart( float time )
	{
		if( mStep == 0 )
		{
			if( mProductionDataIndex == 0 )
			{
				// AssetBundle設定解除
				LoadingManager.Instance.DestroyObj();
				
				// フェードイン
				FadeManager.Instance.FadeIn( 1.0f, null, false, true );
				
				// BGM・SE停止
				SoundManager.instance.StopBgm();
				
				// SE再生
				SoundManager.instance.PlayJingle( SOUND_LIST.JINGLE.CHAMPION_FINAL_WIN.GetLabel() );
			}
			
			mStep = 1;
		}
		else if( mStep == 1 )
		{
			ChangeState(STATE_START_ACTION);
		}
	}
	
	/// <summary>
	/// Sets up the current production entry within a single tick, then goes to STATE_IN_ACTION.
	/// </summary>
	private void ProcStateStartAction( float time )
	{
		// デバッグ用
		if( mProductionScene.IsDebug )
		{
			// IsDebugState is one-based: a value of 1 plays entry 0.
			mProductionDataIndex = mProductionScene.IsDebugState - 1;
		}

		// Motion is reset first, then the trophy is parented to starting member 1's hand. Next the
		// players are initialised from the entry's sequence dictionary and started. Finally the
		// camera is initialised with the particle callback and set to the animation named by the
		// one-based entry number, e.g. "1" for entry 0.
		ResetMotion();

		// トロフィー生成
		AttachTrophy();

		// カメラ＆キャラクター初期化
		InitialPlayers( mProductionSceneDatas[ mProductionDataIndex ].ProductionSequenceDatas );

		// キャラクター演出開始
		StartActionPlayers();

		// カメラ初期化
		mProductionScene.GetProductionCamera().Initial( CallbackParticleStart );

		// カメラ演出設定
		mProductionScene.GetProductionCamera().ChangeCameraAnimation( (mProductionDataIndex + 1).ToString() );
		
		ChangeState(STATE_IN_ACTION);
	}

	/// <summary>
	/// Adds the tick to mTime and, outside debug mode, leaves for STATE_FINISH_ACTION once mTime
	/// reaches the entry's PlayTime; in debug mode the entry plays until changed by hand. The base
	/// fixed update runs on every tick, including the one that changes state, so the sequences keep
	/// playing.
	/// </summary>
	private void ProcStateInAction( float time )
	{
		if( mStep == 0 )
		{
			// プロダクション演出時間加算
			mTime += time;

			// 演出終了確認
			if( mTime >= mProductionSceneDatas[ mProductionDataIndex ].PlayTime && !mProductionScene.IsDebug )
			{
				ChangeState(STATE_FINISH_ACTION);
			}
		}

		// 演出再生
		base.LayerFixedUpdate( time );
	}

	/// <summary>
	/// Advances to the next production entry. With the single entry built in CreateSequenceData,
	/// the index goes from 0 to 1, which equals Count, so the fade-out path is taken.
	/// </summary>
	private void ProcStateFinishAction( float time )
	{
		if( mStep == 0 )
		{
			// プロダクションデータ番号を加算
			mProductionDataIndex++;

			// 配列店数確認
			if( mProductionDataIndex >= mProductionSceneDatas.Count )
			{
				// フェードアウト
				FadeManager.Instance.FadeOut( 1.0f, delegate()
				{
					ChangeState(STATE_EXPLAIN_DETAIL);
				}, false, true );
				
				// Setting mStep to 1 keeps the fade from being restarted on each tick while it
				// runs; the state changes only in the fade's callback.
				mStep = 1;
			}
			else
			{
				// More entries remain: go back to the start state, which skips the fade and jingle
				// because the index is no longer 0.
				ChangeState(STATE_START_INITIAL);
			}
		}
	}

	/// <summary>
	/// Step 0 fixes the camera in one tick and fades in over 2 s. Step 1 turns the world camera
	/// each tick, starts the result flow once via mSubStep and waits for it to finish. Step 2 ends
	/// the production.
	/// </summary>
	private void ProcStateExplainDetail( float time )
	{
		switch (mStep)
		{
		case 0:
			// Turns off the camera animation before setting a fixed field of view, position and
			// rotation; Initial turns it back on for a replay.
			mProductionScene.GetProductionCamera().SetActiveCameraAnimation(false);
			mProductionScene.GetProductionCamera().SetFieldOfViewCamera(60);
			mProductionScene.GetProductionCamera().SetPositionCamera(new Vector3(0, 5.2f, -13.5f));
			mProductionScene.GetProductionCamera().SetRotationCamera(Quaternion.Euler(-28.57f, -3.65f, 0));
			mProductionScene.GetProductionCamera().SetWorldRotation(Quaternion.Euler(0, -80, 0));
			FadeManager.Instance.FadeIn(2f, null, false, true);
			SoundManager.instance.PlayBgm(3, true);
			SoundManager.instance.StopJingle();
			mStep += 1;
			break;
		case 1:
			mTime += time;
			// Rotation per tick is -5 times the tick length, e.g. -0.1 for a 0.02 s fixed step.
			mProductionScene.GetProductionCamera().RotationWorldCamera(-5.0f * time);
			if (mSubStep == 0)
			{
				mChampionsFlow.BeginFlow();
				mSubStep = 1;
			}
			else if (mSubStep == 1 && mChampionsFlow.IsFinished)
			{
				// Moves on only after the flow has begun and reports finished, so this step waits
				// as long as the flow runs.
				mStep += 1;
			}
			break;
		case 2:
			ChangeState(STATE_END);
			break;
		}
	}
	
	/// <summary>
	/// Fades out over 1 s and changes scene in the callback: to the top scene when there is no
	/// current championship, otherwise to the play-off scene. mStep is set to 1 so the fade is
	/// started only once.
	/// </summary>
	private void ProcStateEnd( float time )
	{
		if( mStep == 0 )
		{
			// フェードアウト
			FadeManager.Instance.FadeOut( 1.0f, delegate()
			{
				// シーン遷移
				GameStateManager gsm = GameStateManager.Instance;
				if (gsm.CurrentChampionship == null) 
				{
					gsm.GotoScene(GameScene.Top, false);
				}
				else
				{
					gsm.GotoScene(GameScene.PlayOff, false);
				}
			}, false, true );

			mStep = 1;
		}
	}
	
	/// <summary>
	/// Passed to the production camera's Initial in ProcStateStartAction; starts every particle in
	/// loop play.
	/// </summary>
	private void CallbackParticleStart()
	{
		// パーティクル再生
		for( int i = 0; i < mParticles.Length; ++i )
		{
			mParticles[ i ].PlayForLoop();
		}
	}

	/// <summary>
	/// Stops every particle; called from Initial so a replay starts without particles.
	/// </summary>
	private void ResetParticles()
	{
		// パーティクル停止
		for( int i = 0; i < mParticles.Length; ++i )
		{
			mParticles[ i ].StopForLoop( true );
		}
	}

	/// <summary>
	/// Parents the trophy to starting member 1's hand and zeroes its local transform, so it sits
	/// exactly at the hand. LoadAsset must have loaded mChampionsTrophy, and GetBasketPlayer must
	/// return a player for slot 1 at this point.
	/// </summary>
	private void AttachTrophy()
	{
		mChampionsTrophy.transform.parent = GetBasketPlayer( STARTING_MEMBER_1 ).GetHandObject().transform;
		mChampionsTrophy.transform.localPosition = Vector3.zero;
		mChampionsTrophy.transform.localScale = Vector3.one;
		mChampionsTrophy.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Fills the spawn id arrays so that index i holds the player for slot i, with element 0 a -1
	/// placeholder.
	/// </summary>
	private void CreatePlayerIdList(List<UserPlayerData> playerIdList, int originTeamId)
	{
		// The user's first team; only the fallback branch below uses it.
		UserTeamData team = GameStateManager.Instance.UserTeams.Value[0];

		if (playerIdList.Count != 0)
		{
			// From the previous result: one slot per listed player, e.g. 10 players give arrays of
			// length 11, and the result's team id is kept.
			mCreatePlayerIds = new int[playerIdList.Count + 1];
			mCreatePlayerShoesImageIds = new int[playerIdList.Count + 1];
			mCreatePlayerIds[0] = -1;
			for (int cnt = 0; cnt < playerIdList.Count; ++cnt)
			{
				mCreatePlayerIds[cnt + 1] = playerIdList[cnt].player_id;
				mCreatePlayerShoesImageIds[cnt + 1] = PlayerDataUtility.GetUserPlayerFromShoesImageID(playerIdList[cnt]);
			}
			mOriginTeamId = originTeamId;
		}
		else
		{
			// No result players: use the user's first team, repeating its five players so both the
			// starting slots 1 to 5 and the substitute slots 6 to 10 are filled; the team id comes
			// from the user.
			mCreatePlayerIds = new int[]
			{
				-1,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id1).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id2).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id3).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id4).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id5).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id1).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id2).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id3).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id4).player_id,
				PlayerDataUtility.GetUserPlayerData(team.user_player_id5).player_id,
			};
			mCreatePlayerShoesImageIds = new int[]
			{
				-1,
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id1)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id2)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id3)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id4)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id5)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id1)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id2)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id3)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id4)),
				PlayerDataUtility.GetUserPlayerFromShoesImageID(PlayerDataUtility.GetUserPlayerData(team.user_player_id5)),
			};
			
			mOriginTeamId = GameStateManager.Instance.User.Value.original_team_id;
		}
	}

	/// <summary>
	/// Builds the single production entry. Its dictionary maps each slot constant to that player's
	/// list of cut-scene sequence steps, and each step repeats the slot as its fourth argument.
	/// </summary>
	protected override void CreateSequenceData()
	{
		mProductionSceneDatas = new List<ProductionSceneData>()
		{
			new ProductionSceneData( 1, 16.0f, new Dictionary<int, List<CutSceneSequenceData>>(){ {
				STARTING_MEMBER_1, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -2.7f, 0f, 0.01f, STARTING_MEMBER_1, 1, 0, 1, 1, 0f, 0f, 0f, 90.0f, 10.0f, 0f, 0f, 0f, 1, 2, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -2.7f, 0f, 0.01f, STARTING_MEMBER_1, 1, 9, 9, 1, 0f, 0f, 0f, 90.0f, 2f, 0f, 0f, 0f, 1, 5, 0, 20f, 150f, 10f ),
				  new CutSceneSequenceData( -2.7f, 0f, 0.01f, STARTING_MEMBER_1, 1, 9, 9, 1, 0f, 0f, 0f, 90.0f, 3f, 0f, 0f, 0f, 1, 5, 0, 20f, 60f, 0f ),
				  new CutSceneSequenceData( -2.7f, 0f, 0.01f, STARTING_MEMBER_1, 1, 9, 9, 1, 0f, 0f, 0f, 90.0f, 1.0f, 0f, 0f, 0f, 1, 5, 0, 40f, 90f, 0f ),
				  new CutSceneSequenceData( -2.7f, 0f, 0.01f, STARTING_MEMBER_1, 1, 9, 10, 3, 0f, 0f, 0f, 90.0f, 1.5f, 0f, 0f, 0f, 1, 5, 0, -35f, 90f, 0f ),
				  new CutSceneSequenceData( -2.7f, 0f, 0.01f, STARTING_MEMBER_1, 1, 9, 10, 3, 0f, 0f, 0f, 90.0f, 10f, 0f, 0f, 0f, 1, 5, 0, -35f, 90f, 0f ),
				}
			}, {
				STARTING_MEMBER_2, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -2.9f, 0f,  -1.31f, STARTING_MEMBER_2, 1, 0, 1, 1, 0f, 0f, 0f, 30.0f, 0f, 0f, 0f, 0f, 1, 2, 6, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -2.9f, 0f,  -1.31f, STARTING_MEMBER_2, 1, 9, 6, 3, 0f, 0f, 0f, 30.0f, 6.35f, 0f, 0f, 0f, 1, 5, 0, 20f, 20f, 0f ),
				  new CutSceneSequenceData( -2.9f, 0f,  -1.31f, STARTING_MEMBER_2, 1, 9, 7, 3, 0f, 0f, 0f, 30.0f, 5f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -2.9f, 0f,  -1.31f, STARTING_MEMBER_2, 1, 9, 7, 3, 0f, 0f, 0f, 30.0f, 10f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				}
			}, {
				STARTING_MEMBER_3, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -2.91f, 0f, 1.36f, STARTING_MEMBER_3, 1, 0, 1, 1, 0f, 0f, 0f, 150.0f, 0f, 0f, 0f, 0f, 1, 2, 2, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -2.91f, 0f, 1.36f, STARTING_MEMBER_3, 1, 9, 6, 3, 0f, 0f, 0f, 150.0f, 4f, 0f, 0f, 0f, 1, 5, 0, 20f, 200f, 0f ),
				  new CutSceneSequenceData( -2.91f, 0f, 1.36f, STARTING_MEMBER_3, 1, 9, 6, 3, 0f, 0f, 0f, 150.0f, 2.1f, 0f, 0f, 0f, 1, 5, 0, 20f, 140f, 0f ),
				  new CutSceneSequenceData( -2.91f, 0f, 1.36f, STARTING_MEMBER_3, 1, 9, 7, 3, 0f, 0f, 0f, 150.0f, 2f, 0f, 0f, 0f, 1, 5, 0, -30f, 140f, 0f ),
				  new CutSceneSequenceData( -2.91f, 0f, 1.36f, STARTING_MEMBER_3, 1, 9, 7, 3, 0f, 0f, 0f, 150.0f, 10f, 0f, 0f, 0f, 1, 5, 0, -30f, 140f, 0f ),
				}
			}, {
				STARTING_MEMBER_4, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 0, 1, 1, 0f, 0f, 0f, 60.0f, 0f, 0f, 0f, 0f, 1, 2, 8, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 9, 6, 3, 0f, 0f, 0f, 60.0f, 5.0f, 0f, 0f, 0f, 1, 5, 0, 10f, 30f, 0f ),
				  new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 9, 6, 3, 0f, 0f, 0f, 60.0f, 1.43f, 0f, 0f, 0f, 1, 5, 0, 15f, 60f, 0f ),
				  new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 9, 3, 3, 0f, 0f, 0f, 60.0f, 0.8f, 0f, 0f, 0f, 1, 4, 0, -30f, 75f, 0f ),
				  new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 9, 8, 3, 0f, 0f, 0f, 60.0f, 1f, 0f, 0f, 0f, 1, 4, 0, -30f, 60f, 0f ),
				  new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 9, 3, 3, 0f, 0f, 0f, 60.0f, 0.8f, 0f, 0f, 0f, 1, 4, 0, -30f, 60f, 0f ),
				  new CutSceneSequenceData( -3.78f, 0f, -0.69f, STARTING_MEMBER_4, 1, 9, 8, 3, 0f, 0f, 0f, 60.0f, 10f, 0f, 0f, 0f, 1, 4, 0, -30f, 60f, 0f ),
				}
			}, {
				STARTING_MEMBER_5, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 0, 1, 1, 0f, 0f, 0f, 120.0f, 1.2f, 0f, 0f, 0f, 1, 2, 2, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 9, 6, 3, 0f, 0f, 0f, 120.0f, 3f, 0f, 0f, 0f, 1, 5, 0, 0f, 200f, 0f ),
				  new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 9, 6, 3, 0f, 0f, 0f, 120.0f, 3.2f, 0f, 0f, 0f, 1, 5, 0, 0f, 120f, 0f ),
				  new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 9, 3, 3, 0f, 0f, 0f, 120.0f, 0.8f, 0f, 0f, 0f, 1, 5, 0, -30f, 110f, 0f ),
				  new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 9, 7, 3, 0f, 0f, 0f, 120.0f, 1.0f, 0f, 0f, 0f, 1, 5, 0, -30f, 110f, 0f ),
				  new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 9, 3, 3, 0f, 0f, 0f, 120.0f, 0.8f, 0f, 0f, 0f, 1, 5, 0, -30f, 110f, 0f ),
				  new CutSceneSequenceData( -3.84f, 0f, 1.09f, STARTING_MEMBER_5, 1, 9, 7, 3, 0f, 0f, 0f, 120.0f, 2f, 0f, 0f, 0f, 1, 5, 0, -20f, 110f, 0f ),
				}
			}, {
				SUB_MEMBER_1, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -3.66f, 0f, -2.5f, SUB_MEMBER_1, 1, 0, 1, 1, 0f, 0f, 0f, 35.0f, 2f, 0f, 0f, 0f, 1, 2, 2, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.66f, 0f, -2.5f, SUB_MEMBER_1, 1, 1, 1, 1, 0f, 0f, 0f, 35.0f, 5f, 0f, 0f, 0f, 1, 5, 0, 10f, -20f, 0f ),
				  new CutSceneSequenceData( -3.66f, 0f, -2.5f, SUB_MEMBER_1, 1, 1, 1, 1, 0f, 0f, 0f, 35.0f, 1.3f, 0f, 0f, 0f, 1, 5, 0, 10f, 20f, 0f ),
				  new CutSceneSequenceData( -3.66f, 0f, -2.5f, SUB_MEMBER_1, 1, 9, 7, 3, 0f, 0f, 0f, 35.0f, 2f, 0f, 0f, 0f, 1, 5, 0, -30f, 35f, 0f ),
				  new CutSceneSequenceData( -3.66f, 0f, -2.5f, SUB_MEMBER_1, 1, 9, 7, 3, 0f, 0f, 0f, 35.0f, 10f, 0f, 0f, 0f, 1, 5, 0, -30f, 0f, 0f ),
				}
			}, {
				SUB_MEMBER_2, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -3.49f, 0f, 2.58f, SUB_MEMBER_2, 1, 0, 1, 1, 0f, 0f, 0f, 150.0f, 0.8f, 0f, 0f, 0f, 1, 2, 2, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.49f, 0f, 2.58f, SUB_MEMBER_2, 1, 9, 6, 3, 0f, 0f, 0f, 150.0f, 5f, 0f, 0f, 0f, 1, 5, 0, 0f, 180f, 0f ),
				  new CutSceneSequenceData( -3.49f, 0f, 2.58f, SUB_MEMBER_2, 1, 9, 6, 3, 0f, 0f, 0f, 150.0f, 1.25f, 0f, 0f, 0f, 1, 2, 1, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.49f, 0f, 2.58f, SUB_MEMBER_2, 1, 9, 8, 3, 0f, 0f, 0f, 150.0f, 2f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.49f, 0f, 2.58f, SUB_MEMBER_2, 1, 9, 3, 3, 0f, 0f, 0f, 150.0f, 0.8f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -3.49f, 0f, 2.58f, SUB_MEMBER_2, 1, 9, 7, 3, 0f, 0f, 0f, 150.0f, 10f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				}
			}, {
				SUB_MEMBER_3, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -4.78f, 0f, 0.31f, SUB_MEMBER_3, 1, 0, 1, 1, 0f, 0f, 0f, 110f, 0f, 0f, 0f, 0f, 1, 5, 0, 0f, 90f, 0f ),
				  new CutSceneSequenceData( -4.78f, 0f, 0.31f, SUB_MEMBER_3, 1, 9, 6, 3, 0f, 0f, 0f, 110f, 6.45f, 0f, 0f, 0f, 1, 5, 0, 15f, 90f, 0f ),
				  new CutSceneSequenceData( -4.78f, 0f, 0.31f, SUB_MEMBER_3, 1, 9, 7, 3, 0f, 0f, 0f, 110f, 2f, 0f, 0f, 0f, 1, 5, 0, -35f, 90f, 0f ),
				  new CutSceneSequenceData( -4.78f, 0f, 0.31f, SUB_MEMBER_3, 1, 9, 7, 3, 0f, 0f, 0f, 110f, 10f, 0f, 0f, 0f, 1, 5, 0, -35f, 90f, 0f ),
				}
			}, {
				SUB_MEMBER_4, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -4.48f, 0f, -1.74f, SUB_MEMBER_4, 1, 0, 1, 1, 0f, 0f, 0f, 40f, 0f, 0f, 0f, 0f, 1, 2, 3, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.48f, 0f, -1.74f, SUB_MEMBER_4, 1, 9, 6, 3, 0f, 0f, 0f, 40f, 6.25f, 0f, 0f, 0f, 1, 5, 0, 10f, 45f, 0f ),
				  new CutSceneSequenceData( -4.48f, 0f, -1.74f, SUB_MEMBER_4, 1, 9, 3, 3, 0f, 0f, 0f, 40f, 0.8f, 0f, 0f, 0f, 1, 4, 0, -30f, 75f, 0f ),
				  new CutSceneSequenceData( -4.48f, 0f, -1.74f, SUB_MEMBER_4, 1, 9, 7, 3, 0f, 0f, 0f, 40f, 1f, 0f, 0f, 0f, 1, 4, 0, -30f, 60f, 0f ),
				  new CutSceneSequenceData( -4.48f, 0f, -1.74f, SUB_MEMBER_4, 1, 9, 3, 3, 0f, 0f, 0f, 40f, 0.8f, 0f, 0f, 0f, 1, 4, 0, -30f, 75f, 0f ),
				  new CutSceneSequenceData( -4.48f, 0f, -1.74f, SUB_MEMBER_4, 1, 9, 7, 3, 0f, 0f, 0f, 40f, 10f, 0f, 0f, 0f, 1, 5, 0, -30f, 40f, 0f ),
				}
			}, {
				SUB_MEMBER_5, new List<CutSceneSequenceData>()
				{ new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 0, 1, 1, 0f, 0f, 0f, 120f, 0f, 0f, 0f, 0f, 1, 2, 2, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 9, 6, 3, 0f, 0f, 0f, 120f, 6.25f, 0f, 0f, 0f, 1, 2, 1, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 9, 7, 3, 0f, 0f, 0f, 120f, 0.8f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 9, 8, 3, 0f, 0f, 0f, 120f, 1f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 9, 3, 3, 0f, 0f, 0f, 120f, 0.8f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 9, 7, 3, 0f, 0f, 0f, 120f, 2f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				  new CutSceneSequenceData( -4.85f, 0f, 2.3f, SUB_MEMBER_5, 1, 9, 7, 3, 0f, 0f, 0f, 120f, 10f, 0f, 0f, 0f, 1, 4, 0, 0f, 0f, 0f ),
				}
			} } ),
		};
	}
}
