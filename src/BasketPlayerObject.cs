/*
 * Drives one player model through a cut scene. Initial finds named child transforms and adds a
 * MotionBasketPlayer. It then places the player from a leading MOVE entry of its sequence list.
 * StartMotion arms a small state machine, and FixedUpdateMotion steps it: each entry goes to
 * MotionBasketPlayer until UpdateMotion returns false, then the next entry is loaded. After that,
 * LateUpdateMotion turns the head toward a target or back to the body's front, blending with one
 * shared ratio. mCurrentSequenceDataIndex is shared by the motion steps, the gesture and the hand
 * queries. In "CreatePatternDataScene" the player's position is also written back into its
 * CutSceneSequenceDataMono components.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デモシーンにセットされているプレイヤーのオブジェクトスクリプト
/// </summary>
public class BasketPlayerObject : MonoBehaviour
{
	/// <summary>
	/// Playback states; Initial sets -1 rather than STATE_NONE, and both update methods stay idle
	/// for -1 and 0 until StartMotion sets STATE_MOTION_START.
	/// </summary>
	private const int STATE_NONE = 0;
	private const int STATE_MOTION_START = 1;
	private const int STATE_MOTION_UPDATE = 2;
	private const int STATE_MOTION_CHECK_PATTERN_DATA = 3;//ムービー作成データの確認
	private const int STATE_MOTION_FINISH = 4;

	/// <summary>
	/// Child transform names that SetBodyPartLocation matches exactly; the shadow and foot names
	/// below are matched as substrings instead.
	/// </summary>
	private readonly string LEFT_BALL_LOCATION_NAME = "L_ball_locator";
	private readonly string RIGHT_BALL_LOCATION_NAME = "R_ball_locator";
	private readonly string HEAD_LOCATION_NAME = "head";
	private readonly string CHEST_LOCATION_NAME = "chest";
	private readonly string ROOT_LOCATION_NAME = "root";
	private readonly string SKL_LOCATION_NAME = "skl_all";

	private readonly string SHADOW_LOCATION_NAME = "shadow";
	private readonly string LEFT_FOOT_NAME = "L_foot";

	private Transform mThisTransform = null;
	private int mCurrentState = STATE_NONE;
	private Vector3 mGestureDirection = Vector3.zero;
	/// <summary>
	/// Slerp factor for head gestures; reset to 0 each time the sequence index advances, so every
	/// entry's gesture blends in from its start.
	/// </summary>
	private float mGestureRatio = 0.0f;
	/// <summary>
	/// Head rotation written on the last LateUpdateMotion call; a rotation whose euler angles are
	/// all zero counts as "nothing saved" and is replaced by the current head pose.
	/// </summary>
	private Quaternion mPreviousHeadRotation = Quaternion.identity;
	private Quaternion mCurrentHeadRotation = Quaternion.identity;
	private Quaternion mDirectionHeadRotation = Quaternion.identity;

	private int mUserPlayerId = -1;
	private List<CutSceneSequenceData> mSequenceDatas = null;
	/// <summary>
	/// Index into mSequenceDatas shared by SetupInitPosition, FixedUpdateMotion, ActionGesture and
	/// the hand methods; it can end equal to Count after the last entry.
	/// </summary>
	private int mCurrentSequenceDataIndex = 0;
	private BasketBallObject mBasketBallObj = null;
	private List<BasketPlayerObject> mLookAtTargetPlayers = null;
	private Animator mAnimator = null;
	private GameObject mRightHandObj	= null;
	private GameObject mLeftHandObj		= null;
	private GameObject mHeadObj			= null;
	private GameObject mChestObj		= null;
	private GameObject mRootObj			= null;
	private GameObject mSklObj			= null;
	private GameObject mShadowObj		= null;
	private GameObject mLeftFoot       = null;

	private CutScene mCutScene = null;																			// カットシーンスクリプト

	// 追加用
	private MotionBasketPlayer mPlayerMotion = null;
	private CutSceneSequenceData mCurrentSequenceData = null;
	private CutScenePatternDataMono mPatternMono = null;
	private CutSceneSequenceDataMono[] mMonos = null;



	/// <summary>
	/// 初期化
	/// </summary>
	public void Initial()
	{
		// -1 keeps FixedUpdateMotion and LateUpdateMotion from acting until StartMotion is called.
		mCurrentState = -1;
		mGestureRatio = 0.0f;
		mGestureDirection = Vector3.zero;
		// Body parts must be found first so the shadow setup below can see mShadowObj.
		SetBodyPartLocation();

		if (mThisTransform == null)
		{
			mThisTransform = this.transform;
		}

		if (mPlayerMotion == null)
		{
			mPlayerMotion = gameObject.AddComponent<MotionBasketPlayer>();
		}
		if (mAnimator == null)
		{
			mAnimator = gameObject.GetComponentInChildren<Animator>();
		}
		if(mShadowObj != null)
		{
			mShadowObj.SetActive(true);
			// The shadow sits 0.01 above the player's local origin.
			mShadowObj.transform.localPosition = new Vector3( 0.0f, 0.01f, 0.0f );
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initial( CutScene cutScene, List<BasketPlayerObject> lookAtTargetPlayers, BasketBallObject ballObj, List<CutSceneSequenceData> sequenceDatas )
	{
		mCurrentState = -1;
		mGestureRatio = 0.0f;
		mGestureDirection = Vector3.zero;

		mLookAtTargetPlayers = lookAtTargetPlayers;

		if (mThisTransform == null)
		{
			mThisTransform = this.transform;
		}

		// カットシーンスクリプト設定
		mCutScene = cutScene;
		if (mCutScene != null)
		{
			mPreviousHeadRotation = Quaternion.identity;
			mCurrentHeadRotation = Quaternion.identity;
			mDirectionHeadRotation = Quaternion.identity;
		}

		mSequenceDatas = sequenceDatas;
		mBasketBallObj = ballObj;

		// Starts at the first entry; SetupInitPosition may consume a leading MOVE entry and
		// advance this to 1.
		mCurrentSequenceDataIndex = 0;
		SetBodyPartLocation();

		if (mPlayerMotion == null)
		{
			mPlayerMotion = gameObject.AddComponent<MotionBasketPlayer>();
		}
		if (mAnimator == null)
		{
			mAnimator = gameObject.GetComponentInChildren<Animator>();
		}

		//プレイヤー設置データ作成シーンでは自身のCutSceneSequenceDataMonoを取得しておく（編集用）
		if ( string.Compare( Application.loadedLevelName, "CreatePatternDataScene" ) == 0 ) {
			// Edit scene only: one CutSceneSequenceDataMono per entry is expected on this object,
			// indexed like mSequenceDatas, and mCutScene must be set for the pattern component
			// lookup.
			mMonos = gameObject.GetComponents< CutSceneSequenceDataMono >();
			mPatternMono = mCutScene.GetComponent< CutScenePatternDataMono >();
		}

		SetupInitPosition();
		if(mShadowObj != null)
		{
			mShadowObj.SetActive(true);
			mShadowObj.transform.localPosition = new Vector3( 0.0f, 0.01f, 0.0f );
		}
		// Motion is initialised after the player has been placed and rotated.
		mPlayerMotion.InitialMotion( this, ballObj, mCutScene );
	}

	/// <summary>
	/// カットシーンシーケンスデータの初期設定
	/// </summary>
	private void SetupInitPosition()
	{
		// Consumes at most one entry, and only when the current entry is a MOVE; otherwise the
		// index is left unchanged.
		if (mSequenceDatas == null) {
			return;
		}
		if (mSequenceDatas.Count <= mCurrentSequenceDataIndex) {
			return;
		}

		CutSceneSequenceData data = mSequenceDatas[mCurrentSequenceDataIndex];
		if (data.MotionCategoryId == (int)CutSceneSequenceData.MotionCategory.MOVE) {

			//プレイヤー設置データ作成シーン
			if ( string.Compare( Application.loadedLevelName, "CreatePatternDataScene" ) == 0 ) {
				mThisTransform.localPosition = new Vector3(data.PosX, 0.0f, data.PosZ);

				//設置時の自分の場所データ保存
				if ( mPatternMono.IsInputDeployPosition ) {
					// When deploy input is on, the placed position is stored into the current
					// entry and, if present, the next one.
					mMonos[mCurrentSequenceDataIndex].DeployPosX = base.transform.localPosition.x;
					mMonos[mCurrentSequenceDataIndex].DeployPosY = base.transform.localPosition.y;
					mMonos[mCurrentSequenceDataIndex].DeployPosZ = base.transform.localPosition.z;
					if ( ( mCurrentSequenceDataIndex + 1) < mSequenceDatas.Count ) {
						mMonos[mCurrentSequenceDataIndex+1].DeployPosX = base.transform.localPosition.x;
						mMonos[mCurrentSequenceDataIndex+1].DeployPosY = base.transform.localPosition.y;
						mMonos[mCurrentSequenceDataIndex+1].DeployPosZ = base.transform.localPosition.z;
					}
				}
			}
			else {//デモ（それ以外）
				// A deploy position of exactly 0 on both X and Z counts as unset and falls back to
				// PosX/PosZ; for example Deploy (0, 2) is used as given, Deploy (0, 0) is not.
				if (data.DeployPosX == 0 && data.DeployPosZ == 0)
				{
					mThisTransform.localPosition = new Vector3(data.PosX, 0.0f, data.PosZ);
				}
				else
				{
					mThisTransform.localPosition = new Vector3(data.DeployPosX, 0.0f, data.DeployPosZ);
				}
			}
			// Faces the player by rotating Angle degrees about the vertical axis.
			mThisTransform.localRotation = Quaternion.AngleAxis(data.Angle, Vector3.up);
			if(GetBasketPlayerObject(data) != null)
			{
				GetHeadObject().transform.LookAt(GetBasketPlayerObject(data).transform);
			}

			// Skips the placement entry so StartMotion begins with the entry after it.
			++mCurrentSequenceDataIndex;
		}
	}

	/// <summary>
	/// 動作の開始
	/// </summary>
	public void StartMotion()
	{
		// Only arms playback when at least one entry remains past any consumed MOVE entry.
		if (mSequenceDatas != null && mSequenceDatas.Count > 0 && mCurrentSequenceDataIndex < mSequenceDatas.Count)
		{
			ChangeState(STATE_MOTION_START);
		}
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	public void FixedUpdateMotion(float time)
	{
		if (mCurrentState == -1)
		{
			return;
		}

		switch(mCurrentState)
		{
			// ムービーの開始
			case STATE_MOTION_START:
				// Each entry is loaded once here; the state change below means later calls run
				// STATE_MOTION_UPDATE, so each step takes at least one call.
				mCurrentSequenceData = mSequenceDatas[mCurrentSequenceDataIndex];
				mPlayerMotion.ChangeMotion(mCurrentSequenceData);

				
				//シチュエーション設置エディタのみ、常に強制位置ワープをしたい。
				//シチュのタイミングのズレを救済する
				if ( string.Compare( Application.loadedLevelName, "CreatePatternDataScene" ) == 0 ) {

					if ( mPatternMono.IsPlayDeployMode ) {
						//シチュ再生は、強制ワープをするかを画面から強制指示
						mThisTransform.localPosition = new Vector3(mCurrentSequenceData.DeployPosX,  0.0f, mCurrentSequenceData.DeployPosZ);
					}

				}
				else {//デモ再生
					//タイミング指示的に距離が空いているかを自動判別し、強制ワープをさせる
					if (Vector3.Distance(transform.localPosition, new Vector3(mCurrentSequenceData.DeployPosX, 0.0f, mCurrentSequenceData.DeployPosZ)) >= 1.0f)
					{
						mThisTransform.localPosition = new Vector3(mCurrentSequenceData.DeployPosX, 0.0f, mCurrentSequenceData.DeployPosZ);
					}
				}
				ChangeState(STATE_MOTION_UPDATE);
				break;
			// ムービー再生中
			case STATE_MOTION_UPDATE:
				// UpdateMotion returning false marks the current entry as finished.
				if (!mPlayerMotion.UpdateMotion(time))
				{
					ChangeState(STATE_MOTION_CHECK_PATTERN_DATA);
				}
				break;

			//モーション確認して、もし、次にシーケンスが存在したら、そのデータから座標を読み込む（または保存する）
			case STATE_MOTION_CHECK_PATTERN_DATA:

				mGestureRatio = 0.0f;
				mCurrentSequenceDataIndex++;
				if (mCurrentSequenceDataIndex < mSequenceDatas.Count) {

					//モーション動いていない限りは、下記位置保存を常に連続でチェックしておいて、その時最終的に保存されていたやつだけにする
					if ( string.Compare( Application.loadedLevelName, "CreatePatternDataScene" ) == 0 ) {

						//位置情報の入力が指示されていたら保存
						if ( mPatternMono.IsInputDeployPosition ) {
							// Stores the current position as the deploy position of the entry
							// about to start, in edit mode with input enabled.
							mMonos[mCurrentSequenceDataIndex].DeployPosX = base.transform.localPosition.x;
							mMonos[mCurrentSequenceDataIndex].DeployPosY = base.transform.localPosition.y;
							mMonos[mCurrentSequenceDataIndex].DeployPosZ = base.transform.localPosition.z;
						}

					}

					ChangeState(STATE_MOTION_START);
				} else {
					ChangeState(STATE_MOTION_FINISH);
				}
			break;
			
			// ムービー終了
			case STATE_MOTION_FINISH:
				break;
		}
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	public void LateUpdateMotion(float time)
	{
		// Runs the gesture for the four playback states only, never while idle.
		if (mCurrentState > STATE_NONE)
		{
			ActionGesture(time);
		}
	}

	/// <summary>
	/// ジェスチャー処理
	/// </summary>
	private void ActionGesture(float time)
	{
		
		if (mHeadObj == null)
		{
			return;
		}
		if (mSequenceDatas == null)
		{
			return;
		}

		// After the last entry the index equals Count, data stays null, and the head is turned
		// back to the front.
		CutSceneSequenceData data = null;
		if (mCurrentSequenceDataIndex < mSequenceDatas.Count)
		{
			data = mSequenceDatas[mCurrentSequenceDataIndex];
		}

		if (data != null && data.GestureCategoryId == (int)CutSceneSequenceData.GestureCategory.DIRECTION)
		{
			if (data.GestureId == (int)CutSceneSequenceData.Gesture.NONE)
			{
				// Clearing the saved rotation makes the next gesture capture a fresh head pose.
				if (mPreviousHeadRotation.eulerAngles.magnitude != 0.0f)
				{
					mPreviousHeadRotation = Quaternion.identity;
				}
				return;
			}

			// The ratio grows by time / Duration per call; with Duration 2 and time 0.02 it gains
			// 0.01, reaching 1 after 100 calls, and Quaternion.Slerp clamps values above 1.
			mGestureRatio += (time / mSequenceDatas[mCurrentSequenceDataIndex].Duration);
			if (mPreviousHeadRotation.eulerAngles.magnitude != 0.0f)
			{
				// Restores last frame's head rotation over the animated pose, so the blend
				// continues from where it was instead of restarting each frame.
				mHeadObj.transform.rotation = mPreviousHeadRotation;
			}
			else
			{
				mPreviousHeadRotation = mHeadObj.transform.rotation;
			}

			if (data.GestureId == (int)CutSceneSequenceData.Gesture.LOOK_AT_BALL)
			{
				mGestureDirection = (mBasketBallObj.transform.position - mHeadObj.transform.position).normalized;
			}
			else if (data.GestureId == (int)CutSceneSequenceData.Gesture.LOOK_AT_PLAYER)
			{
				// A target id of 0 leaves mGestureDirection as it was from an earlier gesture.
				if (data.GestureTargetPlayerPositionId > 0)
				{
					if (GetBasketPlayerObject(data) == null || GetBasketPlayerObject(data).GetHeadObject() == null)
					{
						return;
					}
					mGestureDirection = (GetBasketPlayerObject(data).GetHeadObject().transform.position - mHeadObj.transform.position).normalized;
				}
			}
			else if (data.GestureId == (int)CutSceneSequenceData.Gesture.LOOK_AT_RIM)
			{
				mGestureDirection = (GetRimPosition() - mHeadObj.transform.position).normalized;
			}

			if (data.GestureId != (int)CutSceneSequenceData.Gesture.LOOK_AT_DIRECTION)
			{
				// A zero direction (none set yet) skips the turn, leaving the restored rotation.
				if (Vector3.Magnitude(mGestureDirection) > 0.0f)
				{
					mCurrentHeadRotation = mHeadObj.transform.rotation;
					mDirectionHeadRotation = Quaternion.LookRotation(mGestureDirection);
					mHeadObj.transform.rotation = Quaternion.Slerp(mCurrentHeadRotation, mDirectionHeadRotation, mGestureRatio);
					mPreviousHeadRotation = mHeadObj.transform.rotation;
				}
			}
			else
			{
				mCurrentHeadRotation = mHeadObj.transform.rotation;
				// GestureAngleX/Y/Z are euler degrees for a world-space head rotation, since
				// transform.rotation is world space.
				mDirectionHeadRotation = Quaternion.Euler(mSequenceDatas[mCurrentSequenceDataIndex].GestureAngleX, mSequenceDatas[mCurrentSequenceDataIndex].GestureAngleY, mSequenceDatas[mCurrentSequenceDataIndex].GestureAngleZ);

				mHeadObj.transform.rotation = Quaternion.Slerp(mCurrentHeadRotation, mDirectionHeadRotation, mGestureRatio);
				mPreviousHeadRotation = mHeadObj.transform.rotation;
			}
		}
		else
		{
			// 頭の向きを体の正面へ戻す
			if (mPreviousHeadRotation.eulerAngles.magnitude != 0.0f)
			{
				mHeadObj.transform.rotation = mPreviousHeadRotation;
			}
			else
			{
				mPreviousHeadRotation = mHeadObj.transform.rotation;
			}
			// Here the ratio grows by raw time and is clamped to 1, so the return to the front
			// completes after 1.0 of accumulated time.
			mGestureRatio += time;
			mHeadObj.transform.rotation = mPreviousHeadRotation;
			mCurrentHeadRotation = mHeadObj.transform.rotation;
			// Target is the body's forward direction.
			mDirectionHeadRotation = Quaternion.LookRotation(mThisTransform.forward);
			
			if(mGestureRatio >= 1.0f)
			{
				mGestureRatio = 1.0f;
			}

			mHeadObj.transform.rotation = Quaternion.Slerp(mCurrentHeadRotation, mDirectionHeadRotation, mGestureRatio);
			mPreviousHeadRotation = mHeadObj.transform.rotation;
		}
	}

	/// <summary>
	/// 位置情報の更新
	/// </summary>
	private void SetBodyPartLocation()
	{
		// Includes inactive children; for each part only the first matching transform is kept, and
		// parts already found on an earlier call are not replaced.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < transforms.Length; ++i)
		{
			if (string.Compare(transforms[i].name, RIGHT_BALL_LOCATION_NAME) == 0)
			{
				if (mRightHandObj == null)
				{
					mRightHandObj = transforms[i].gameObject;
				}
			}
			else if (string.Compare(transforms[i].name, LEFT_BALL_LOCATION_NAME) == 0)
			{
				if (mLeftHandObj == null)
				{
					mLeftHandObj = transforms[i].gameObject;
				}
			}
			else if (string.Compare(transforms[i].name, HEAD_LOCATION_NAME) == 0)
			{
				if (mHeadObj == null)
				{
					mHeadObj = transforms[i].gameObject;
				}
			}
			else if (string.Compare(transforms[i].name, CHEST_LOCATION_NAME) == 0)
			{
				if (mChestObj == null)
				{
					mChestObj = transforms[i].gameObject;
				}
			}
			else if (string.Compare(transforms[i].name, ROOT_LOCATION_NAME) == 0)
			{
				if (mRootObj == null)
				{
					mRootObj = transforms[i].gameObject;
				}
			}
			else if (string.Compare(transforms[i].name, SKL_LOCATION_NAME) == 0)
			{
				if (mSklObj == null)
				{
					mSklObj = transforms[i].gameObject;
				}
			}
			else if (transforms[i].name.Contains(SHADOW_LOCATION_NAME))
			{
				if(mShadowObj == null)
				{
					mShadowObj = transforms[i].gameObject;
				}
			}
			else if (transforms[i].name.Contains(LEFT_FOOT_NAME))
			{
				if (mLeftFoot == null)
				{
					mLeftFoot = transforms[i].gameObject;
				}
			}
		}
	}

	/// <summary>
	/// ボールアタック
	/// </summary>
	public void AttackTheBall(GameObject ballObj, bool isRightHand, Quaternion angle)
	{
		// Parents the ball to the chosen hand locator, then zeroes its local position, sets unit
		// scale and applies the given local rotation.
		if (isRightHand)
		{
			ballObj.transform.parent = mRightHandObj.transform;
		}
		else
		{
			ballObj.transform.parent = mLeftHandObj.transform;
		}
		ballObj.transform.localPosition = Vector3.zero;
		ballObj.transform.localScale = Vector3.one;
		ballObj.transform.localRotation = angle;
	}

	/// <summary>
	/// 自分のTransformを取得（編集用）
	/// </summary>
	public Transform GetTransform()
	{
		return mThisTransform;
	}

	/// <summary>
	/// ムービー再生の状態を遷移
	/// </summary>
	private void ChangeState(int state)
	{
		mCurrentState = state;
	}

	/// <summary>
	/// 見る対象のバスケプレイヤーオブジェクトを取得
	/// </summary>
	private BasketPlayerObject GetBasketPlayerObject(CutSceneSequenceData data)
	{
		// With a cut scene, target id 0 means no target and other ids are mapped through
		// GetArrangePositionId; without one, the id is the list index, and ids at or beyond Count
		// give null.
		if (mLookAtTargetPlayers == null)
		{
			return null;
		}

		if (mCutScene != null)
		{
			if (data.GestureTargetPlayerPositionId == 0)
			{
				return null;
			}
			return mLookAtTargetPlayers[mCutScene.GetArrangePositionId(data.GestureTargetPlayerPositionId)];
		}
		else
		{
			if (data.GestureTargetPlayerPositionId >= mLookAtTargetPlayers.Count)
			{
				return null;
			}
			return mLookAtTargetPlayers[data.GestureTargetPlayerPositionId];
		}
	}

	/// <summary>
	/// リムの位置情報を取得
	/// </summary>
	private Vector3 GetRimPosition()
	{
		// The rim is a fixed world point, not read from the scene.
		return new Vector3(0.0f, 3.0f, 10.5f);
	}
	
	/// <summary>
	/// プレイヤーIDを格納
	/// </summary>
	public void SetupUserPlayerId(int userPlayerId)
	{
		mUserPlayerId = userPlayerId;
	}

	/// <summary>
	/// プレイヤーIDを取得
	/// </summary>
	public int GetUserPlayerId()
	{
		return mUserPlayerId;
	}

	/// <summary>
	/// 自分のプレイヤー名を取得（カットシーン用）
	/// </summary>
	public string GetUserName(bool isOwn)
	{
		if (isOwn)
		{
			// Both branches look up player data by mUserPlayerId, so SetupUserPlayerId must be
			// called first.
			return DataBase.PlayerNames.ChangeFromPlayerId(PlayerDataUtility.GetUserPlayerData(mUserPlayerId).player_id);
		}
		else
		{
			return DataBase.PlayerNames.ChangeFromPlayerId(PlayerDataUtility.GetOpponentPlayerData(mUserPlayerId).player_id);
		}
	}

	public bool IsFinishAction()
	{
		// True only after FixedUpdateMotion has advanced past the last entry.
		return (mCurrentState == STATE_MOTION_FINISH);
	}

	/// <summary>
	/// アニメーション格納用
	/// </summary>
	public Animator GetAnimator()
	{
		if (mAnimator == null)
		{
			// Initial searches children for the Animator, while this fallback checks only this
			// object.
			mAnimator = gameObject.GetComponent<Animator>();
		}
		return mAnimator;
	}

	/// <summary>
	/// アニメーションのリセット
	/// </summary>
	public void ResetAnimation()
	{
		AnimationControll.ResetAnimation(mAnimator);
	}

	/// <summary>
	/// ボールを持つ手の情報を取得
	/// </summary>
	public GameObject GetHandObject()
	{
		// Only a LEFT hand type picks the left locator; every other value, or no current entry,
		// returns the right one.
		if (mSequenceDatas != null && mSequenceDatas.Count > mCurrentSequenceDataIndex)
		{
			if (mSequenceDatas[mCurrentSequenceDataIndex].MotionHandTypeId == (int)CutSceneSequenceData.HandType.LEFT)
			{
				return mLeftHandObj;
			}
		}
		return mRightHandObj;
	}

	/// <summary>
	/// 右手かどうかを判別
	/// </summary>
	public bool IsRightHand()
	{
		if (mSequenceDatas != null && mSequenceDatas.Count > mCurrentSequenceDataIndex)
		{
			// Only RIGHT returns true, so hand types other than LEFT and RIGHT report false here
			// while GetHandObject returns the right hand.
			if (mSequenceDatas[mCurrentSequenceDataIndex].MotionHandTypeId == (int)CutSceneSequenceData.HandType.RIGHT)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ボールを持つ手を入れ替える
	/// </summary>
	public void ChangeHandType(int index)
	{
		if (mSequenceDatas != null && mSequenceDatas.Count > mCurrentSequenceDataIndex)
		{
			// Writes into the entry of the list passed to Initial, so any other holder of that
			// list sees the change.
			mSequenceDatas[mCurrentSequenceDataIndex].MotionHandTypeId = index;
		}
	}

	/// <summary>
	/// 影のアクティブ状態変更
	/// </summary>
	public void SetActiveShadow(bool enable)
	{
		if(mShadowObj == null)
		{
			return;
		}

		mShadowObj.SetActive(enable);
	}
	
	public GameObject GetHeadObject()
	{
		return mHeadObj;
	}
	public GameObject GetChestObject()
	{
		return mChestObj;
	}
	public GameObject GetRootObject()
	{
		return mRootObj;
	}
	public GameObject GetSklObject()
	{
		return mSklObj;
	}
	public GameObject GetShadowObject()
	{
		return mShadowObj;
	}
}
