/*
 * Shows one owned player's level, experience, power, rarity and breakthrough state, and previews
 * what using a chosen number of an item would give. Setup loads the tables, resets the count to 1
 * and calls CalcExpAndLevelUpValue. The arrow handlers call that method again after each count
 * change to refresh the preview labels and the arrow states. After a start method sets the state
 * and mIsStart, Update advances the chosen animation by a random step per frame. When it finishes,
 * it calls the callback, resets the touch setting and the generic event handler, and
 * IsFinishAnimation turns true. OnClick can reach this object while it is UICamera's generic event
 * handler, and it ends the run early with the same cleanup.
 */
using UnityEngine;

public class UserPlayerBase : MonoBehaviour
{
	private const int STATE_EXP_UP_ANIMATION = 1;

	private const int STATE_LEVEL_UP_ANIMATION = 2;

	/// <summary>
	/// Produces "/max &gt;&gt; next" with next wrapped in an NGUI color tag, so callers pass
	/// MaxValue first and NextValue second. For example, max 50 and next 12 give "/50 &gt;&gt;
	/// [ffb200]12".
	/// </summary>
	private readonly string UP_FORMAT = "/{0} >> [ffb200]{1}";

	[SerializeField]
	private UISprite mPositionSprite;

	[SerializeField]
	private UILabel mNameLabel;

	[SerializeField]
	private UILabel mSeasonLabel;

	[SerializeField]
	private UISprite mRaritySprite;

	[SerializeField]
	private UILabel mLevelLabel;

	[SerializeField]
	private UILabel mCurrentLevelLabel;

	[SerializeField]
	private UILabel mNextLevelLabel;

	[SerializeField]
	private UILabel mExpLabel;

	[SerializeField]
	private UILabel mCurrentExpLabel;

	[SerializeField]
	private UILabel mNextExpLabel;

	[SerializeField]
	private UILabel mPowerLabel;

	[SerializeField]
	private UISprite mExpGauge;

	[SerializeField]
	private UIToggle[] mBreakthroughToggle;

	[SerializeField]
	private UIButton mRightButton;

	[SerializeField]
	private UIButton mLeftButton;

	[SerializeField]
	private UISprite mArrowRight;

	[SerializeField]
	private UISprite mArrowLeft;

	[SerializeField]
	private UIButton mRightButton10;

	[SerializeField]
	private UIButton mLeftButton10;

	[SerializeField]
	private UISprite mArrowRight10;

	[SerializeField]
	private UISprite mArrowLeft10;

	[SerializeField]
	private UILabel mCountLabel;

	[SerializeField]
	private ButtonPress holdPressBtn_right;

	[SerializeField]
	private ButtonPress holdPressBtn_left;

	[SerializeField]
	private ButtonPress holdPressBtn_right10;

	[SerializeField]
	private ButtonPress holdPressBtn_left10;

	[SerializeField]
	private UIButton mUseItemButton;

	/// <summary>
	/// Invoked when an animation reaches Finish_Anime or OnClick ends it. It may be null.
	/// </summary>
	private System.Action mCallbackFinishAnimation;

	/// <summary>
	/// Current is the displayed level, Max is the rarity's max_level, and Next is the level the
	/// preview reaches.
	/// </summary>
	private ParamData mParamLevel;

	/// <summary>
	/// Current is the exp inside the displayed level, Max is the exp that level needs, and Next is
	/// the exp left inside the previewed level.
	/// </summary>
	private ParamData mParamExp;

	private int mUserRarityId;

	private int mCurrentState;

	private float mRatio;

	private int mNextExp;

	private int mNextMaxExp;

	private int mInterval;

	/// <summary>
	/// Recomputed from zero by each CalcExpAndLevelUpValue, then spent down level by level by the
	/// exp-up animation.
	/// </summary>
	private int mTotalGetExp;

	private int mNextExp_total;

	private bool mIsStart;

	private bool mIsLevelUp;

	private int mCountMinValue;

	private int mCountMaxValue;

	private AnimeStep m_AnimeStep;

	/// <summary>
	/// Previewed level from the last CalcExpAndLevelUpValue. isMaxLevel compares this value, not
	/// the displayed level, with the cap.
	/// </summary>
	private int nextLevel;

	private Network.ItemData mSelectItemData;

	private string textColor;

	public int ItemCount { get; private set; }

	public bool isBottonAble { get; set; }

	public void Setup(Network.UserPlayerData userPlayerData, Network.ItemData itemData)
	{
		OnSet();
		InitialParam();
		DataBase.PlayerData playerData = DataBase.Players.Get(userPlayerData.player_id);
		this.mUserRarityId = userPlayerData.rarity_id;
		DataBase.RarityData rarityData = DataBase.Rarities.Get(this.mUserRarityId);
		DataBase.PlayerLevelData playerLevelData = DataBase.PlayerLevels.Get(userPlayerData.level, this.mUserRarityId);
		// Max exp is the requirement of the user's current level, looked up by level and rarity.
		this.mParamLevel = new ParamData(userPlayerData.level, rarityData.max_level, 0, 0);
		this.mParamExp = new ParamData(userPlayerData.exp, playerLevelData.exp, 0, 0);
		this.mPositionSprite.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);
		this.mNameLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id);
		// Width scales with the rarity value: rarity 3 gives a 63 by 21 sprite.
		this.mRaritySprite.SetDimensions(21 * rarityData.rarity, 21);
		this.mRaritySprite.color = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);
		this.mSelectItemData = itemData;
		// Must come after mSelectItemData and both params are set, because it reads all of them.
		// It also fills the level and exp labels.
		CalcExpAndLevelUpValue(itemData);
		int playerTotalPower = PlayerDataUtility.GetPlayerTotalPower(userPlayerData);
		this.mPowerLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TOTAL_POWER") + PlayerDataUtility.GetColorOfTotalPowerString(playerTotalPower) + playerTotalPower + "[-]";
		this.mExpGauge.fillAmount = (float)this.mParamExp.CurrentValue / (float)this.mParamExp.MaxValue;
		int breakthroughStep = rarityData.breakthrough_step;
		// Toggles whose index is below breakthrough_step are on. With a step of 2 and four
		// toggles, the first two are checked.
		for (int i = 0; i < this.mBreakthroughToggle.Length; i++)
		{
			this.mBreakthroughToggle[i].value = i < breakthroughStep;
		}
		TextColor();
		this.mCountLabel.text = this.textColor + ItemCount;
		// Runs last because the right-arrow state depends on the nextLevel that
		// CalcExpAndLevelUpValue just computed.
		SetArrowActive();
	}

	/// <summary>
	/// Stops the animation at once, leaving the labels and gauge at whatever mid-count values they
	/// show. The cleanup matches Finish_Anime.
	/// </summary>
	private void OnClick()
	{
		if (this.mCallbackFinishAnimation != null)
		{
			this.mCallbackFinishAnimation();
		}
		this.mIsStart = false;
		Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen(enableTouch: false);
		UICamera.genericEventHandler = null;
	}

	public void OnSet()
	{
		// Rebinds all four hold-press actions. Each arrow handler clears the other three, and they
		// stay cleared until this runs again.
		this.holdPressBtn_right.SetActionHoldPress(OnClickArrowButton_Right);
		this.holdPressBtn_left.SetActionHoldPress(OnClickArrowButton_Left);
		this.holdPressBtn_right10.SetActionHoldPress(OnClickArrowButton_Right10);
		this.holdPressBtn_left10.SetActionHoldPress(OnClickArrowButton_Left10);
		isBottonAble = false;
		mUseItemButton.enabled = true;
	}

	private void SetArrowActive()
	{
		// Raising the count is blocked once it equals the owned count or the preview reaches the
		// level cap. Lowering it is blocked at 1. Blocked arrows are drawn at half alpha.
		if (mSelectItemData.cnt == ItemCount || isMaxLevel())
		{
			mRightButton.enabled = false;
			mArrowRight.color = new Color(1f, 1f, 1f, 0.5f);
			mRightButton10.enabled = false;
			mArrowRight10.color = new Color(1f, 1f, 1f, 0.5f);
		}
		else
		{
			mRightButton.enabled = true;
			mArrowRight.color = new Color(1f, 1f, 1f, 1f);
			mRightButton10.enabled = true;
			mArrowRight10.color = new Color(1f, 1f, 1f, 1f);
		}
		if (ItemCount == 1)
		{
			mLeftButton.enabled = false;
			mArrowLeft.color = new Color(1f, 1f, 1f, 0.5f);
			mLeftButton10.enabled = false;
			mArrowLeft10.color = new Color(1f, 1f, 1f, 0.5f);
		}
		else
		{
			mLeftButton.enabled = true;
			mArrowLeft.color = new Color(1f, 1f, 1f, 1f);
			mLeftButton10.enabled = true;
			mArrowLeft10.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public bool isMaxLevel()
	{
		int maxValue = this.mParamLevel.MaxValue;
		if (nextLevel >= maxValue)
		{
			return true;
		}
		return false;
	}

	private void TextColor()
	{
		// The yellow count marks that the count can go no higher. Otherwise the prefix is empty.
		if (ItemCount == mSelectItemData.cnt || isMaxLevel())
		{
			textColor = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_YELLOW");
		}
		else
		{
			textColor = string.Empty;
		}
	}

	public void OnClickArrowButton_Right()
	{
		// With 5 owned and the count already at 5, nothing changes and no bindings are touched.
		if (!isMaxLevel() && ItemCount != mSelectItemData.cnt)
		{
			ItemCount++;
			if (ItemCount > mSelectItemData.cnt)
			{
				ItemCount = mSelectItemData.cnt;
			}
			CalcExpAndLevelUpValue(mSelectItemData);
			TextColor();
			mCountLabel.text = textColor + ItemCount;
			SetArrowActive();
			holdPressBtn_left.SetActionHoldPress(null);
			holdPressBtn_right10.SetActionHoldPress(null);
			holdPressBtn_left10.SetActionHoldPress(null);
			isBottonAble = true;
			mUseItemButton.enabled = false;
		}
	}

	public void OnClickArrowButton_Left()
	{
		// Decrements without a prior check; the clamp keeps the count at 1 or more.
		ItemCount--;
		if (ItemCount < 1)
		{
			ItemCount = 1;
		}
		CalcExpAndLevelUpValue(mSelectItemData);
		TextColor();
		mCountLabel.text = textColor + ItemCount;
		SetArrowActive();
		holdPressBtn_right.SetActionHoldPress(null);
		holdPressBtn_right10.SetActionHoldPress(null);
		holdPressBtn_left10.SetActionHoldPress(null);
		isBottonAble = true;
		mUseItemButton.enabled = false;
	}

	public void OnClickArrowButton_Right10()
	{
		if (isMaxLevel() || ItemCount == mSelectItemData.cnt)
		{
			return;
		}
		// Adds one item at a time and re-previews after each. It stops at the first count that
		// reaches the cap instead of overshooting by up to ten. The owned-count clamp keeps any
		// later steps at the same count.
		for (int i = 0; i < 10; i++)
		{
			ItemCount++;
			if (ItemCount > mSelectItemData.cnt)
			{
				ItemCount = mSelectItemData.cnt;
			}
			CalcExpAndLevelUpValue(mSelectItemData);
			if (isMaxLevel())
			{
				break;
			}
		}
		TextColor();
		mCountLabel.text = textColor + ItemCount;
		SetArrowActive();
		holdPressBtn_right.SetActionHoldPress(null);
		holdPressBtn_left.SetActionHoldPress(null);
		holdPressBtn_left10.SetActionHoldPress(null);
		isBottonAble = true;
		mUseItemButton.enabled = false;
	}

	public void OnClickArrowButton_Left10()
	{
		// Subtracting 10 from a count of 4 gives -6, which is clamped to 1.
		ItemCount -= 10;
		if (ItemCount < 1)
		{
			ItemCount = 1;
		}
		CalcExpAndLevelUpValue(mSelectItemData);
		TextColor();
		mCountLabel.text = textColor + ItemCount;
		SetArrowActive();
		holdPressBtn_right.SetActionHoldPress(null);
		holdPressBtn_left.SetActionHoldPress(null);
		holdPressBtn_right10.SetActionHoldPress(null);
		isBottonAble = true;
		mUseItemButton.enabled = false;
	}

	/// <summary>
	/// Recomputes the preview from the displayed level and exp without changing them; only
	/// nextLevel, mTotalGetExp, the NextValue fields and the labels change. Under effect_id 60 each
	/// item adds effect_value exp. Under 70 each item adds effect_value levels and the exp is kept.
	/// Any other id leaves the level and exp as they are, with a total of zero.
	/// </summary>
	public void CalcExpAndLevelUpValue(Network.ItemData itemData)
	{
		int maxValue = this.mParamLevel.MaxValue;
		nextLevel = this.mParamLevel.CurrentValue;
		int currentExp = this.mParamExp.CurrentValue;
		int restExp = this.mParamExp.CurrentValue;
		mTotalGetExp = 0;
		switch (itemData.effect_id)
		{
		case 60:
		{
			// Equivalent to ItemCount times effect_value; 3 items of 100 give 300.
			for (int j = 0; j < ItemCount; j++)
			{
				mTotalGetExp += itemData.effect_value;
			}
			restExp = mTotalGetExp;
			// While the exp in hand plus the remainder meets a level's requirement, pays the
			// shortfall, zeroes the exp in hand and advances one level. Example: level 5 needs
			// 200, exp is 150, and 300 is granted. Paying 50 leaves 250 at level 6. If level 6
			// needs 220, paying it leaves 30 at level 7. If level 7 needs more than 30, the
			// previewed exp is 30.
			while (true)
			{
				DataBase.PlayerLevelData playerLevelData = DataBase.PlayerLevels.Get(nextLevel, mUserRarityId);
				int needExp = playerLevelData.exp - currentExp;
				if (currentExp + restExp >= playerLevelData.exp)
				{
					restExp -= needExp;
					currentExp = 0;
					nextLevel++;
					// Reaching the cap ends the walk and drops any leftover exp.
					if (nextLevel >= maxValue)
					{
						restExp = 0;
						nextLevel = maxValue;
						break;
					}
				}
				else
				{
					// Adds back the exp already held, so the result is the full exp inside the
					// previewed level.
					restExp += currentExp;
					if (nextLevel >= maxValue)
					{
						nextLevel = maxValue;
						restExp = 0;
					}
					break;
				}
				// Stops when the exp runs out exactly on a level boundary.
				if (currentExp + restExp == 0)
				{
					break;
				}
			}
			break;
		}
		case 70:
		{
			for (int i = 0; i < ItemCount; i++)
			{
				mTotalGetExp += itemData.effect_value;
			}
			restExp = currentExp;
			// Levels add directly: level 10 plus 2 items of 5 gives 20, capped at the maximum.
			nextLevel += mTotalGetExp;
			if (nextLevel >= maxValue)
			{
				nextLevel = maxValue;
			}
			break;
		}
		}
		this.mParamLevel.NextValue = nextLevel;
		this.mParamExp.NextValue = restExp;
		this.mLevelLabel.text = string.Format(UP_FORMAT, this.mParamLevel.MaxValue, this.mParamLevel.NextValue);
		this.mCurrentLevelLabel.text = this.mParamLevel.CurrentValue.ToString();
		this.mExpLabel.text = string.Format(UP_FORMAT, this.mParamExp.MaxValue, this.mParamExp.NextValue);
		this.mCurrentExpLabel.text = this.mParamExp.CurrentValue.ToString();
	}

	private void InitialParam()
	{
		this.m_AnimeStep = AnimeStep.Start_Anime;
		ItemCount = 1;
		this.mRatio = 0f;
		this.mNextExp = 0;
		this.mNextMaxExp = 0;
		this.mInterval = 0;
		this.mTotalGetExp = 0;
		this.mIsStart = false;
		// Setup runs this, so a fresh Setup leaves the touch setting off until an animation
		// starts.
		Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen(enableTouch: false);
	}

	private void ChangeState(int state)
	{
		this.mCurrentState = state;
		this.m_AnimeStep = AnimeStep.Start_Anime;
		this.mRatio = 0f;
	}

	/// <summary>
	/// Sets the random per-frame step range from a level's requirement. For maxExp 900, rate is 3,
	/// the minimum is 30*3+20 = 110 and the maximum is 121. Integer Random.Range excludes the
	/// maximum, so steps run from 110 to 120. Requirements under 300 give steps of 20 to 30.
	/// </summary>
	private void SetCountValue(int maxExp)
	{
		int baseExp = 300;
		int rate = maxExp / baseExp;
		this.mCountMinValue = baseExp / 10 * rate + 20;
		this.mCountMaxValue = this.mCountMinValue + 11;
	}

	/// <summary>
	/// Animates toward the mTotalGetExp left by the last CalcExpAndLevelUpValue. The touch setting
	/// and the generic event handler stay set until Finish_Anime or OnClick.
	/// </summary>
	public void StartExpUpAnimation(System.Action callbackFinishAnimation)
	{
		this.mIsStart = true;
		this.mCallbackFinishAnimation = callbackFinishAnimation;
		Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen(enableTouch: true);
		ChangeState(1);
		UICamera.genericEventHandler = base.gameObject;
	}

	/// <summary>
	/// Animates toward the NextValue fields from the last CalcExpAndLevelUpValue. Cleanup is the
	/// same as for the exp-up animation.
	/// </summary>
	public void StartLevelUpAnimation(System.Action callbackFinishAnimation)
	{
		this.mIsStart = true;
		this.mCallbackFinishAnimation = callbackFinishAnimation;
		Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen(enableTouch: true);
		ChangeState(2);
		UICamera.genericEventHandler = base.gameObject;
	}

	public bool IsFinishAnimation()
	{
		return !this.mIsStart;
	}

	/// <summary>
	/// Does nothing between runs. The step methods receive deltaTime but advance by a random amount
	/// per frame rather than by time.
	/// </summary>
	private void Update()
	{
		if (!this.mIsStart)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		switch (this.mCurrentState)
		{
		case 1:
			ProcExpUpAnimation(deltaTime);
			break;
		case 2:
			ProcLevelUpAnimation(deltaTime);
			break;
		}
	}

	private void ProcExpUpAnimation(float time)
	{
		int addValue = Random.Range(this.mCountMinValue, this.mCountMaxValue);
		// Each level is one pass that begins at Start_Anime. It finishes when the level is capped
		// or no exp is left, fills to a partial target through ParamUp_End when the remainder
		// falls short, and otherwise fills the whole level through ParamUp_Continue.
		if (this.m_AnimeStep == AnimeStep.Start_Anime)
		{
			DataBase.PlayerLevelData playerLevelData = DataBase.PlayerLevels.Get(this.mParamLevel.CurrentValue, this.mUserRarityId);
			this.mNextExp = playerLevelData.exp;
			this.mNextMaxExp = playerLevelData.exp;
			this.mInterval = this.mNextExp - this.mParamExp.CurrentValue;
			SetCountValue(this.mNextExp);
			if (this.mParamLevel.CurrentValue >= this.mParamLevel.MaxValue)
			{
				this.m_AnimeStep = AnimeStep.Finish_Anime;
			}
			else if (this.mTotalGetExp <= 0)
			{
				this.m_AnimeStep = AnimeStep.Finish_Anime;
			}
			else if (this.mParamExp.CurrentValue + this.mTotalGetExp < this.mNextExp)
			{
				// The target is where the remaining exp stops: exp 40 with 60 left targets 100.
				this.mNextExp = this.mParamExp.CurrentValue + this.mTotalGetExp;
				this.m_AnimeStep = AnimeStep.ParamUp_End;
			}
			else
			{
				this.m_AnimeStep = AnimeStep.ParamUp_Continue;
			}
		}
		else if (this.m_AnimeStep == AnimeStep.ParamUp_Continue)
		{
			this.mParamExp.CurrentValue += addValue;
			if (this.mParamExp.CurrentValue >= this.mNextExp)
			{
				// Spends only the exp that was missing when this pass began. The next Start_Anime
				// then sees what remains.
				this.mTotalGetExp -= this.mInterval;
				this.mParamExp.CurrentValue = 0;
				this.mParamLevel.CurrentValue++;
				this.mIsLevelUp = true;
				if (this.mParamLevel.CurrentValue >= this.mParamLevel.MaxValue)
				{
					this.mParamLevel.CurrentValue = this.mParamLevel.MaxValue;
					this.mParamExp.CurrentValue = 0;
				}
				this.mLevelLabel.text = string.Format(UP_FORMAT, this.mParamLevel.MaxValue, this.mParamLevel.NextValue);
				this.mCurrentLevelLabel.text = this.mParamLevel.CurrentValue.ToString();
				this.m_AnimeStep = AnimeStep.Start_Anime;
			}
			this.mExpLabel.text = string.Format(UP_FORMAT, this.mParamExp.MaxValue, this.mParamExp.NextValue);
			this.mCurrentExpLabel.text = this.mParamExp.CurrentValue.ToString();
			// Divides by the full requirement, so a partial target shows a partly filled gauge.
			this.mExpGauge.fillAmount = (float)this.mParamExp.CurrentValue / (float)this.mNextMaxExp;
		}
		else if (this.m_AnimeStep == AnimeStep.ParamUp_End)
		{
			this.mParamExp.CurrentValue += addValue;
			if (this.mParamExp.CurrentValue >= this.mNextExp)
			{
				// Snapping to the target keeps the random step from overshooting it.
				this.mParamExp.CurrentValue = this.mNextExp;
				this.m_AnimeStep = AnimeStep.Finish_Anime;
			}
			this.mExpLabel.text = string.Format(UP_FORMAT, this.mParamExp.MaxValue, this.mParamExp.NextValue);
			this.mCurrentExpLabel.text = this.mParamExp.CurrentValue.ToString();
			this.mExpGauge.fillAmount = (float)this.mParamExp.CurrentValue / (float)this.mNextMaxExp;
		}
		else if (this.m_AnimeStep == AnimeStep.Finish_Anime)
		{
			if (this.mCallbackFinishAnimation != null)
			{
				this.mCallbackFinishAnimation();
			}
			this.mIsStart = false;
			Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen(enableTouch: false);
			UICamera.genericEventHandler = null;
		}
	}

	/// <summary>
	/// Fills whole levels while the displayed level is below the previewed NextValue, then fills
	/// exp up to the previewed leftover and finishes. No level lookup uses mTotalGetExp here; the
	/// stored NextValue fields set the stopping point.
	/// </summary>
	private void ProcLevelUpAnimation(float time)
	{
		int addValue = Random.Range(this.mCountMinValue, this.mCountMaxValue);
		if (this.m_AnimeStep == AnimeStep.Start_Anime)
		{
			DataBase.PlayerLevelData playerLevelData = DataBase.PlayerLevels.Get(this.mParamLevel.CurrentValue, this.mUserRarityId);
			this.mNextExp = playerLevelData.exp;
			this.mNextMaxExp = playerLevelData.exp;
			SetCountValue(this.mNextExp);
			if (this.mParamLevel.CurrentValue < this.mParamLevel.NextValue)
			{
				this.m_AnimeStep = AnimeStep.ParamUp_Continue;
			}
			else if (this.mParamLevel.CurrentValue == this.mParamLevel.NextValue)
			{
				// The final pass targets the leftover exp from the preview instead of the level's
				// full requirement.
				this.mNextExp = this.mParamExp.NextValue;
				this.m_AnimeStep = AnimeStep.ParamUp_End;
			}
		}
		else if (this.m_AnimeStep == AnimeStep.ParamUp_Continue)
		{
			this.mParamExp.CurrentValue += addValue;
			if (this.mParamExp.CurrentValue >= this.mNextExp)
			{
				this.mTotalGetExp -= this.mInterval;
				this.mParamExp.CurrentValue = 0;
				this.mParamLevel.CurrentValue++;
				this.mIsLevelUp = true;
				if (this.mParamLevel.CurrentValue >= this.mParamLevel.MaxValue)
				{
					this.mParamLevel.CurrentValue = this.mParamLevel.MaxValue;
					this.mParamExp.CurrentValue = 0;
				}
				this.mLevelLabel.text = string.Format(UP_FORMAT, this.mParamLevel.MaxValue, this.mParamLevel.NextValue);
				this.mCurrentLevelLabel.text = this.mParamLevel.CurrentValue.ToString();
				this.m_AnimeStep = AnimeStep.Start_Anime;
			}
			this.mExpLabel.text = string.Format(UP_FORMAT, this.mParamExp.MaxValue, this.mParamExp.NextValue);
			this.mCurrentExpLabel.text = this.mParamExp.CurrentValue.ToString();
			this.mExpGauge.fillAmount = (float)this.mParamExp.CurrentValue / (float)this.mNextMaxExp;
		}
		else if (this.m_AnimeStep == AnimeStep.ParamUp_End)
		{
			this.mParamExp.CurrentValue += addValue;
			if (this.mParamExp.CurrentValue >= this.mNextExp)
			{
				this.mParamExp.CurrentValue = this.mNextExp;
				this.m_AnimeStep = AnimeStep.Finish_Anime;
			}
			this.mExpLabel.text = string.Format(UP_FORMAT, this.mParamExp.MaxValue, this.mParamExp.NextValue);
			this.mCurrentExpLabel.text = this.mParamExp.CurrentValue.ToString();
			this.mExpGauge.fillAmount = (float)this.mParamExp.CurrentValue / (float)this.mNextMaxExp;
		}
		else if (this.m_AnimeStep == AnimeStep.Finish_Anime)
		{
			if (this.mCallbackFinishAnimation != null)
			{
				this.mCallbackFinishAnimation();
			}
			this.mIsStart = false;
			Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen(enableTouch: false);
			UICamera.genericEventHandler = null;
		}
	}

	/// <summary>
	/// Held as a struct in fields, so writes such as mParamLevel.CurrentValue++ change the stored
	/// value directly. Working on a local copy would not.
	/// </summary>
	private struct ParamData
	{
		public int CurrentValue;

		public int MaxValue;

		public int NextValue;

		public int NextValue_Total;

		public ParamData(int current, int max, int next, int next_total)
		{
			CurrentValue = current;
			MaxValue = max;
			NextValue = next;
			NextValue_Total = next_total;
		}
	}

	/// <summary>
	/// Step within one pass, shared by both animations. ChangeState and each completed level reset
	/// it to Start_Anime.
	/// </summary>
	private enum AnimeStep
	{
		Start_Anime,
		ParamUp_Continue,
		ParamUp_End,
		Finish_Anime
	}
}
