/*
 * Plays a reveal sequence for each target the scene reports as obtained. A ball flies along a
 * chain of quadratic Bezier arcs and the screen flashes white. Then a pre-built player model, an
 * inventory slot or an item icon is shown, and the sequence moves on to the next target. Setup
 * builds one model per distinct same_player_id, resets the effects and starts a fade-in that puts
 * the state machine into STATE_START. Update then dispatches each frame on mCurrentState, and
 * every ChangeState resets mStep, mTime and mRatio. Taps arrive through Back and OnClickScreen and
 * skip ahead. When mItemListIndex reaches the target count, ProductionFinish fades out and leaves
 * the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Network;
using ItemData = DataBase.ItemData;
using DataBase;
using Constant;

namespace ArenaMatch
{
	// アリーナ演出画面
	public class ArenaDraftProductionView : ArenaViewBase
	{
		/// <summary>
		/// States run in this order for each target; STATE_FINISH either loops back to STATE_START
		/// for the next target or ends the sequence.
		/// </summary>
		private const int STATE_NONE = 0;
		private const int STATE_START = 1;
		private const int STATE_BALL_MOVE = 2;
		private const int STATE_BALL_EFFECT = 3;
		private const int STATE_OPEN_ITEM = 4;
		private const int STATE_PLAY_OPEN_ITEM = 5;
		private const int STATE_FINISH_OPEN_ITEM = 6;
		private const int STATE_FINISH = 7;

		private const int BALL_TYPE_NORMAL = 0;
		private const int BALL_TYPE_GOLD = 1;
		private const int BALL_TYPE_BLACK = 2;

		/// <summary>
		/// A null list from the scene becomes an empty one, so Count is 0 and IsFinishGacha is true
		/// at once instead of throwing.
		/// </summary>
		public List<UserGetTargetData> UserGetTargets {
			get { return this.scene.UserGetTargets ?? new List<UserGetTargetData>(); }
		}

		/// <summary>
		/// One arc of the ball's flight. mHeight lifts the Bezier control point above the midpoint
		/// of start and end, and mSpeed is the share of the arc covered per second, with values of
		/// 0 or less treated as 1.
		/// </summary>
		[Serializable]
		public struct BallMovement
		{
			public Vector3 mStartPos;
			public Vector3 mEndPos;
			public float mHeight;
			public float mSpeed;
		}
		/// <summary>
		/// Pose applied to the player model when it is revealed; mParticlePosition places
		/// mPlayerEffect for that pose.
		/// </summary>
		[Serializable]
		public struct PlayerPoseData
		{
			public int mPoseId;
			public bool mIsRightHand;
			public Vector3 mAttachBallAngle;
			public Vector3 mParticlePosition;
		}
		[SerializeField] private UISprite mWhiteSprite;
		[SerializeField] private UITexture mItemSprite;
		[SerializeField] private UILabel mItemNameLabel;
		[SerializeField] private UISprite[] mRaritySprite;
		[SerializeField] private UILabel mPlayerName;

		/// <summary>
		/// Only index 0 is ever used as the flying ball; ChangeLayer turns all of them on and
		/// ResetBasketBallObject turns all of them off.
		/// </summary>
		[SerializeField] private GameObject[] mBallObjects;
		[SerializeField] private GameObject mItemGroup;
		[SerializeField] private GameObject mRarityGroup;
		[SerializeField] private GameObject mPlayerParent;
		[SerializeField] private UIGrid mRarityGrid;
		[SerializeField] private GameObject mBallParent;
		[SerializeField] private GameObject mBallShadowObject;
		[SerializeField] private GameObject mAllSkipButton;

		[SerializeField] private ParticleObject mBallEffect;
		[SerializeField] private ParticleObject mItemEffect;
		[SerializeField] private ParticleObject mPlayerEffect;
		[SerializeField] private ParticleObject mBallShotEffect;

		/// <summary>
		/// Segments are flown in array order; at least one entry is needed, since InitialParam
		/// reads the first one and the ball effect reads the last one.
		/// </summary>
		[SerializeField] private BallMovement[] mBallMovement;
		[SerializeField] private PlayerPoseData[] mPlayerPoseDatas;

		private BallMovement mCurrentBallMovement;
		private GameObject mCurrentBallObject;
		private BasketPlayerObject mGachaPlayerObj;

		/// <summary>
		/// Keyed by same_player_id, so targets sharing that id reuse one model; filled by
		/// GeneratePlayer and emptied in OnDestroy.
		/// </summary>
		private Dictionary<int , BasketPlayerObject> mGachaPlayerList = new Dictionary<int , BasketPlayerObject>();

		// アイテム生成されてきたかのカウント
		private int mItemListIndex = 0;

		private int mCurrentState = STATE_NONE;
		/// <summary>
		/// mStep is the sub-step inside the current state and mRatio is its progress, normally 0 to
		/// 1; ChangeState sets both back to 0.
		/// </summary>
		private int mStep = 0;
		private float mTime = 0f;
		private float mRatio = 0f;

		/// <summary>
		/// Control point of the current arc, recomputed at the start of each segment.
		/// </summary>
		private Vector3 mBezierPoint = Vector3.zero;
		private AssetBundleLoader mAssetBundleLoader;

		private int mMovementIndex = 0;
		
		/// <summary>
		/// Progress per second for the white flash, so a full fade takes 1 / 2 = 0.5 s.
		/// </summary>
		private float mFadeSpeed = 2f;

		// インベン追加用
		#region Inventory
		[SerializeField] private GameObject InventoryGroup;
		[SerializeField] private InventorySlot InventorySlot;
		[SerializeField] private UILabel InventoryNameLabel;
		[SerializeField] ParticleObject InventoryEffect;
		#endregion

		/// <summary>
		/// Activates each effect, ball and the shadow and moves all of their child transforms onto
		/// the Stadium layer; the shadow changes only its own layer. Setup calls InitialParam
		/// afterwards to hide or stop most of them again, so this must come first.
		/// </summary>
		void ChangeLayer()
		{
			const string layerName = "Stadium";
			
			this.mBallEffect.gameObject.SetActive(true);
			Transform[] boneTransforms = this.mBallEffect.GetComponentsInChildren<Transform>();
			for (int i = 0; i < boneTransforms.Length; ++i) {
				boneTransforms[i].gameObject.layer = LayerMask.NameToLayer (layerName);
			}

			this.mItemEffect.gameObject.SetActive(true);
			boneTransforms = this.mItemEffect.GetComponentsInChildren<Transform>();
			for (int i = 0; i < boneTransforms.Length; ++i) {
				boneTransforms[i].gameObject.layer = LayerMask.NameToLayer (layerName);
			}
			
			this.InventoryEffect.gameObject.SetActive(true);
			boneTransforms = this.InventoryEffect.GetComponentsInChildren<Transform>();
			for (int i = 0; i < boneTransforms.Length; ++i) {
				boneTransforms[i].gameObject.layer = LayerMask.NameToLayer (layerName);
			}
			
			this.mPlayerEffect.gameObject.SetActive(true);
			boneTransforms = this.mPlayerEffect.GetComponentsInChildren<Transform>();
			for (int i = 0; i < boneTransforms.Length; ++i) {
				boneTransforms[i].gameObject.layer = LayerMask.NameToLayer (layerName);
			}
			
			this.mBallShotEffect.gameObject.SetActive(true);
			boneTransforms = this.mBallShotEffect.GetComponentsInChildren<Transform>();
			for (int i = 0; i < boneTransforms.Length; ++i) {
				boneTransforms[i].gameObject.layer = LayerMask.NameToLayer (layerName);
			}
			
			for (int i = 0; i < this.mBallObjects.Length; i++) {
				this.mBallObjects[i].gameObject.SetActive(true);
				boneTransforms = this.mBallObjects[i].GetComponentsInChildren<Transform>();
				for (int j = 0; j < boneTransforms.Length; j++) {
					boneTransforms[j].gameObject.layer = LayerMask.NameToLayer (layerName);
				}
			}
			
			this.mBallShadowObject.gameObject.SetActive(true);
			this.mBallShadowObject.gameObject.layer = LayerMask.NameToLayer(layerName);
		}

		/// <summary>
		/// Order matters here: the screen goes black at once, the models are built before
		/// InitialParam so that it can hide them, and only then does the fade-in start.
		/// </summary>
		public override IEnumerator Setup()
		{
			FadeManager.Instance.FadeOut(0f);
			// The all-skip button is shown only when there are two or more targets.
			this.mAllSkipButton.SetActive(this.UserGetTargets.Count >= 2);

			ChangeLayer();

			// プレイヤー生成
			yield return StartCoroutine(this.CreatePlayer());

			// Hides every ball; GetRairtyBall turns ball 0 back on at the start of each target.
			ResetBasketBallObject();

			yield return true;

			// Resets the index so that the reveal starts again from the first target.
			mItemListIndex = 0;
			InitialParam();

			yield return true;
		
			// メニュー非表示
			GrandMenuManager.Instance.SetAllActive(false);

			// Started without yield, so Setup ends while StartAction is still waiting and fading.
			StartCoroutine (this.StartAction ());
		}

		/// <summary>
		/// Stays null until StartAction assigns it, so Back does nothing during setup and the first
		/// 0.3 s.
		/// </summary>
		System.Action backAction;
		public override void Back() {
			if (this.backAction != null) {
				this.backAction ();
			}
		}

		private IEnumerator StartAction ()
		{
			yield return new WaitForSeconds (0.3f);

			// フェードイン
			FadeManager.Instance.FadeIn(0.5f, () => {
				// ボール発射
				ChangeState(STATE_START);
			});

			this.backAction = this.OnClickScreen;
		}

		void Update ()
		{
			// STATE_NONE is idle, so no handler runs until a ChangeState.
			if (this.mCurrentState == STATE_NONE)
			{
				return;
			}

			float time = Time.deltaTime;

			switch (this.mCurrentState)
			{
				case STATE_NONE:
				{
					break;
				}
				case STATE_START:
				{
					ProcStateStart(time);
					break;
				}
				case STATE_BALL_MOVE:
				{
					ProcStateBallMove(time);
					break;
				}
				case STATE_BALL_EFFECT:
				{
					ProcStateBallEffect(time);
					break;
				}
				case STATE_OPEN_ITEM:
				{
					ProcStateOpenItem(time);
					break;
				}
				case STATE_PLAY_OPEN_ITEM:
				{
					ProcPlayOpenItem(time);
					break;
				}
				case STATE_FINISH_OPEN_ITEM:
				{
					ProcFinishOpenItem(time);
					break;
				}
				case STATE_FINISH:
				{
					ProcStateFinish(time);
					break;
				}
				default:
				{
					break;
				}
			}
		}
		/// <summary>
		/// Destroys each object carrying a BasketPlayerObject, which is the first child of a
		/// generated model and not the model root.
		/// </summary>
		void OnDestroy()
		{
			foreach(BasketPlayerObject playerObj in this.mGachaPlayerList.Values)
			{
				if (playerObj != null)
				{
					GameObject.Destroy(playerObj.gameObject);
				}
			}
			this.mGachaPlayerList.Clear();
			this.mGachaPlayerList = null;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void InitialParam()
		{
			// Leaves the machine idle in STATE_NONE. Callers such as ProcStateStart must call
			// ChangeState after this method, not before, or their state is overwritten.
			ChangeState(STATE_NONE);

			this.mRatio = 0f;
			this.mBezierPoint = Vector3.zero;
			this.mMovementIndex = 0;

			if (this.mCurrentBallObject != null)
			{
				// The ball's parent, scale, position and rotation are all restored. The last
				// reveal shrank the ball to 0.001 and passed it to AttackTheBall, so the next
				// flight needs it back under mBallParent at the first segment's start.
				mCurrentBallObject.transform.parent = this.mBallParent.transform;
				mCurrentBallObject.transform.localScale = Vector3.one;
				mCurrentBallObject.transform.localPosition = mBallMovement[0].mStartPos;
				mCurrentBallObject.transform.localRotation = Quaternion.identity;
				this.mBallShadowObject.transform.localPosition = mCurrentBallObject.transform.localPosition;
			}

			this.mRarityGroup.SetActive(false);
			this.mItemGroup.SetActive(false);
			#region Inventory
			InventoryGroup.SetActive(false);
			mItemEffect.gameObject.SetActive(false);
			this.mPlayerEffect.gameObject.SetActive(false);
			InventoryEffect.gameObject.SetActive(false);
			#endregion

			this.mWhiteSprite.alpha = 0f;


			SetActiveOffAllBasketPlayer();

			this.mBallEffect.Stop();
			this.mBallShotEffect.Stop();
		}

		private void ResetBasketBallObject()
		{
			for (int i = 0; i < mBallObjects.Length; i++)
			{
				this.mBallObjects[i].SetActive(false);
			}
		}
		/// <summary>
		/// Runs once per target. The finish check comes first because GetCurrentGachaItem would
		/// index past the list once mItemListIndex equals Count.
		/// </summary>
		private void ProcStateStart(float time)
		{	
			if (IsFinishGacha())
			{
				this.ProductionFinish();
				return;
			}
			GetRairtyBall();
			// InitialParam sets STATE_NONE, so the ChangeState that follows must stay after it.
			InitialParam();
			ChangeState(STATE_BALL_MOVE);

			SoundManager.instance.PlaySe(SOUND_LIST.SE.GACHA_BALL_SHOT.GetLabel());
			mBallShotEffect.Play();
		}

		/// <summary>
		/// Done when the index has reached the count; with 3 targets, index 3 ends the sequence.
		/// </summary>
		private bool IsFinishGacha()
		{
			int size = this.UserGetTargets.Count;
			if(size <= mItemListIndex )
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// A nonzero player_id marks a player reveal; ProcStateOpenItem checks this before the
		/// inventory category, so a target with both set shows as a player.
		/// </summary>
		private bool IsPlayerGachaItem()
		{
			if(GetCurrentGachaItem().player_id != 0)
			{
				return true;
			}
			return false;
		}
		#region Inventory

		private bool IsInventoryGachaItem()
		{
			if (GetCurrentGachaItem().inventory_category_id != 0)
				return true;
			return false;
		}
		
		#endregion

		/// <summary>
		/// No bounds check; callers loop from 0 to Count - 1.
		/// </summary>
		private UserGetTargetData GetGachaItem(int index)
		{
			return this.UserGetTargets[index];
		}


		private UserGetTargetData GetCurrentGachaItem()
		{
			return this.UserGetTargets[mItemListIndex];
		}
		private void GetRairtyBall()
		{
			ResetBasketBallObject();

			mCurrentBallObject = GetBallObject(0);
			mCurrentBallObject.SetActive(true);

		}

		private GameObject GetBallObject(int index)
		{
			return mBallObjects[index];
		}

		private BasketPlayerObject GetBasketPlayerObject(int samePlayerId)
		{
			// Throws if no model was built for this same_player_id; CreatePlayer builds one for
			// every target with a nonzero player_id.
			return this.mGachaPlayerList[samePlayerId];
		}

		private void SetActiveOffAllBasketPlayer()
		{
			foreach(BasketPlayerObject playerObj in mGachaPlayerList.Values)
			{
				if (playerObj != null)
				{
					playerObj.gameObject.SetActive(false);
				}
			}
		}
		/// <summary>
		/// ボールの移動
		/// </summary>
		/// <param name="time"></param>
		private void ProcStateBallMove(float time)
		{
			// Step 0 loads the segment at mMovementIndex and its control point, and step 1
			// advances along it. With mSpeed 2 at 60 frames per second, mRatio grows by about
			// 0.033 per frame, so a segment takes about 30 frames.
			if (mStep == 0)
			{
				// The bounce sound plays when the second segment begins.
				if (mMovementIndex == 1)
				{
					SoundManager.instance.PlaySe(SOUND_LIST.SE.BALL_BOUND_1.GetLabel());
				}

				mCurrentBallMovement = mBallMovement[mMovementIndex];

				mBezierPoint = GetBezierPosition(mCurrentBallMovement.mStartPos, mCurrentBallMovement.mEndPos, mCurrentBallMovement.mHeight);
				mRatio = 0f;
				mStep ++;
			}
			else if (mStep == 1)
			{
				float speed = mCurrentBallMovement.mSpeed;
				if (speed <= 0f)
				{
					speed = 1f;
				}
				mRatio += time * speed;
				Vector3 position = Util.Lerp.BezierCurveQuad(mRatio, mCurrentBallMovement.mStartPos, mCurrentBallMovement.mEndPos, mBezierPoint);
				mCurrentBallObject.transform.localPosition = position;
				// The shadow follows the ball's x and z but stays at a fixed height of -1.4.
				position.y = -2.8f + 1.4f;
				mBallShadowObject.transform.localPosition = position;

				// Snaps to the exact end point, since mRatio overshoots 1; step 0 then sets mRatio
				// back to 0 for the next segment.
				if (mRatio >= 1f)
				{
					mCurrentBallObject.transform.localPosition = mCurrentBallMovement.mEndPos;
					mStep = 0;
					mMovementIndex += 1;

					//if文でArrayOutを防ぐ
					if (this.mBallMovement.Length <= mMovementIndex)
					{
						ChangeState(STATE_BALL_EFFECT);
					}
				}
			}
			// Three full turns about -X over each segment. In step 0, mRatio has just been set to
			// 0, so each segment starts from no rotation.
			mCurrentBallObject.transform.localRotation = Quaternion.AngleAxis(360f * mRatio * 3f, new Vector3(-1f, 0, 0));
		}

		/// <summary>
		/// ボールの演出
		/// </summary>
		/// <param name="time"></param>
		private void ProcStateBallEffect(float time)
		{
			// The ball is snapped to the last segment's end. This is needed because a tap during
			// STATE_BALL_MOVE jumps here with the ball still mid-air.
			if (mStep == 0)
			{
				SoundManager.instance.PlaySe(SOUND_LIST.SE.GACHA_BALL_EXPOSURE.GetLabel());
				this.mCurrentBallObject.transform.localPosition = this.mBallMovement[this.mBallMovement.Length - 1].mEndPos;
				this.mCurrentBallObject.transform.localRotation = Quaternion.identity;
				this.mBallShadowObject.transform.localPosition = this.mCurrentBallObject.transform.localPosition;
				
				mWhiteSprite.alpha = 0f;
				mBallEffect.Play();

				mStep ++;
			}
			else if (mStep == 1)
			{
				// The white overlay reaches full alpha after 0.5 s. The scale uses mRatio * 3,
				// which reaches 1 when mRatio is about 0.33, about 0.17 s in.
				mRatio += (time * mFadeSpeed);
				mWhiteSprite.alpha = Util.Lerp.Linear(this.mRatio, 0f, 1f);
				mCurrentBallObject.transform.localScale = Util.Lerp.LinearMaxRatioOne(mRatio * 3f, Vector3.one, new Vector3(0.001f, 0.001f, 0.001f));
				if (mRatio >= 1f)
				{
					ChangeState(STATE_OPEN_ITEM);
				}
			}
		}

		/// <summary>
		/// アイテム開封
		/// </summary>
		/// <param name="time"></param>
		private void ProcStateOpenItem(float time)
		{
			// Step 0 forces the end values of the flash and the shrink, which covers a tap that
			// skipped STATE_BALL_EFFECT part way through. It then picks one of three displays.
			if (mStep == 0)
			{

				mWhiteSprite.alpha = Util.Lerp.Linear(1f, 0f, 1f);
				mCurrentBallObject.transform.localScale = Util.Lerp.Linear(1f, Vector3.one, new Vector3(0.001f, 0.001f, 0.001f));
				this.mBallShadowObject.transform.localPosition = this.mCurrentBallObject.transform.localPosition;
				
				// プレイヤーガチャなのかアイテムガチャなのか判定
				bool isPlayerGacha = IsPlayerGachaItem();
				bool isInventoryGacha = IsInventoryGachaItem ();

				if (isPlayerGacha)
				{
					PlayerData playerData = PlayerData.Get(GetCurrentGachaItem().player_id);
					RarityData rarityData = RarityData.Get(playerData.rarity_id);

					// Random.Range with int bounds excludes the upper bound, so only the first two
					// poses can be picked.
					PlayerPoseData poseData = this.mPlayerPoseDatas[UnityEngine.Random.Range(0, 2)];
					this.mGachaPlayerObj = GetBasketPlayerObject(playerData.same_player_id);
					this.mGachaPlayerObj.gameObject.SetActive(true);
					this.mGachaPlayerObj.AttackTheBall(mCurrentBallObject, poseData.mIsRightHand, Quaternion.Euler(poseData.mAttachBallAngle));
					AnimationControll.ChangeAnimation(this.mGachaPlayerObj.GetAnimator(), 9, poseData.mPoseId);

					this.mPlayerEffect.gameObject.SetActive(true);
					this.mPlayerEffect.transform.localPosition = poseData.mParticlePosition;
					
					// SetRarity lights as many star sprites as rarityData.rarity.
					SetRarity(playerData.player_id, rarityData.rarity);
				}
				#region Inventory
				else if (isInventoryGacha)
				{
					InventoryEffect.gameObject.SetActive(true);
					this.SetInventoryIcon(GetCurrentGachaItem());
				}
				#endregion
				else
				{
					mItemEffect.gameObject.SetActive(true);
					SetItemSprite(GetCurrentGachaItem());
				}
				
				this.mStep ++;
			}
			else if (mStep == 1)
			{
				// Fades the white overlay back out over 0.5 s and uncovers the reveal.
				this.mRatio += time * mFadeSpeed;
				this.mWhiteSprite.alpha = 1f - this.mRatio;
				if (mRatio >= 1f)
				{
					this.mWhiteSprite.alpha = 0f;
					this.mRatio = 0f;
					ChangeState(STATE_PLAY_OPEN_ITEM);
				}
			}
		}

		/// <summary>
		/// アイテム開封演出
		/// </summary>
		/// <param name="time"></param>
		private void ProcPlayOpenItem(float time)
		{
			// Player reveals wait in step 1 for the model to be active; other reveals go straight
			// on through step 2. Each step takes at least one frame.
			if (mStep == 0)
			{
				// プレイヤーガチャなのかアイテムガチャなのか判定
				bool isPlayerGacha = IsPlayerGachaItem();
				if (isPlayerGacha)
				{
					this.mStep = 1;
				}
				else
				{
					this.mStep = 2;
				}
			}
			else if (mStep == 1)
			{
				if (this.mGachaPlayerObj.gameObject.activeSelf)
				{
					ChangeState(STATE_FINISH_OPEN_ITEM);
				}
			}
			else if (mStep == 2)
			{
				ChangeState(STATE_FINISH_OPEN_ITEM);
			}
		}

		/// <summary>
		/// 開封演出終了
		/// </summary>
		/// <param name="time"></param>
		private void ProcFinishOpenItem(float time)
		{
			if (mStep == 0)
			{
				// Here mRatio counts seconds, holding the reveal for 3 s; a tap in this state ends
				// it early.
				mRatio += time;
				if (mRatio >= 3f)
				{
					ChangeState(STATE_FINISH);
				}
			}
		}

		/// <summary>
		/// アイテム開封終了
		/// </summary>
		/// <param name="time"></param>
		private void ProcStateFinish(float time)
		{
			// Moves to the next target and starts it, or ends the sequence when the list is used
			// up.
			this.mItemListIndex ++;
			if (IsFinishGacha() == false)
			{
				ChangeState(STATE_START);
			}
			else
			{
				this.ProductionFinish ();
			}
		}

		/// <summary>
		/// Reached from ProcStateStart, ProcStateFinish and the all-skip button. InitialParam sets
		/// STATE_NONE, so Update stops driving the states. FinishAction is run on the scene, not on
		/// this view.
		/// </summary>
		private void ProductionFinish ()
		{
			InitialParam();
			ResetBasketBallObject();	
			this.scene.StartCoroutine (this.FinishAction());
		}

		private IEnumerator FinishAction ()
		{
			FadeManager.Instance.FadeOut(0.3f, () => {
				
				// More than one target goes to the result view. A single target goes straight back
				// to the draft view, and the menu is restored here because no result view will do
				// it.
				if (this.UserGetTargets.Count > 1) {
					// 結果画面へ
					this.scene.PrevView<ArenaDraftResultView> ();
				} else {
					// ガチャ画面へ戻る
					this.scene.PrevView<ArenaDraft> ();
					GrandMenuManager.Instance.SetAllActive(true);
				}
			});

			yield return true;
		}

		/// <summary>
		/// 制御状態変更
		/// </summary>
		/// <param name="state"></param>
		private void ChangeState(int state)
		{
			// Every state begins at step 0 with zeroed timers, which the Proc methods rely on.
			this.mCurrentState = state;
			this.mStep = 0;
			this.mTime = 0f;
			this.mRatio = 0f;
		}

		/// <summary>
		/// Builds models one at a time, and only once per same_player_id. Two targets whose players
		/// share that id produce a single model.
		/// </summary>
		private IEnumerator CreatePlayer()
		{
			// プレイヤー生成
			for (int i = 0; i < this.UserGetTargets.Count; i++)
			{
				if (this.UserGetTargets[i].player_id != 0)
				{
					PlayerData playerData = PlayerData.Get(this.GetGachaItem(i).player_id);
					
					if (this.mGachaPlayerList.ContainsKey(playerData.same_player_id) == false)
					{
						yield return StartCoroutine(GeneratePlayer(this.GetGachaItem(i).player_id, playerData.original_team_id));
					}
				}
			}
		}
		protected IEnumerator GeneratePlayer(int playerId, int orginTeamId)
		{
			// The loader is added only once, however many players are generated.
			if (this.mAssetBundleLoader == null)
			{
				this.mAssetBundleLoader = this.gameObject.AddComponent<AssetBundleLoader>();
			}
			
			PlayerData playerData = PlayerData.Get(playerId);
			
			// Waits for the model data check to finish before the model is generated from it.
			yield return StartCoroutine (CT_ModelManager.Instance.CheckModelDataPlayer(playerId, orginTeamId));
			
			GameObject player = CT_ModelManager.GeneratePlayer (playerId, orginTeamId, playerData.uniform_number);
			
			player.transform.parent = this.mPlayerParent.transform;
			player.transform.localPosition = Vector3.zero;
			player.transform.localRotation = Quaternion.identity;
			player.transform.localScale = Vector3.one;
			
			// The component goes on the model's first child; that child is what gets registered,
			// shown, hidden and destroyed.
			BasketPlayerObject mPlayerObject = player.transform.GetChild(0).gameObject.AddComponent<BasketPlayerObject>();
			mPlayerObject.Initial();
			
			Transform[] boneTransforms = player.GetComponentsInChildren<Transform>();
			int boneCnt = boneTransforms.Length;
			for (int j = 0; j < boneCnt; ++j) {
				boneTransforms[j].gameObject.layer = LayerMask.NameToLayer ("Stadium");
			}
			// Dictionary.Add throws on a repeated key, which the ContainsKey check in CreatePlayer
			// prevents.
			this.mGachaPlayerList.Add(playerData.same_player_id, mPlayerObject);
			mPlayerObject.gameObject.SetActive(false);
			
			yield return true;
		}

		/// <summary>
		/// アイテム表示
		/// </summary>
		/// <param name="targetData"></param>
		private void SetItemSprite(UserGetTargetData targetData)
		{
			ItemData itemData = ItemData.Get( targetData.item_id );

			this.mItemGroup.SetActive(true);
			ItemUtility.UpdateItemIcon(this.mItemSprite, ItemData.Get(itemData.item_id).icon);

			// 名前は共通アイテムかどうかで取得方法が違う
			this.mItemNameLabel.text = ItemNames.Change(itemData.item_id);
			
			// Items with the CALL effect show the count next to the name; all other items show the
			// name alone.
			if (itemData.effect_id == (int)Constant.ItemDefine.EffectType.CALL)
			{
				this.mItemNameLabel.text = string.Format(TextResources.Change("COMMON_ITEM_NUMBER"), ItemNames.Change(itemData.item_id), targetData.cnt);
			}
		}

		#region Inventory

		private void SetInventoryIcon(UserGetTargetData targetData)
		{
			// isMulti adds the count to the name only when more than one was obtained.
			bool isMulti = targetData.cnt > 1;

			switch (targetData.inventory_category_id)
			{
				case (int) Constant.InventoryDefine.Category.SHOES:
				{
					ShoesData shoes = ShoesData.Get(targetData.inventory_value_id);
					this.InventoryGroup.SetActive (true); 
					this.InventorySlot.SetIcon (InventoryIconManager.IconType.Shoes, shoes.image_id);
					this.InventorySlot.SetRarity ((InventorySlot.RarityType)shoes.rarity);
					this.InventorySlot.SetMedalSlot (shoes.medal_slot);
					this.InventorySlot.SetMedalCount (0);
					this.InventorySlot.SetMedalVisible (false); 
					this.InventorySlot.SetEquipIconFlag (false); 
					this.InventorySlot.SetSlotSize (198, 198);
					this.InventorySlot.SetDisable(true);
					// Shoe labels start with the star text for their rarity, followed by the name.
					this.InventoryNameLabel.text = TextResources.Change("COMMON_STAR_NUMBER", shoes.rarity);
					this.InventoryNameLabel.text += isMulti ? string.Format(TextResources.Change("COMMON_ITEM_NUMBER"), ShoesNames.Change(shoes.shoes_id), targetData.cnt) : ShoesNames.Change(shoes.shoes_id); 
				
					break;
				}
				case (int) Constant.InventoryDefine.Category.SPRAY:
				{
					SprayData spray = SprayData.Get(targetData.inventory_value_id);
					this.InventoryGroup.SetActive (true); 
					int imageId;
					// A spray's icon_file that is not a whole number falls back to image id 0.
					if (!int.TryParse(spray.icon_file, out imageId))
						imageId = 0;
					this.InventorySlot.SetIcon (InventoryIconManager.IconType.Spray, imageId);
					this.InventorySlot.SetRarity ((InventorySlot.RarityType)spray.rarity);
					this.InventorySlot.SetMedalSlot (0);
					this.InventorySlot.SetMedalCount(0);
					this.InventorySlot.SetMedalVisible(false); 
					this.InventorySlot.SetEnhance(0);
					this.InventorySlot.SetSlotSize (198, 198);
					this.InventorySlot.SetDisable(true);
					this.InventoryNameLabel.text = isMulti ? string.Format(TextResources.Change("COMMON_ITEM_NUMBER"), SprayNames.Change(spray.spray_id), targetData.cnt) : SprayNames.Change(spray.spray_id);
					
					break;
				}
			}
		}
		
		#endregion

		private void SetRarity(int playerId, int rarityId)
		{
			// Lights the first rarityId sprites in the player's rarity colour and hides the rest.
			// With 5 sprites and rarityId 3, sprites 0 to 2 show.
			this.mRarityGroup.SetActive(true);
			for (int i = 0; i < mRaritySprite.Length; i++)
			{
				if (i < rarityId)
				{
					mRaritySprite[i].color = PlayerDataUtility.GetPlayerRarityColor(playerId);
					mRaritySprite[i].gameObject.SetActive(true);
				}
				else
				{
					mRaritySprite[i].gameObject.SetActive(false);
				}
			}
			// The grid is repositioned after the toggling so that the visible stars close up.
			mRarityGrid.Reposition();
			
			this.mPlayerName.text = PlayerNames.ChangeFromPlayerId(playerId);
		}

		private Vector3 GetBezierPosition(Vector3 start, Vector3 end, float height)
		{
			// Control point at the midpoint raised by height; start (0,0,0), end (4,0,0) and
			// height 2 give (2,2,0).
			return (start + (end - start) * 0.5f) + new Vector3(0f, height, 0f);
		}

		/// <summary>
		/// 画面タップ時のイベント
		/// </summary>
		private void OnClickScreen()
		{
			// A tap moves forward one stage at most. The two opening states ignore taps, so the
			// reveal set-up in their step 0 always runs.
			switch (this.mCurrentState)
			{
				case STATE_NONE:
				case STATE_START:
				{
					break;
				}
				//もしボールを移動中なら移動を飛ばす
				case STATE_BALL_MOVE:
				{
					ChangeState(STATE_BALL_EFFECT);
					break;
				}
				//もしボールアニメーション中ならその演出を飛ばす
				case STATE_BALL_EFFECT:
				{
					ChangeState(STATE_OPEN_ITEM);
					break;
				}
				//アイテム開封演出中は飛ばさない
				case STATE_OPEN_ITEM:
				case STATE_PLAY_OPEN_ITEM:
				{
					break;
				}
				//アイテム開封演出が終わったなら終了へ
				case STATE_FINISH_OPEN_ITEM:
				{
					ChangeState(STATE_FINISH);
					break;
				}
				default:
				{
					break;
				}
			}
		}

		/// <summary>
		/// Ends the whole sequence from any state, skipping the remaining targets.
		/// </summary>
		public void OnClickAllSkip()
		{
			ProductionFinish();
		}

		public override void Close ()
		{
			// Fades back in to undo the fade-out from FinishAction.
			FadeManager.Instance.FadeIn(0.3f);
		}
	}
}
