/*
 * Plays the reveal animation for each entry of the scene's gacha results, one after another. Setup
 * first moves every effect and ball onto the "Stadium" layer and builds one hidden player model
 * per distinct same_player_id; after the fade-in, Update drives a state machine. Each state runs
 * sub-steps in mStep and shares the progress value mRatio, and ChangeState resets both. For each
 * entry the ball arcs through the mBallMovement legs, a white flash hides it, and the player,
 * inventory item or plain item is shown; after three seconds or a tap, mItemListIndex advances.
 * When the list is used up, ProductionFinish fades out and returns to the result view for several
 * results, or to the gacha view otherwise.
 */
using DataBase;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;
using ItemData = DataBase.ItemData;
using Jobs2;



public class GachaProductionView : MatchViewBase
{

	[System.Serializable]
	public struct BallMovement
	{
		public Vector3 mStartPos;
		public Vector3 mEndPos;
		public float mHeight;
		public float mSpeed;
	}

	[System.Serializable]
	public struct PlayerPoseData
	{
		public int mPoseId;
        public bool mIsRightHand;
		public Vector3 mAttachBallAngle;
		public Vector3 mParticlePosition;
	}

	/// <summary>
	/// States run in this order by Update; STATE_NONE stops all per-frame work, and ChangeState is
	/// the only setter.
	/// </summary>
	const int STATE_NONE = 0;
	const int STATE_START = 1;
	const int STATE_BALL_MOVE = 2;
	const int STATE_BALL_EFFECT = 3;
	const int STATE_OPEN_ITEM = 4;
	const int STATE_PLAY_OPEN_ITEM = 5;
	const int STATE_FINISH_OPEN_ITEM = 6;
	const int STATE_FINISH = 7;

	/// <summary>
	/// Indexes into mBallObjects.
	/// </summary>
	const int BALL_TYPE_NORMAL = 0;
	const int BALL_TYPE_GOLD = 1;
	const int BALL_TYPE_BLACK = 2;

	[SerializeField] UISprite mWhiteSprite;
	[SerializeField] UITexture mItemSprite;
	[SerializeField] UILabel mItemNameLabel;
	[SerializeField] UISprite[] mRaritySprite;
	[SerializeField] UILabel mPlayerName;
	[SerializeField] GameObject[] mBallObjects;

	[SerializeField] GameObject mItemGroup;
	[SerializeField] GameObject mRarityGroup;
	[SerializeField] GameObject mPlayerParent;
	[SerializeField] UIGrid mRarityGrid;

	[SerializeField] GameObject mBallParent;
	[SerializeField] GameObject mBallShadowObject;
	[SerializeField] GameObject mAllSkipButton;


	[SerializeField] ParticleObject mBallEffect;
	[SerializeField] ParticleObject mItemEffect;
	[SerializeField] ParticleObject mPlayerEffect;
	[SerializeField] ParticleObject mBallShotEffect;

	[SerializeField] BallMovement[] mBallMovement;
	[SerializeField] PlayerPoseData[] mPlayerPoseDatas;

    //イベント用のインベントリー関連
	[SerializeField] GameObject InventoryGroup;
    [SerializeField] InventorySlot InventorySlot;
    [SerializeField] UILabel InventoryNameLabel;
    [SerializeField] ParticleObject InventoryEffect;

    /// <summary>
    /// Falls back to a new empty list when the scene has none, so Count checks return 0 instead of
    /// throwing.
    /// </summary>
    public List<UserGetTargetData> UserGetTargets { get { return scene.UserGetTargets ?? new List<UserGetTargetData>(); } }

	BallMovement mCurrentBallMovement;

	GameObject mCurrentBallObject = null;

	/// <summary>
	/// Models keyed by same_player_id, so results that share that id reuse one model.
	/// </summary>
	Dictionary<int, BasketPlayerObject> mGachaPlayerList = new Dictionary<int, BasketPlayerObject >();
	BasketPlayerObject mGachaPlayerObj = null;

	private int mItemListIndex = 0;
	/// <summary>
	/// Sub-step inside the current state; ChangeState resets it to 0.
	/// </summary>
	private int mCurrentState = 0;
	private int mStep = 0;
	private float mTime = 0.0f;
	private float mFadeSpeed = 2.0f;

	/// <summary>
	/// Progress of the running animation, shared by all states and reset by ChangeState; for the
	/// final wait it counts seconds instead.
	/// </summary>
	private float mRatio;
	private Vector3 mBezierPoint;
	private int mMovementIndex;
    private AssetBundleLoader mAssetBundleLoader = null;
    System.Action backAction;

    /// <summary>
    /// Activates every effect, ball and the shadow and moves all of their transforms onto the
    /// "Stadium" layer; the shadow alone has no children walked. InitialParam and
    /// ResetBasketBallObject hide them again afterwards.
    /// </summary>
    void ChangeLayer()
	{

		string layerName = "Stadium";

		mBallEffect.gameObject.SetActive(true);
		Transform[] children = mBallEffect.GetComponentsInChildren<Transform>();
		for (int i=0; i<children.Length; i++)
		{
			children[i].gameObject.layer = LayerMask.NameToLayer( layerName);
		}
		mItemEffect.gameObject.SetActive(true);
		children = mItemEffect.GetComponentsInChildren<Transform>();
		for (int i = 0; i<children.Length; i++)
		{
			children[i].gameObject.layer = LayerMask.NameToLayer(layerName);
		}
		InventoryEffect.gameObject.SetActive(true);
		children = InventoryEffect.GetComponentsInChildren<Transform>();
		for (int i = 0; i<children.Length; i++)
		{
			children[i].gameObject.layer = LayerMask.NameToLayer(layerName);
		}
		mPlayerEffect.gameObject.SetActive(true);
		children = mPlayerEffect.GetComponentsInChildren<Transform>();
		for (int i = 0; i<children.Length; i++)
		{
			children[i].gameObject.layer = LayerMask.NameToLayer(layerName);
		}
		mBallShotEffect.gameObject.SetActive(true);
		children = mBallShotEffect.GetComponentsInChildren<Transform>();
		for (int i = 0; i<children.Length; i++)
		{
			children[i].gameObject.layer = LayerMask.NameToLayer(layerName);
		}

		for (int i = 0; i<mBallObjects.Length; i++)
		{
			mBallObjects[i].gameObject.SetActive(true);
			children = mBallObjects[i].GetComponentsInChildren<Transform>();
			for (int j = 0; j<children.Length; j++)
			{
				children[j].gameObject.layer = LayerMask.NameToLayer(layerName);
			}
		}

		mBallShadowObject.gameObject.SetActive(true);
		mBallShadowObject.gameObject.layer = LayerMask.NameToLayer(layerName);
	}

    // Use this for initialization
    public override IEnumerator Setup()
	{
        Singleton<FadeManager>.Instance.FadeOut(0.0f);
        scene.ShowRaidEffect = false;
        scene.ShowBackground = false;

		mAllSkipButton.SetActive(UserGetTargets.Count >= 2);

		this.ChangeLayer();

		yield return StartCoroutine(CreatePlayer());

		this.ResetBasketBallObject();

		yield return true;

		mItemListIndex = 0;

		this.InitialParam();
        
		yield return true;
        Singleton<GrandMenuManager>.Instance.SetAllActive(false);
        StartCoroutine(this.StartAction());

	}


	public override void Back()
	{
		if(backAction != null)
		{
			backAction();
		}

	}

	/// <summary>
	/// With an empty result list the fade-in goes straight to ProductionFinish. backAction is set
	/// only here, so Back does nothing before this point.
	/// </summary>
	private IEnumerator StartAction()
	{
		yield return new WaitForSeconds(0.3f);
        Singleton<FadeManager>.Instance.FadeIn(0.5f, () => 
        {
            if (this.IsFinishGacha())
            {
                this.ProductionFinish();
            }
            else
            {
                ChangeState(STATE_START);
            }
        });
        backAction = ()=> this.OnClickScreen();
    }

	// Update is called once per frame
	private void Update()
	{
		if (mCurrentState == STATE_NONE) {
			return;
		}

		float deltaTime = Time.deltaTime;
		switch (mCurrentState) {
			case STATE_NONE:
				break;
			case STATE_START:
				this.ProcStateStart(deltaTime);
				break;
			case STATE_BALL_MOVE:
				this.ProcStateBallMove(deltaTime);
				break;
			case STATE_BALL_EFFECT:
				this.ProcStateBallEffect(deltaTime);
				break;
			case STATE_OPEN_ITEM:
				this.ProcStateOpenItem(deltaTime);
				break;
			case STATE_PLAY_OPEN_ITEM:
				this.ProcPlayOpenItem(deltaTime);
				break;
			case STATE_FINISH_OPEN_ITEM:
				this.ProcFinishOpenItem(deltaTime);
				break;
			case STATE_FINISH:
				this.ProcStateFinish(deltaTime);
				break;
		}
	}

	/// <summary>
	/// Destroys the player models created by GeneratePlayer.
	/// </summary>
	void OnDestroy()
	{
		foreach (var obj in mGachaPlayerList.Values)
		{
			if (null != obj)
			{
				Destroy(obj.gameObject);
			}
		}

		mGachaPlayerList.Clear();
		mGachaPlayerList = null;
	}


	/// <summary>
	/// Stops the state machine and puts the current ball back at the first leg's start at unit
	/// scale under mBallParent, since the reveal shrinks it and hands it to the player model. Hides
	/// every reveal group, effect and player model.
	/// </summary>
	private void InitialParam()
	{

		this.ChangeState(STATE_NONE);
		mRatio = 0.0f;
		mBezierPoint = Vector3.zero;
		mMovementIndex = 0;
		
		if (null != mCurrentBallObject)
		{
			mCurrentBallObject.transform.parent = mBallParent.transform;
			mCurrentBallObject.transform.localScale = Vector3.one;
			mCurrentBallObject.transform.localPosition = mBallMovement[0].mStartPos;
			mCurrentBallObject.transform.localRotation = Quaternion.identity;

			mBallShadowObject.transform.localPosition = mCurrentBallObject.transform.localPosition;
		}

		mRarityGroup.SetActive(false);
		mItemGroup.SetActive(false);
		InventoryGroup.SetActive(false);
		mItemEffect.gameObject.SetActive(false);
		mPlayerEffect.gameObject.SetActive(false);
		InventoryEffect.gameObject.SetActive(false);

		mWhiteSprite.alpha = 0.0f;

		this.SetActiveOffAllBasketPlayer();
		mBallEffect.Stop();
		mBallShotEffect.Stop();
	}

	private void ResetBasketBallObject()
	{
		for (int i = 0; i<mBallObjects.Length; i++)
		{
			mBallObjects[i].SetActive(false);
		}
	}

	/// <summary>
	/// Runs for a single frame per result: it picks the ball, resets the scene, then moves on to
	/// the flight.
	/// </summary>
	private void ProcStateStart(float time)
	{
		GetRairtyBall();
		this.InitialParam();

		this.ChangeState(STATE_BALL_MOVE);
		SoundManager.instance.PlaySe(SOUND_LIST.SE.GACHA_BALL_SHOT.GetLabel());
		mBallShotEffect.Play();
	}

	private bool IsFinishGacha()
	{
		return ( UserGetTargets.Count <= mItemListIndex); 
	}

	private bool IsPlayerGachaItem()
	{
		return (GetCurrentGachaItem().player_id != 0);
	}

	//インベントリのガチャ
	private bool IsInventoryGachaItem()
	{
		return (GetCurrentGachaItem().inventory_category_id != 0);
	}

	private UserGetTargetData GetGachaItem(int index)
	{
		return UserGetTargets[index];
	}

	private UserGetTargetData GetCurrentGachaItem()
	{
		return UserGetTargets[mItemListIndex];
	}

	private void GetRairtyBall()
	{
		this.ResetBasketBallObject();
		mCurrentBallObject = GetBallObject(BALL_TYPE_NORMAL);
		mCurrentBallObject.SetActive(true);
		
	}

	private GameObject GetBallObject(int index)
	{
		return mBallObjects[index];
	}

	private BasketPlayerObject GetBasketPlayerObject(int samePlayerId)
	{
		return mGachaPlayerList[samePlayerId];
	}

	private void SetActiveOffAllBasketPlayer()
	{
		foreach (var value in mGachaPlayerList.Values)
		{
			if (null != value)
			{
				value.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Step 0 loads leg mMovementIndex and its control point; step 1 advances mRatio by
	/// deltaTime*speed. For example, speed 2 at 60 fps adds about 0.033 per frame, so a leg takes
	/// about 30 frames. The bounce sound plays as the second leg starts.
	/// </summary>
	private void ProcStateBallMove(float time)
	{

		if (mStep == 0)
		{
			if(mMovementIndex ==1)
			{
				SoundManager.instance.PlaySe(SOUND_LIST.SE.BALL_BOUND_1.GetLabel());
			}
			mCurrentBallMovement = mBallMovement[mMovementIndex];
			mBezierPoint = this.GetBezierPosition(mCurrentBallMovement.mStartPos, mCurrentBallMovement.mEndPos, mCurrentBallMovement.mHeight);
			mRatio = 0.0f;
			mStep = 1;
		}
		else if(mStep == 1)
		{
			float speed = mCurrentBallMovement.mSpeed;
			if (speed <= 0.0f)
			{
				speed = 1.0f;
			}

			mRatio += time * speed;
			Vector3 position = Util.Lerp.BezierCurveQuad(mRatio, mCurrentBallMovement.mStartPos, mCurrentBallMovement.mEndPos, mBezierPoint);

			mCurrentBallObject.transform.localPosition = position;
			// The shadow follows the ball's horizontal position but stays at a fixed height.
			position.y = -1.4f;
			mBallShadowObject.transform.localPosition = position;

			// Snaps to the leg's end so overshoot is not kept, then moves to the next leg; after
			// the last leg comes the flash.
			if (mRatio >= 1.0f)
			{
				mCurrentBallObject.transform.localPosition = mCurrentBallMovement.mEndPos;
				mStep = 0;
				mMovementIndex++;
				if (mBallMovement.Length <= mMovementIndex)
				{
					this.ChangeState(STATE_BALL_EFFECT);
				}
			}
		}

		// Three full turns about the negative X axis per leg.
		mCurrentBallObject.transform.localRotation = Quaternion.AngleAxis(360.0f*mRatio*3.0f, new Vector3(-1.0f, 0.0f, 0.0f));

	}

	/// <summary>
	/// Step 0 places the ball at the final leg's end (this state may be entered by a tap
	/// mid-flight) and starts the burst. Step 1 raises the white flash over 1/mFadeSpeed seconds
	/// (0.5 s at 2.0). It shrinks the ball using mRatio*3, three times faster than the flash.
	/// </summary>
	private void ProcStateBallEffect(float time)
	{
		if(mStep == 0)
		{
			SoundManager.instance.PlaySe(SOUND_LIST.SE.GACHA_BALL_EXPOSURE.GetLabel());
			mCurrentBallObject.transform.localPosition = mBallMovement[mBallMovement.Length - 1].mEndPos;
			mCurrentBallObject.transform.localRotation = Quaternion.identity;
			mBallShadowObject.transform.localPosition = mCurrentBallObject.transform.localPosition;

			mWhiteSprite.alpha = 0.0f;
			mBallEffect.Play();
            mStep = 1;
		}else if(mStep == 1)
		{
            mRatio += time * mFadeSpeed;
			mWhiteSprite.alpha = Util.Lerp.Linear(mRatio, 0.0f, 1.0f );
            mCurrentBallObject.transform.localScale = Util.Lerp.LinearMaxRatioOne(mRatio * 3f, Vector3.one, new Vector3(0.001f, 0.001f, 0.001f));

			if(mRatio>= 1.0f)
			{
				this.ChangeState(STATE_OPEN_ITEM);
			}
		}
	}

	/// <summary>
	/// Step 0 first sets the flash and ball scale to their ratio-1 values, because a tap can skip
	/// here from the flash. A nonzero player_id takes precedence over inventory_category_id;
	/// otherwise a plain item is shown.
	/// </summary>
	private void ProcStateOpenItem(float time)
	{
		if (mStep == 0)
		{
			mWhiteSprite.alpha = Util.Lerp.Linear(1.0f, 0.0f, 1.0f);
			mCurrentBallObject.transform.localScale = Util.Lerp.Linear(1.0f, Vector3.one,new Vector3(0.001f, 0.001f, 0.001f));
			mBallShadowObject.transform.localPosition = mCurrentBallObject.transform.localPosition;


			bool isPlayer = this.IsPlayerGachaItem();
			bool isInventory = this.IsInventoryGachaItem();

            if (isPlayer)
			{
				PlayerData player = PlayerData.Get(GetCurrentGachaItem().player_id);
				RarityData rarity = RarityData.Get(player.rarity_id);
				// Random.Range with ints excludes the upper bound, so this yields 0 or 1.
				PlayerPoseData poseData = mPlayerPoseDatas[UnityEngine.Random.Range(0, 2)];
				
				// Throws if CreatePlayer did not build this same_player_id.
				mGachaPlayerObj = GetBasketPlayerObject(player.same_player_id);
				mGachaPlayerObj.gameObject.SetActive(true);
                mGachaPlayerObj.AttackTheBall(mCurrentBallObject, poseData.mIsRightHand, Quaternion.Euler(poseData.mAttachBallAngle));
                AnimationControll.ChangeAnimation(mGachaPlayerObj.GetAnimator(), 9, poseData.mPoseId);

				mPlayerEffect.gameObject.SetActive(true);
				mPlayerEffect.transform.localPosition = poseData.mParticlePosition;

				SetRarity(player.player_id, rarity.rarity);

			}
            else if (isInventory)
            {
				InventoryEffect.gameObject.SetActive(true);
				SetInventoryIcon(GetCurrentGachaItem());

			}else
            {
				mItemEffect.gameObject.SetActive(true);
				SetItemSprite( GetCurrentGachaItem() );
			}
			
			mStep = 1;
		}
		else if (mStep == 1)
		{
            // Fades the white flash back out over 0.5 s at the default fade speed.
            mRatio += time * mFadeSpeed;
			mWhiteSprite.alpha = (1.0f - mRatio);
            if (mRatio >= 1.0f)
			{
				mWhiteSprite.alpha = 0.0f;
				mRatio = 0.0f;
				this.ChangeState(STATE_PLAY_OPEN_ITEM);
			}
		}
	}

	/// <summary>
	/// Player reveals wait until the model is active; other reveals go on at once.
	/// </summary>
	private void ProcPlayOpenItem(float time)
	{
		if (mStep == 0)
		{
			bool isPlayer = this.IsPlayerGachaItem();
			if (isPlayer)
			{
				mStep = 1;
			}else
			{
				mStep = 2;
			}
		}
		else if (mStep == 1)
		{
			if(mGachaPlayerObj.gameObject.activeSelf)
			{
				this.ChangeState(STATE_FINISH_OPEN_ITEM);
			}
			
		}else if (mStep == 2)
		{
			this.ChangeState(STATE_FINISH_OPEN_ITEM);
		}
	}

	/// <summary>
	/// Holds the reveal for three seconds; mRatio starts from zero here because ChangeState reset
	/// it.
	/// </summary>
	private void ProcFinishOpenItem(float time)
	{
		if (mStep == 0)
		{
			mRatio += time;

			if(mRatio >= 3.0f)
			{
				this.ChangeState(STATE_FINISH);
			}
		}
	}

	private void ProcStateFinish(float time)
	{
		// Moves to the next result; STATE_START replays the ball for it.
		mItemListIndex++;

		if (!this.IsFinishGacha())
		{
			this.ChangeState(STATE_START);
		}else{
			this.ProductionFinish();
		}

	}

	/// <summary>
	/// Also reached from the all-skip button, which jumps here from any state. The coroutine runs
	/// on the scene, so it keeps going after this view is deactivated.
	/// </summary>
	private void ProductionFinish()
	{
		this.InitialParam();
		this.ResetBasketBallObject();
        
        scene.StartCoroutine(FinishAction());

    }

    /// <summary>
    /// Fades out, switches view in the fade callback, waits while this object is still active, then
    /// fades the new view in. One result (or none) goes back to GachaView and restores the menu and
    /// raid effect.
    /// </summary>
    private IEnumerator FinishAction()
	{

        Singleton<FadeManager>.Instance.FadeOut(0.3f, () => {
            if (UserGetTargets.Count > 1)
            {
                scene.PrevView<GachaResultView>();
            }
            else
            {
                scene.PrevView<GachaView>();
                Singleton<GrandMenuManager>.Instance.SetAllActive(true);
                scene.ShowRaidEffect = true;

            }
            scene.ShowBackground = true;


        });

        while (this.gameObject.activeSelf)
        {
            yield return true;
        }

        Singleton<FadeManager>.Instance.FadeIn(0.3f);

    }

	/// <summary>
	/// Every transition resets the sub-step, timer and progress, so each state's step 0 runs first.
	/// </summary>
	private void ChangeState(int state)
	{
		mCurrentState = state;
		mStep = 0;
		mTime = 0.0f;
		mRatio = 0.0f;
	}

	/// <summary>
	/// Builds models one at a time and skips non-player results. Two results with different
	/// player_id but the same same_player_id produce one model, from the first of them.
	/// </summary>
	private IEnumerator CreatePlayer()
	{
		for (int i = 0; i < UserGetTargets.Count; ++i)
		{
			if (UserGetTargets[i].player_id != 0 )
			{
				PlayerData playerData = PlayerData.Get(GetGachaItem(i).player_id);

				if (!mGachaPlayerList.ContainsKey(playerData.same_player_id))
				{
					yield return StartCoroutine(this.GeneratePlayer( GetGachaItem(i).player_id, playerData.original_team_id));
				}
			}
		}
	}


    /// <summary>
    /// Waits for the model data check, generates the model under mPlayerParent with a local reset,
    /// and attaches BasketPlayerObject to its first child. It puts every transform on the "Stadium"
    /// layer, then stores it hidden under same_player_id. Adding the same key twice would throw,
    /// which CreatePlayer's ContainsKey check avoids.
    /// </summary>
    protected IEnumerator GeneratePlayer(int playerId, int orginTeamId)
    {
		if (null == mAssetBundleLoader)
		{
			mAssetBundleLoader = gameObject.AddComponent<AssetBundleLoader>();
		}
		PlayerData data = PlayerData.Get(playerId);
		yield return (StartCoroutine(CT_ModelManager.Instance.CheckModelDataPlayer(playerId, orginTeamId)));
		GameObject player = CT_ModelManager.GeneratePlayer(playerId, orginTeamId, data.uniform_number, true);
		player.transform.parent = mPlayerParent.transform;

		player.transform.localPosition = Vector3.zero;
		player.transform.localRotation = Quaternion.identity;
		player.transform.localScale = Vector3.one;
		var mPlayerObject = player.transform.GetChild(0).gameObject.AddComponent<BasketPlayerObject>();

		mPlayerObject.Initial();

		Transform[] boneTransforms = player.GetComponentsInChildren<Transform>();

		for (int i = 0; i < boneTransforms.Length; ++i)
		{
			boneTransforms[i].gameObject.layer = LayerMask.NameToLayer("Stadium");
		}


		mGachaPlayerList.Add(data.same_player_id, mPlayerObject);
		mPlayerObject.gameObject.SetActive(false);
        yield return true;
    }


	private void SetItemSprite( UserGetTargetData targetData)
	{
		ItemData itemData = ItemData.Get(targetData.item_id);
		mItemGroup.SetActive(true);
		ItemUtility.UpdateItemIcon( mItemSprite,ItemData.Get(itemData.item_id).icon);
		mItemNameLabel.text = ItemNames.Change(itemData.item_id);

		// Team point items show their count in the name label.
		if (itemData.effect_id == (int)ItemEffectId.TeamPoint)
		{
			mItemNameLabel.text = string.Format(TextResources.Change(TextResources.Fixed.COMMON_ITEM_NUMBER), ItemNames.Change(itemData.item_id), targetData.cnt);
		}
	}

    /// <summary>
    /// Category 1 is shoes and 2 is spray; any other category leaves the inventory group hidden. A
    /// count above 1 uses the numbered name format.
    /// </summary>
    private void SetInventoryIcon(UserGetTargetData targetData)
	{

		bool isNum = targetData.cnt> 1;

		switch(targetData.inventory_category_id)
		{
			case 1://シューズ
				ShoesData shoesData = ShoesData.Get(targetData.inventory_value_id);

				InventoryGroup.SetActive(true);

				InventorySlot.SetIcon(InventoryIconManager.IconType.Shoes, shoesData.image_id);
				InventorySlot.SetRarity((InventorySlot.RarityType)shoesData.rarity);
				InventorySlot.SetMedalSlot(shoesData.medal_slot);
				InventorySlot.SetMedalCount(0);
				InventorySlot.SetMedalVisible(false);
				InventorySlot.SetEquipIconFlag(false);
				InventorySlot.SetSlotSize(198, 198);
				InventorySlot.SetDisable(true);

				// Shoes show the star rarity text followed by the name.
				InventoryNameLabel.text = TextResources.Change(TextResources.Fixed.COMMON_STAR_NUMBER,shoesData.rarity);

				InventoryNameLabel.text +=isNum ? string.Format(TextResources.Change(TextResources.Fixed.COMMON_ITEM_NUMBER), ShoesNames.Change(shoesData.shoes_id), targetData.cnt) : ShoesNames.Change(shoesData.shoes_id);
				break;
			case 2://スプレー
				SprayData Data = SprayData.Get(targetData.inventory_value_id);

				InventoryGroup.SetActive(true);
				int id;
				// The spray icon id is parsed from icon_file, with 0 when the text is not an
				// integer.
				if (!int.TryParse(Data.icon_file, out id))
				{
					id = 0;
				}

				InventorySlot.SetIcon(InventoryIconManager.IconType.Spray, id);
				InventorySlot.SetRarity((InventorySlot.RarityType)Data.rarity);
				InventorySlot.SetMedalSlot(0);
				InventorySlot.SetMedalCount(0);
				InventorySlot.SetMedalVisible(false);
				InventorySlot.SetEnhance(0);

				InventorySlot.SetSlotSize(198, 198);
				InventorySlot.SetDisable(true);

				InventoryNameLabel.text = isNum ? string.Format(TextResources.Change(TextResources.Fixed.COMMON_ITEM_NUMBER), SprayNames.Change(Data.spray_id), targetData.cnt) : SprayNames.Change(Data.spray_id);
				break;
		}
	}

	/// <summary>
	/// Shows the first rarityId star sprites in the player's rarity colour and hides the rest;
	/// rarity 3 with five sprites shows indexes 0–2. Reposition re-lays the grid for the new count.
	/// </summary>
	private void SetRarity(int playerId,int rarityId)
	{
		mRarityGroup.SetActive(true);

		for (int i = 0; i < mRaritySprite.Length; i++)
		{
			if ( i < rarityId)
			{
				mRaritySprite[i].color = PlayerDataUtility.GetPlayerRarityColor(playerId);
				mRaritySprite[i].gameObject.SetActive(true);
			}
			else
			{
				mRaritySprite[i].gameObject.SetActive(false);
			}
		}
		mRarityGrid.Reposition();

		mPlayerName.text = PlayerNames.ChangeFromPlayerId(playerId);
	}


	/// <summary>
	/// Midpoint raised by height; start (0,0,0), end (4,0,0), height 2 gives (2,2,0).
	/// </summary>
	private Vector3 GetBezierPosition(Vector3 start, Vector3 end, float height)
	{
		return (start+( end - start) * 0.5f) + new Vector3(0.0f, height, 0.0f);
	}

	/// <summary>
	/// Called through Back: a tap ends the flight, ends the flash, or ends the three-second wait.
	/// It is ignored during the start frame, the reveal fade and the model wait.
	/// </summary>
	private void OnClickScreen()
	{

		switch (mCurrentState)
		{
			case STATE_NONE:
				break;
			case STATE_START:
				break;
			case STATE_BALL_MOVE:
				this.ChangeState(STATE_BALL_EFFECT);
				break;
			case STATE_BALL_EFFECT:
				this.ChangeState(STATE_OPEN_ITEM);
				break;
			case STATE_OPEN_ITEM:

				break;
			case STATE_PLAY_OPEN_ITEM:
				
				break;
			case STATE_FINISH_OPEN_ITEM:
				this.ChangeState(STATE_FINISH);
				break;
		}
	}

	public void OnClickAllSkip()
	{
		this.ProductionFinish();
	}
}
