/*
 * Runs a Unity team-organization screen. It lays out the user's or partner's player models on a
 * court and lets the user drag a model, or a member-list entry, onto another model. A drop opens a
 * confirmation popup, and its OK writes the exchange into TeamUtility's shared team data, then
 * moves or creates models. Per-frame touch handling lives in _Update: it raycasts to pick a model,
 * moves it once the finger passes a 30-pixel threshold, opens a detail view after a 1.5-second
 * still press, and on release either opens a quick status panel or starts an exchange. OnDragList
 * and DragModelCreate start the same kind of drag from the member list by first building a
 * temporary model, and all these paths share the drag fields, m_selectListIndex and the popup's
 * selected items.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DataBase;

/// <summary>
/// Abstract base: subclasses supply Init, Kill, SetupPlayer, SetUpPlayerData and
/// ChangeStamenOrBench. StepChange is invoked without a null check, so it must be assigned before
/// any popup, tap or cancel path runs.
/// </summary>
public abstract class TeamOrganizationBase : MonoBehaviour 
{
    /// <summary>
    /// Bit flags: NONE is 1, STAMEN 2, BENTCH 4 and MULTI 6. OnClickOk ORs the two players'
    /// classifications and compares the result with MULTI. That equals MULTI only when one is
    /// STAMEN and the other BENTCH, because a NONE adds bit 1: NONE|BENTCH gives 5, and
    /// STAMEN|STAMEN gives 2.
    /// </summary>
    public enum eMemberType
    {
        NONE = 1 << 0,
        STAMEN = 1 << 1,
        BENTCH = 1 << 2,
        MULTI = (STAMEN | BENTCH),
    }

    /// <summary>
    /// Signature of the hook that DrawPlayerDetail runs after the detail view has finished its Init
    /// coroutine; SetCallback stores it in CallBackPlayerDetailDraw.
    /// </summary>
    public delegate void PlayerDetailDraw();
    public PlayerDetailDraw CallBackPlayerDetailDraw = null;
    
    /// <summary>
    /// Optional hook that SwapModel runs after rearranging models and before SetUpPlayerData; every
    /// call is null-checked, so leaving it null is allowed.
    /// </summary>
    public System.Action ListReset = null;

    // Event Delegate
    public System.Action<TeamScene.eTeamSceneStep> StepChange = null;

    /// <summary>
    /// Starts a 0.7-second fade-out through the FadeManager singleton and passes _callback along
    /// unchanged; null is the default and is allowed.
    /// </summary>
    public void SceneChange(System.Action _callback = null)
    {
        Singleton<FadeManager>.Instance.FadeOut(0.7f, _callback, false, true);
    }

    #region UI_SERIALIZE_FIELDS
    [SerializeField]
    protected TeamPlayerSetting m_teamPlayerSetting;

    public TeamPlayerSetting TeamPlayerSetting
    {
        get { return m_teamPlayerSetting; }
    }

    [SerializeField]
    protected GameObject m_PlayeObject;

    [SerializeField]
    protected GameObject m_PlayerDataGroupObj;

    [SerializeField] protected UIPanel m_uiPanel = null;

    /// <summary>
    /// Pool behind the member list. SetListCreator must be called before ListPoolEnableAccess,
    /// OnClickListItem, DragModelCreate or the tap handling in _Update, because they all
    /// dereference this field without a null check.
    /// </summary>
    protected CListPoolCreator		m_saveListPoolCreator = null;
    public void SetListCreator(CListPoolCreator in_list)
    {
        m_saveListPoolCreator = in_list;
    }

    static public PositionId m_tutorialPositionId = PositionId._PG;

    /// <summary>
    /// Switches member-list scrolling by toggling the UIScrollView on the pool's GameObject.
    /// Touching a court model turns it off and MouseUp turns it back on, so the list does not
    /// scroll under a finger that is dragging a model.
    /// </summary>
    private void ListPoolEnableAccess(bool in_isEnable)
    {
        m_saveListPoolCreator.gameObject.GetComponent<UIScrollView>().enabled = in_isEnable;
    }

    [SerializeField]
    private Camera MainCamera;

    [SerializeField]
    protected PopUpGroupAccess PopUpGroup;

    [SerializeField]
    protected UIButton RightButton;

    [SerializeField]
    protected TeamButtonGroupAccess TeamButtonAccess;
    public TeamButtonGroupAccess _TeamButtonAccess
    {
        get { return TeamButtonAccess; }
    }

    [SerializeField]
    protected TeamNameAndScore TeamNameAndScoreAccess;

    
    [SerializeField]
    private GameObject CircleGroup;

    [SerializeField]
    private UISprite CircleSpriteMove;

    [SerializeField]
    private UISprite CircleSpriteChange;

    [SerializeField]
    protected GameObject PlayerScrollParent;

    public void SetCallback(PlayerDetailDraw in_callBack)
    {
        CallBackPlayerDetailDraw = in_callBack;
    }

    [SerializeField]
    private GameObject PlayerDetailsPrefab;
    /// <summary>
    /// Detail view instance that DrawPlayerDetail creates on first use and reuses afterwards. It
    /// stays null until then, and OnBackFromPlayerDetail reports that as false.
    /// </summary>
    protected GameObject m_playerDetailsObj = null;

    [SerializeField]
    protected UISprite CourtSprite;

    [SerializeField]
    protected SimpleStatusGroup _SimpleStatusGroup;

    #endregion

    /// <summary>
    /// Scene controller used for effects, sorting and the detail view. It is dereferenced without
    /// null checks, so it must be set before SwapModel, OnClickOk or RefreshComboEffect run.
    /// </summary>
    protected TeamScene m_TeamScene;

    #region DRAG_PARAM
    protected bool m_isRun = false;
    /// <summary>
    /// Becomes true once a model is picked, by touch or from the list, and stays true until
    /// release. While it is set, OnDragList ignores new list drags and IsOnDragPlayerModel reports
    /// a drag.
    /// </summary>
    protected bool m_isDragModeOn = false;
    /// <summary>
    /// Raised by OnDragList before the model is created asynchronously, so repeated drag events are
    /// ignored meanwhile. A negative item index, the creation callback (when a finger is down) or
    /// MouseUp clears it.
    /// </summary>
    private bool m_isModelDrag = false;
    /// <summary>
    /// Number parsed from part 1 of the picked model's underscore-separated name. It is compared
    /// with user player ids, list entries and team member arrays; -1 means nothing has been picked
    /// yet.
    /// </summary>
    protected int m_playerIndex = -1;
    protected bool m_isPress = false;
    /// <summary>
    /// Seconds the finger has stayed within the move threshold; reaching 1.5 opens the detail view,
    /// and any movement past the threshold resets it to 0.
    /// </summary>
    protected float m_pressCount = 0.0f;
    /// <summary>
    /// User player id of the list candidate whose temporary model is shown, or 0 when there is
    /// none. The cancel, detail and drop cleanups remove the model registered under this id.
    /// </summary>
    protected int m_selectListIndex = 0;

    /// <summary>
    /// The model being dragged. Opponent picks never set it, which is why MouseUp, which
    /// dereferences it, is called only for the user's own models.
    /// </summary>
    private GameObject m_hitObject = null;
    /// <summary>
    /// The court model or list item under the finger where the current drag would drop. It is
    /// cleared once a drop is resolved or abandoned.
    /// </summary>
    private GameObject m_hitObjectCheck = null;

    /// <summary>
    /// Screen position where the drag started; the drag offset fed to MoveCheck is measured from
    /// here.
    /// </summary>
    private Vector3 m_pos = Vector3.zero;
    /// <summary>
    /// Local position the dragged model returns to in MouseUp.
    /// </summary>
    private Vector3 m_defaultPos = Vector3.zero;
    #endregion

    #region MODEL_POSITION	

    /// <summary>
    /// Local court positions indexed by lineup slot: 0–4 for the first five members and 5–9 for the
    /// rest. Entries 5–9 repeat the x and y of 0–4; z is 0 there, while slots 0 and 2 use 50.
    /// SwapModel, RefreshComboEffect and GetModelPosition index into it, so slot indexes must stay
    /// below 10.
    /// </summary>
    protected Vector3[] m_modelLocalPositionArray = new Vector3[]{   new Vector3(-10.0f, 0.0f, 50.0f),
																	new Vector3(0.0f, -110.0f, 00.0f),
																	new Vector3(270.0f, 0.0f, 50.0f),
																	new Vector3(330.0f, -116.0f, 00.0f),
																	new Vector3(150.0f, -60.0f, 00.0f),

																	new Vector3(-10.0f, 0.0f, 00.0f),
																	new Vector3(0.0f, -110.0f, 00.0f),
																	new Vector3(270.0f, 0.0f, 00.0f),
																	new Vector3(330.0f, -116.0f, 00.0f),
																	new Vector3(150.0f, -60.0f, 00.0f)};
	
    /// <summary>
    /// Same slot layout as m_modelLocalPositionArray but for the partner team; GetModelPosition and
    /// RefreshComboEffect use it when the partner team is shown.
    /// </summary>
    protected Vector3[] m_modelPartnerLocalPositionArray = new Vector3[]{   new Vector3(320.0f, 0.0f, 50.0f),
																			new Vector3(350.0f, -110.0f, 00.0f),
																			new Vector3(60.0f, 0.0f, 50.0f),
																			new Vector3(20.0f, -110.0f, 00.0f),
																			new Vector3(190.0f, -60.0f, 00.0f),

																			new Vector3(320.0f, 0.0f, 00.0f),
																			new Vector3(350.0f, -110.0f, 00.0f),
																			new Vector3(60.0f, 0.0f, 00.0f),
																			new Vector3(20.0f, -110.0f, 00.0f),
																			new Vector3(190.0f, -60.0f, 00.0f)};
	#endregion

    public abstract void Init(TeamScene teamScene);
    public abstract void Kill();

    /// <summary>
    /// User player id whose data object TutorialMakerDraw marks; nothing in this class changes it
    /// from 0.
    /// </summary>
    protected int     m_tutorialUserPlayerId = 0;

    /// <summary>
    /// While true, _Update returns at once, so court touches are ignored while a sub window such as
    /// the detail view is shown.
    /// </summary>
    private bool m_isDrawSubWindow = false;
    public bool IsSubWindowDraw
    {
        get { return m_isDrawSubWindow; }
        set { m_isDrawSubWindow = value; }
    }

    #region SWITCH_CUSTOM_PARAM

    private bool m_isUserFlg = true;

    /// <summary>
    /// Setting this also writes TeamUtility.IsUserTeam, which keeps the shared flag in step.
    /// Writing m_isUserFlg directly would leave the two out of sync. IsUser exposes the same value
    /// read-only.
    /// </summary>
    protected bool m_isUser
    {
        get { return m_isUserFlg; }
        set
        {
            m_isUserFlg = value;
            TeamUtility.IsUserTeam = value;
        }
    }

    public bool IsUser
    {
        get { return m_isUserFlg; }
    }

    /// <summary>
    /// Chooses which half of the lineup is displayed. True means slots 0–4 and the starting-member
    /// arrays; false means slots from 5 on and the bench arrays. It drives the court sprite, the
    /// index ranges in the selection loops, SwapModel's membership test and RefreshComboEffect.
    /// </summary>
    protected bool m_isStartingMember = true;

    public bool IsStartingMember
    {
        get { return m_isStartingMember; }
        set{ m_isStartingMember = value; }
    }

    #endregion

    protected bool    m_isArrowPush = false;
    /// <summary>
    /// Outside the tutorial, a touch can start a pick only while m_isMoveEnd is true and
    /// m_isDragEnd is false. This class only reads both flags.
    /// </summary>
    protected bool    m_isMoveEnd   = false;
    protected bool    m_isDragEnd   = false;
    protected Vector3 m_vBeforePos  = Vector3.zero;

    /// <summary>
    /// Starts false and becomes true in OnClickOk. The tutorial-only pick path in _Update requires
    /// false, so that path works only until the first confirmed exchange.
    /// </summary>
    private bool    m_isTutorial	= false;
    /// <summary>
    /// True while the dragged model came from the member list. In that case list items are not
    /// accepted as drop targets; only court models are.
    /// </summary>
    private bool m_isListDrag = false;
    /// <summary>
    /// True when the list entry being handled is already in the displayed half of the lineup, so no
    /// temporary model is created for it.
    /// </summary>
    private bool m_isDup = false;

    public bool IsTutorial
    {
        get { return m_isTutorial; }
    }

    public abstract IEnumerator SetupPlayer(Network.UserTeamData in_teamData,bool in_isUser = true);

    /// <summary>
    /// SwapModel calls this with the already updated user team after it has moved models and run
    /// ListReset.
    /// </summary>
    public abstract void SetUpPlayerData(Network.UserTeamData in_teamData, bool in_isUser = true);

    public void SetHeader(bool isOwnTeam, bool enableScore)
    {
        TeamNameAndScoreAccess.SetActiveScore(enableScore);
        TeamNameAndScoreAccess.SetActiveTeamInfo(isOwnTeam);
    }

    /// <summary>
    /// Records whether a sub window is showing. Unless in_isActiveControl is false, it also hides
    /// the team button group while the window shows and restores it otherwise. Passing false only
    /// updates the flag, which still stops _Update from handling touches.
    /// </summary>
    public virtual void ChangeDrawSubWindow(bool in_isDrawSubWindow,bool in_isActiveControl = true)
    {
        m_isDrawSubWindow = in_isDrawSubWindow;

        if(in_isActiveControl == false)
        {
            return;
        }

        if(m_isDrawSubWindow == true)
        {
            TeamButtonAccess.gameObject.SetActive(false);
        }
        else
        {
            TeamButtonAccess.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Redraws one user player's data object. If an object exists for the id, that player becomes
    /// TeamUtility's current user player and its master data is loaded before SetupData runs; ids
    /// with no data object are ignored.
    /// </summary>
    public void OnceDataUpdate(int in_userPlayerId)
    {
        var obj = m_teamPlayerSetting.GetDataObj(true,in_userPlayerId);
        if(obj != null)
        {
            PlayerDrawData data_obj = obj.GetComponent<PlayerDrawData>();
            Network.UserPlayerData userData = TeamUtility.GetUserPlayerData(in_userPlayerId,true);
            TeamUtility.SetUserPlayerData(userData);
			TeamUtility.GetPlayerData(userData.player_id);
            data_obj.SetupData(false, true);
        }
    }

    /// <summary>
    /// The court image follows m_isStartingMember: "court" for the starting view, "court_sub" for
    /// the bench view.
    /// </summary>
    protected void ChangeCourtSprite()
    {
        if(m_isStartingMember == true)
        {
            CourtSprite.spriteName = "court";
        }
        else
        {
            CourtSprite.spriteName = "court_sub";
        }
    }

    /// <summary>
    /// Coroutine that moves models after OnClickOk has already written the exchange into the team
    /// data. in_afterIndex is the slot the After player now holds; in_beforeIndex is the slot the
    /// Before player moved to, or -1. There are three cases. With no Before model, the After
    /// player's model is created at its slot. With both players in the displayed half, the two
    /// models trade places. Otherwise only the After model moves, to the slot that was found.
    /// </summary>
    protected virtual IEnumerator SwapModel(Network.UserTeamData in_userTeamData,
                                            int in_beforeIndex,
                                            Network.UserPlayerData in_beforeUserPlayer,
                                            int in_afterIndex,
                                            Network.UserPlayerData in_afterUserPlayer)
    {
        // A null Before player, meaning an empty slot was filled, becomes id 0. That id is then
        // used in the GetModel lookup below, which decides whether the creation branch runs.
        int in_beforeUserPlayerId = in_beforeUserPlayer == null ? 0 : in_beforeUserPlayer.user_player_id;
        int in_afterUserPlayerId = in_afterUserPlayer.user_player_id;

        // Both arrays are built slot by slot from the already updated team data, so entry
        // in_afterIndex describes the After player. SearchPlayerId returns master player ids, not
        // positions.
        int[]   playerIdArray   = SearchPlayerId(in_userTeamData);
        string[]    uniformNumArray = GetUniformNumberArray();

        int originalTeamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;

        GameObject beforeObj = m_teamPlayerSetting.GetModel(in_beforeUserPlayerId,true);
        Vector3 beforePos = Vector3.zero;
        // When a Before model exists, the After player's target position is its new slot
        // in_afterIndex.
        if (beforeObj != null)
        {
            beforePos = m_modelLocalPositionArray[in_afterIndex];
        }
        else
        {
            // ベンチメンバーから新規に要員追加
            TeamUtility.SetUserTeamData(in_userTeamData);

            Debug.Log("<color=yellow> BeforeIndex = " + in_beforeIndex + " userPlayerId = " + in_beforeUserPlayerId + "</color>");
            Debug.Log("<color=yellow> AfterIndex = " + in_afterIndex + " userPlayerId = " + in_afterUserPlayerId + "</color>");

            int shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(in_afterUserPlayer);
            yield return StartCoroutine(m_teamPlayerSetting.CreatePlayer(in_afterUserPlayerId,
			                                                             playerIdArray[in_afterIndex],
			                                                             uniformNumArray[in_afterIndex],
			                                                             originalTeamId, shoesImageId,
			                                                             m_modelLocalPositionArray[in_afterIndex],
			                                                             m_teamPlayerSetting.UserPlayerRotation[in_afterIndex],
			                                                             new Vector3(70f,70f,70f),0));
            // Effect slots run 0–4 for either half of the lineup, so slots 5–9 map back by
            // subtracting 5; slot 7, for example, uses effect slot 2.
            int killerObjIndex = in_afterIndex;
            if(in_afterIndex >= 5)
            {
                killerObjIndex -= 5;
            }
            m_TeamScene.SetKillerPlayerEffect(killerObjIndex,in_afterUserPlayer,m_modelLocalPositionArray[in_afterIndex]);
            // Removes the data object registered under the slot's negative key, in_afterIndex *
            // -10 (slot 3 gives -30), before the new player's data object is shown.
            m_teamPlayerSetting.RemoveObjData(in_afterIndex * -10);
            m_teamPlayerSetting.GetDataObj(true, in_afterUserPlayerId).SetActive(true);
            // The state object and the model get the same slot position so the two stay aligned.
            m_teamPlayerSetting.SetStateObjectPosition(in_afterUserPlayerId,m_modelLocalPositionArray[in_afterIndex]);
            m_teamPlayerSetting.GetModel(in_afterUserPlayerId,true).transform.localPosition = m_modelLocalPositionArray[in_afterIndex];
			if(ListReset != null)
			{
				ListReset();
			}
			SetUpPlayerData(in_userTeamData,true);
            m_teamPlayerSetting.AnimationChangeOnec(in_afterUserPlayerId,true);
            // Leaving here skips the closing animation and combo refresh at the end of the method,
            // so RefreshComboEffect does not run for a newly created model; its animation is
            // started just above instead.
            yield break;
        }

        // スタメンorベンチの差し替え
        GameObject  afterObj = m_teamPlayerSetting.GetModel(in_afterUserPlayerId,true);
        Vector3     afterPos = Vector3.zero;

        // afterPos stays at zero unless the After model exists and the Before player has a real
        // slot; with in_beforeIndex -1 there is no slot position to use.
        if (afterObj != null && in_beforeIndex != -1)
        {
            afterPos = m_modelLocalPositionArray[in_beforeIndex];
        }

        // Membership is tested against the half currently displayed, using the updated data.
        // isBeforeStamen and isAfterStamen therefore mean "now in the displayed half", not where
        // the players started.
        int[]   userPlayerIdArray;
        if (m_isStartingMember == true)
        {
            userPlayerIdArray = TeamUtility.GetTeamMemberArray(in_userTeamData, UserTeamCategory.StartingMember);
        }
        else
        {
            userPlayerIdArray = TeamUtility.GetTeamMemberArray(in_userTeamData, UserTeamCategory.BenchMember);
        }
        bool isBeforeStamen = false;
        bool isAfterStamen = false;
        int teamIndex = -1;
        // The start expression is n/2 - n/2, which is 0 for any length, so the whole array is
        // scanned. teamIndex keeps the last slot where either player was found.
        for (int i = userPlayerIdArray.Length / 2 - userPlayerIdArray.Length / 2; i < userPlayerIdArray.Length; ++i)
        {
            if (userPlayerIdArray[i] == in_beforeUserPlayerId)
            {
                isBeforeStamen = true;
                teamIndex = i;
            }
            else if (userPlayerIdArray[i] == in_afterUserPlayerId)
            {
                isAfterStamen = true;
                teamIndex = i;
            }
        }

        Debug.Log("<color=lime>isAfterStamen = " + isAfterStamen + " isBeforeStamen = " + isBeforeStamen + "</color>");
        // Both players are in the displayed half, so the two models swap positions and each gets
        // the effect for its new slot.
        if (isAfterStamen == true && isBeforeStamen == true)
        {
            TeamUtility.SetUserTeamData(in_userTeamData);

            beforeObj.transform.localPosition = afterPos;
            afterObj.transform.localPosition = beforePos;

            // ステート取得種目用のモデルの座標を更新
            m_teamPlayerSetting.SetStateObjectPosition(in_beforeUserPlayerId,afterPos);
            m_teamPlayerSetting.SetStateObjectPosition(in_afterUserPlayerId,beforePos);

            int killerObjIndex = in_beforeIndex;
            if(killerObjIndex >= 5)
            {
                killerObjIndex -= 5;
            }
            m_TeamScene.SetKillerPlayerEffect(killerObjIndex,in_beforeUserPlayer,m_modelLocalPositionArray[in_beforeIndex]);

            killerObjIndex = in_afterIndex;
            if(killerObjIndex >= 5)
            {
                killerObjIndex -= 5;
            }
            m_TeamScene.SetKillerPlayerEffect(killerObjIndex,in_afterUserPlayer,m_modelLocalPositionArray[in_afterIndex]);
			if(ListReset != null)
			{
				ListReset();
			}
			SetUpPlayerData(in_userTeamData,true);

            m_teamPlayerSetting.AnimationChangeOnec(in_beforeUserPlayerId,true);

        }
        else
        {
            // Only one of the two was found, so teamIndex is that player's slot. The After model
            // is moved there with its state object and effect, its data object is shown, and the
            // Before player's model entry is removed.
            if(teamIndex == -1)
            {
                Debug.LogError("Miss Index [-1] !!");
            }

            TeamUtility.SetUserTeamData(in_userTeamData);

            afterObj.transform.localPosition = m_modelLocalPositionArray[teamIndex];
            m_teamPlayerSetting.SetStateObjectPosition(in_afterUserPlayerId,m_modelLocalPositionArray[teamIndex]);
            m_TeamScene.SetKillerPlayerEffect(teamIndex,in_afterUserPlayer,m_modelLocalPositionArray[teamIndex]);

            m_teamPlayerSetting.GetDataObj(true, in_afterUserPlayerId).SetActive(true);
            m_teamPlayerSetting.RemoveUserPlayerIndex(in_beforeUserPlayerId);
			if(ListReset != null)
			{
				ListReset();
			}
			SetUpPlayerData(in_userTeamData, true);

        }
        // Both exchange cases reach this point. The After model plays its change animation, and
        // the combo effects are rebuilt for the starting view or cleared for the bench view.
        m_teamPlayerSetting.AnimationChangeOnec(in_afterUserPlayerId,true);
        RefreshComboEffect(m_isUser, m_isStartingMember);
    }

    public abstract void ChangeStamenOrBench();

    #region PopupGroup
    /// <summary>
    /// Confirms the popup's proposed exchange. It validates the pair, writes the exchange into
    /// TeamUtility's team data by slot, and counts a starter/bench exchange made after a match. It
    /// then closes the popup and starts SwapModel. Any rejection ends in OnClickCancel. Once
    /// validation passes, the step returns to Main even if no slot was changed.
    /// </summary>
    public virtual void OnClickOk()
    {
        // Snapshot of the team's user players, taken before any change so that the slot indexes
        // found below refer to the lineup as it was.
        Network.UserPlayerData[] userPlayerDataArray     = TeamUtility.SearchPlayerId(false);
        DataBase.PlayerData      getPlayerDataAfter      = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(PopUpGroup.AfterItem.SelectUserPlayerData.player_id);

        DataBase.PlayerData      getPlayerDataBefore     = null;

        if(PopUpGroup.BeforeItem.SelectUserPlayerData != null)
        {
            getPlayerDataBefore = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(PopUpGroup.BeforeItem.SelectUserPlayerData.player_id);
        }
        else
        {
            // With no Before player, the After player is being added to an empty slot. If the
            // After player is already on the bench there is nothing to add, so the popup is
            // cancelled.
            var benchArray = TeamUtility.GetTeamMemberArray(UserTeamCategory.BenchMember);
            bool isExistBenchMember = benchArray.Any(delegate(int n)
                                                     {
                                                        return n == PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id;
                                                     });

            if(isExistBenchMember == true)
            {
                OnClickCancel();
                return;
            }
        }

        // ユーザチームの要員を取得
        var meberArray = TeamUtility.GetTeamMemberArray(UserTeamCategory.All);


        // 重複データチェック
        if(TeamUtility.IsUseSamePlayerCheck() == true)
        {
			// Duplicate check, first pass: find whether each selected user player is already in
			// the team. With no Before player the scan stops after the first member, so only slot
			// 0 is tested for the After player.
			bool isUsePlayerAfter = false;
			bool isUsePlayerBefore = false;
			
			for(int i = 0;i < meberArray.Length;i++)
			{
				if(meberArray[i] == PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id)
				{
					isUsePlayerAfter = true;
				}
				
				if(PopUpGroup.BeforeItem.SelectUserPlayerData != null)
				{
					if(meberArray[i] == PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id)
					{
						isUsePlayerBefore = true;
					}
				}
				else
				{
					break;
				}
			}

			// If either player is not yet in the team, its master player id is compared with every
			// team member's, and a match opens the same-player dialog, whose close cancels. The
			// After player is checked when it is unused; otherwise the Before player is checked.
			// The loop stops at once when both share a player id.
			if(isUsePlayerAfter == false || isUsePlayerBefore == false)
			{
				for(int i = 0;i < userPlayerDataArray.Length;i++)
				{
					if(getPlayerDataBefore != null && getPlayerDataAfter.player_id == getPlayerDataBefore.player_id)
					{
						break;
					}
					
					DataBase.PlayerData comparePlayerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(userPlayerDataArray[i].player_id);
						
					int checkPlayerId = 0;

					if(isUsePlayerAfter == false)
					{
						checkPlayerId = getPlayerDataAfter.player_id;
					}
					else if(isUsePlayerBefore == false)
					{
						checkPlayerId = (getPlayerDataBefore != null) ? getPlayerDataBefore.player_id : 0;
					}

					if(checkPlayerId == 0)
					{
						continue;
					}

					if(comparePlayerData.player_id == checkPlayerId)
					{
						SimpleDialogManager.Instance.PopUpExistSamePlayer(delegate{ OnClickCancel(); });
						return;
					}
				}
            }
			else
			{
                // Both players are already in the team, so this is an exchange. In the displayed
                // range (0–4, or 5 to the end for the bench), no other member may share the After
                // player's player id, then none may share the Before player's. Finally
                // TeamUtility.IsExistSamePlayer must find no duplicate.
                Network.UserPlayerData[] teamPlayerArray = TeamUtility.SearchPlayerId(TeamUtility._UserTeamData, false, true);
                int i = 0;
                int j = 0;
                if(m_isStartingMember)
                {
                    i = 0;
                    j = 5;
                }
                else
                {
                    i = 5;
                    j = teamPlayerArray.Length;
                }

                for(int k = i;k < j;k++)
                {
                    if(teamPlayerArray[k].user_player_id == PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id)
                    {
                        continue;
                    }
                    if(teamPlayerArray[k].player_id == getPlayerDataAfter.player_id)
                    {
                        SimpleDialogManager.Instance.PopUpExistSamePlayer(delegate{ OnClickCancel(); });
                        return;
                    }
                }

                for(int k = i;k < j;k++)
				{
                    if(getPlayerDataBefore != null)
                    {
                        if(teamPlayerArray[k].user_player_id == PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id)
                        {
                            continue;
                        }

                        if(teamPlayerArray[k].player_id == getPlayerDataBefore.player_id)
                        {
                            SimpleDialogManager.Instance.PopUpExistSamePlayer(delegate{ OnClickCancel(); });
                            return;
                        }
                    }
                }
                if( TeamUtility.IsExistSamePlayer())
                {
                    SimpleDialogManager.Instance.PopUpExistSamePlayer(delegate{ OnClickCancel(); });
                    return;
                }
			}
        }

		// changeIndex holds the slot where the After player is placed, then the slot where the
		// Before player is placed; -1 means that slot was not changed. SwapModel receives
		// changeIndex[1] as its Before slot and changeIndex[0] as its After slot.
		bool           isChange      = false;
        int[]          changeIndex   = new int[]{-1,-1};
        int[]          targetUserpId = new int[]{-1,-1};

        // The After player takes the Before player's slot. The search runs over the snapshot, so
        // the index is the Before player's original position.
        if (PopUpGroup.BeforeItem.SelectUserPlayerData != null)
        {
            for (int i = 0; i < userPlayerDataArray.Length; i++)
            {
                if (PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id == userPlayerDataArray[i].user_player_id)
                {
                    changeIndex[0] = i;
                    targetUserpId[0] = userPlayerDataArray[i].user_player_id;
                    TeamUtility.ChangeTeamMember(i, PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id);
                    isChange = true;
                    break;
                }
            }
        }
        else
        {
            // With no Before player, the After player goes into the first empty slot, marked by id
            // 0 in the member array; if no slot is empty, isChange stays false.
            for (int i = 0; i < meberArray.Length; i++)
            {
                if (meberArray[i] == 0)
                {
                    changeIndex[0] = i;
                    targetUserpId[0] = 0;
                    // 対象保持位置にAfterユーザーの要員を代入
                    TeamUtility.ChangeTeamMember(i, PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id);
                    isChange = true;
                    break;
                }
            }
        }

        // Next, the Before player takes the After player's original slot. If the After player was
        // not in the team, nothing matches here, and only the first assignment happens, which
        // takes the Before player out of the team.
        if (PopUpGroup.BeforeItem.SelectUserPlayerData != null)
        {
            for (int i = 0; i < userPlayerDataArray.Length; i++)
            {
                if (PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id == userPlayerDataArray[i].user_player_id)
                {
                    changeIndex[1] = i;
                    targetUserpId[1] = userPlayerDataArray[i].user_player_id;
                    // 対象保持位置にBeforeユーザーの要員を代入
                    TeamUtility.ChangeTeamMember(i, PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id);
                    isChange = true;
                    break;
                }
            }
        }

        if (isChange == true)
        {
            Debug.Log("<color=lime>" + TeamUtility._UserTeamData.ToString() + "</color>");
            eMemberType beforeMember = eMemberType.NONE;
            eMemberType afterMember = eMemberType.NONE;
            // Only after the tutorial, for an exchange between two selected players, and when
            // arriving from PlayByPlay or Match, the updated lineup is inspected. If one player is
            // now a starter and the other is on the bench, SaveDataManager's member change count
            // is incremented and saved. A bench player swapped with a starter, for example, gives
            // STAMEN|BENTCH, which is MULTI.
            if(Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
            {
                if(PopUpGroup.BeforeItem.SelectUserPlayerData != null)
                {
                    if( Singleton<GameStateManager>.Instance.PrevScene == GameScene.PlayByPlay ||
                        Singleton<GameStateManager>.Instance.PrevScene == GameScene.Match)
                    {
                        int[] checkStart = TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData,UserTeamCategory.StartingMember);
                        int[] checkSub   = TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData,UserTeamCategory.BenchMember);
                        // Only the first five entries of both arrays are scanned, so the bench
                        // array must hold at least five entries.
                        for(int j = 0;j < 5;j++)
                        {
                            if(checkStart[j] == PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id)
                            {
                                afterMember = eMemberType.STAMEN;
                            }
                            else if(checkStart[j] == PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id)
                            {
                                beforeMember = eMemberType.STAMEN;
                            }

                            if(checkSub[j] == PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id)
                            {
                                afterMember = eMemberType.BENTCH;
                            }
                            else if(checkSub[j] == PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id)
                            {
                                beforeMember = eMemberType.BENTCH;
                            }
                        }

                        if((afterMember | beforeMember) == eMemberType.MULTI)
                        {
                            Debug.Log("<color=cyan> Change StartingMember And BenchMember!!!!</color>");

							SaveDataManager.Data.memberChangeCount++;
							SaveDataManager.Instance.Save();
                        }
                    }
                }
            }

			
            // The selected players are copied into locals before the popup is hidden and reset;
            // these locals are what SwapModel receives.
            int beforeUserId = PopUpGroup.BeforeItem.SelectUserPlayerData == null ? 0 : PopUpGroup.BeforeItem.SelectUserPlayerData.user_player_id;
            int afterUserId = PopUpGroup.AfterItem.SelectUserPlayerData.user_player_id;
            Network.UserPlayerData beforePlayer = PopUpGroup.BeforeItem.SelectUserPlayerData;
            Network.UserPlayerData afterPlayer  = PopUpGroup.AfterItem.SelectUserPlayerData;

            TeamButtonAccess.SetTotalData(true);
            PopUpGroup.gameObject.SetActive(false);
            PopUpGroup.Reset();
            m_selectListIndex = 0;
            // SwapModel runs as a coroutine, so the rest of this method finishes in this frame
            // while models may still be created over later frames.
            StartCoroutine(SwapModel(TeamUtility._UserTeamData,
                                     changeIndex[1],
                                     beforePlayer,
                                     changeIndex[0],
                                     afterPlayer));
        }

        // Closes the popup when the change branch did not already do so, for example when no slot
        // was changed.
        if (PopUpGroup.gameObject.activeSelf == true)
		{
			PopUpGroup.gameObject.SetActive(false);
			PopUpGroup.Reset();
		}
        StepChange(TeamScene.eTeamSceneStep.Main);
        m_selectListIndex = 0;
        // Records that an exchange was confirmed, which shuts the tutorial-only pick path in
        // _Update.
        m_isTutorial = true;
		m_TeamScene.OnSetupSortAfterChangePlayer();
    }

    /// <summary>
    /// Gives the same result as ChangeCourtSprite, exposed as a public method.
    /// </summary>
    public void SwitchCourt()
    {
        if (m_isStartingMember)
        {
            CourtSprite.spriteName = "court"; }
        else
        {
            CourtSprite.spriteName = "court_sub"; 
        }
    }

    /// <summary>
    /// Backs out of a proposed exchange. It closes any dialog and the popup and removes the
    /// temporary model made for the candidate in m_selectListIndex. It then restores every model's
    /// animation for the displayed team and side and returns to the Main step. Resetting
    /// m_selectListIndex to 0 keeps later cleanups from targeting the same id.
    /// </summary>
    public virtual void OnClickCancel()
    {
        SimpleDialogManager.Instance.Exit();
		Debug.Log("<color=lime>Call TeamOrganization OnClickCancel</color>");
        PopUpGroup.gameObject.SetActive(false);
		PopUpGroup.Reset();
        if (m_teamPlayerSetting.IsUserPlayerIndex(m_selectListIndex))
        {
            m_teamPlayerSetting.RemoveUserPlayerIndex(m_selectListIndex);
        }
        TeamPlayerSetting.AnimationChangeAll(
			IsUser ? TeamUtility._UserTeamData :  TeamUtility._PartnerTeamData,
            IsStartingMember,
			IsUser);
        StepChange(TeamScene.eTeamSceneStep.Main);
        m_selectListIndex = 0;
    }

    #endregion

    
    /// <summary>
    /// Unity's Update is empty; the per-frame touch handling is in _Update, which this class never
    /// calls itself.
    /// </summary>
    void Update()
    {
    }
    
    /// <summary>
    /// Handles a tap on a member-list entry, ignored while the lineup update is starting or a drag
    /// or popup is active. It clears every pooled entry's highlight and highlights the pool's
    /// current selection. After the tutorial it also marks the matching court player and opens the
    /// quick status panel, which returns to Main when closed. in_listIndex is not read; the entry
    /// comes from the pool selection.
    /// </summary>
    public virtual void OnClickListItem(int in_listIndex)
    {
        if (Singleton<GameStateManager>.Instance.IsStartUpdateOrganization)
        {
            return;
        }
        if (IsOnDragPlayerModel() == true)
        {
            return;
        }

        MemberListItem listItem = null;
        List<UnityEngine.Transform> entryList = m_saveListPoolCreator.ItemPool;
        for (int i = 0; i < entryList.Count; i++)
        {
            if (entryList[i] != null)
            {
				listItem = entryList[i].GetComponent<MemberListItem>();
                if (listItem != null)
                {
                    listItem.changeBackLightActive(false);
                }
            }
        }
		
		listItem = m_saveListPoolCreator.getSelectObject().GetComponent<MemberListItem>();
		if (listItem != null && listItem.tag == "listItem")
        {
			listItem.changeBackLightActive(true);
        }

        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
        {
            List<Network.UserPlayerData> checkUserPlayer = new List<Network.UserPlayerData>();
            checkUserPlayer.AddRange(m_isUser ?
                                    TeamUtility.SearchPlayerId(TeamUtility._UserTeamData, false, m_isUser) :
									TeamUtility.SearchPlayerId(TeamUtility._PartnerTeamData, false, m_isUser));

            // Displayed range: 0–4 for the starting view, 5 to the end for the bench view. The
            // starting view needs at least five entries in the list.
            int iStart = m_isStartingMember ? 0 : 5;
            int iEnd = m_isStartingMember ? 5 : checkUserPlayer.Count;

            for (int i = iStart; i < iEnd ; i++)
            {
                if(listItem.UserPlayerID == checkUserPlayer[i].user_player_id)
                {
                    m_teamPlayerSetting.GetDataObj(IsUser, listItem.UserPlayerID).GetComponent<PlayerDrawData>().SelectMaker(true);
                    m_isDup = true;
                }
                else
                {
                    m_teamPlayerSetting.GetDataObj(IsUser, checkUserPlayer[i].user_player_id).GetComponent<PlayerDrawData>().SelectMaker(false);
                }
            }

		    // The status panel is not reopened while its opening tween is running, so repeated
		    // taps do not restart it.
		    if (!_SimpleStatusGroup.IsStartTween)
		    {
		        StepChange(TeamScene.eTeamSceneStep.SimpleStatus);
                _SimpleStatusGroup.Open(listItem.UserPlayerID, m_isUser, delegate { StepChange(TeamScene.eTeamSceneStep.Main); });
		    }
        }
    }

    

    
    /// <summary>
    /// Prepares a list entry for dragging. It removes any earlier temporary model, highlights the
    /// entry, and selects the user player at in_listIndex of TeamUtility._UserPlayerDataArray. It
    /// then sets m_isDup if that player is in the displayed half. Only a player not on the court
    /// gets a new model, off to the side at (-400, -50, 0) with scale 60. in_modelCreateEnd runs
    /// after creation, or immediately for a player already shown. Nothing happens while the popup
    /// is active.
    /// </summary>
    void DragModelCreate(int in_listIndex, System.Action in_modelCreateEnd = null)
    {
        if (PopUpGroup.IsCheckActive() == true)
            return;

        if (m_teamPlayerSetting.IsUserPlayerIndex(m_selectListIndex))
        {
            m_teamPlayerSetting.RemoveUserPlayerIndex(m_selectListIndex);
        }
		
		MemberListItem listItem = null;
        List<UnityEngine.Transform> entryList = m_saveListPoolCreator.ItemPool;
        for (int i = 0; i < entryList.Count; i++)
        {
            if (entryList[i] != null)
            {
				listItem = entryList[i].GetComponent<MemberListItem>();
                if (listItem != null)
                {
                    listItem.changeBackLightActive(false);
                }
            }
        }
		
		listItem = m_saveListPoolCreator.getSelectObject().GetComponent<MemberListItem>();
        int index = in_listIndex;

        Network.UserTeamData userTeamData = TeamUtility._UserTeamData;
        Network.UserPlayerData userPlayerData = null;
        userPlayerData = TeamUtility._UserPlayerDataArray[index];
		
		if(listItem != null && listItem.tag == "listItem")
		{
			listItem.changeBackLightActive(true);
		}
        Debug.Log("<color=lime> ListItem WorldPos = " + listItem.transform.position.ToString() + "</color>");

        if (userPlayerData == null)
        {
            Debug.LogError("Missing Null Data : UserPlayerData = " + index);
            return;
        }

        List<Network.UserPlayerData> checkUserPlayer = new List<Network.UserPlayerData>();
        // Remembered so that later cleanup can remove this temporary model; OnDragList resets it
        // to 0 when the player is already on the court.
        m_selectListIndex = userPlayerData.user_player_id;
        checkUserPlayer.AddRange(TeamUtility.SearchPlayerId(userTeamData, false, true));

        m_isDup = false;

        int iStart = m_isStartingMember ? 0 : 5;
        int iEnd = m_isStartingMember ? 5 : checkUserPlayer.Count;

        for (int i = iStart; i < iEnd; i++)
        {
            if(userPlayerData.user_player_id == checkUserPlayer[i].user_player_id)
            {
                if(Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
                { 
                    m_teamPlayerSetting.GetDataObj(IsUser, userPlayerData.user_player_id).GetComponent<PlayerDrawData>().SelectMaker(true);
                }
                m_isDup = true;
            }
            else
            {
                if(Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
                {
                    m_teamPlayerSetting.GetDataObj(IsUser, checkUserPlayer[i].user_player_id).GetComponent<PlayerDrawData>().SelectMaker(false);
                }
            }
        }

        checkUserPlayer.Clear();

        // Any stale model registered under the same id is removed before a fresh one is created.
        if (m_isDup == false)
        {
            if (m_teamPlayerSetting.IsUserPlayerIndex(userPlayerData.user_player_id))
            {
                m_teamPlayerSetting.RemoveUserPlayerIndex(userPlayerData.user_player_id);
            }
        }

        // Sets TeamUtility's current user player and loads its master data; the CreatePlayer call
        // below reads the uniform number from TeamUtility._PlayerData.
        TeamUtility.SetUserPlayerData(userPlayerData);
		TeamUtility.GetPlayerData(userPlayerData.player_id);

        if (m_isDup == false)
        {
            int shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(userPlayerData);
            StartCoroutine(m_teamPlayerSetting.CreatePlayer(
                                    userPlayerData.user_player_id,
                                    userPlayerData.player_id,
                                    TeamUtility._PlayerData.uniform_number,
                                    Singleton<GameStateManager>.Instance.User.Value.original_team_id,
									shoesImageId,
                                    new Vector3(-400.0f, -50.0f, 0f),
                                    m_teamPlayerSetting.UserPlayerRotation[0],
                                    new Vector3(60.0f, 60.0f, 60.0f), 0,
                                    delegate
                                    {
										
                                        // Runs once the model exists: the data object of
                                        // TeamUtility's current user player is drawn, then the
                                        // caller's continuation runs.
                                        PlayerDrawData data_obj = m_teamPlayerSetting.GetDataObj(true, TeamUtility._UserPlayerData.user_player_id).GetComponent<PlayerDrawData>();
				                        data_obj.SetupData(false);
                                        if(in_modelCreateEnd != null)
                                        {
                                            in_modelCreateEnd();
                                        }
                                    }));
        }
        else
        {
            if(in_modelCreateEnd != null)
            {
                in_modelCreateEnd();
            }
        }
    }

    /// <summary>
    /// Shows or hides the selection marker on the data object of m_tutorialUserPlayerId.
    /// </summary>
    public void TutorialMakerDraw(bool in_isActive)
    {
        PlayerDrawData data_obj = m_teamPlayerSetting.GetDataObj(true, m_tutorialUserPlayerId).GetComponent<PlayerDrawData>();
        data_obj.SelectMaker(in_isActive);
    }

    /// <summary>
    /// Starts dragging a member-list entry onto the court. A negative index only clears the
    /// list-drag guard. Otherwise a drag starts only for the user's own team while no other drag is
    /// running. DragModelCreate makes the model, and its callback takes that model as m_hitObject
    /// and enters drag mode, mirroring a touch on a court model in _Update.
    /// </summary>
    public virtual void OnDragList(int in_ItemDataIndex, Vector2 in_vDelta)
    {
        if (in_ItemDataIndex < 0)
        {
            m_isModelDrag = false;
            return;
        }

        if (m_isModelDrag == true)
        {
            return;
        }

        if (m_isDragModeOn == true)
        {
            return;
        }

        if(m_isUser == false)
        {
            return;
        }
        // Set before the asynchronous creation so further drag events are ignored until the
        // callback or a release clears it.
        m_isModelDrag = true;

        DragModelCreate(in_ItemDataIndex,delegate
        {
            if (PopUpGroup.IsCheckActive() == true)
            {
                return;
            }
            m_hitObject = m_teamPlayerSetting.GetModel(m_selectListIndex, true);

            if (m_hitObject == null)
            {
                return;
            }

            // Model names carry numbers in underscore-separated parts. Part 1 is compared with
            // user player ids, and part 2 is 0 for the user's own models. For a name such as
            // A_12_0, part 1 gives 12 and part 2 gives 0. A negative part 1 stops the drag.
            int index = int.Parse(m_hitObject.name.Split(new char[] { '_' })[1]);
            if (index < 0)
            {
                return;
            }

            if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
            {
                TutorialMakerDraw(true);
            }

            m_checkUser = int.Parse(m_hitObject.name.Split(new char[] { '_' })[2]);
            // The drag begins only if a finger is still down when the model is ready; otherwise
            // m_isModelDrag stays set until a negative index or MouseUp clears it.
            if (Input.touchCount > 0)
            {
                Touch  touch = Input.GetTouch(0);
                m_screenPoint = MainCamera.WorldToScreenPoint(touch.position);
                m_pos = touch.position;
                m_hitObject.GetComponent<BoxCollider>().enabled = false;
                m_defaultPos = m_hitObject.transform.localPosition;

                m_playerIndex = int.Parse(m_hitObject.name.Split(new char[] { '_' })[1]);
                m_isDragModeOn = true;
                m_isListDrag = true;
                m_hitObject.transform.localPosition = m_screenPoint;

				m_isModelDrag = false;

                if (m_isDragStop == false)
                {
                    CircleSpriteMove.gameObject.SetActive(true);
                    CircleSpriteChange.gameObject.SetActive(false);
                    CircleGroup.transform.localPosition = new Vector3(m_hitObject.transform.localPosition.x, m_hitObject.transform.localPosition.y + 45.0f, 0.0f);
                    m_teamPlayerSetting.SetStateObjectPosition(m_playerIndex, m_hitObject.transform.localPosition);
                }
				// A player already on the court must not be removed by later cleanups keyed on
				// m_selectListIndex, so the id is cleared to 0.
				if(m_isDup == true)
				{
					m_selectListIndex = 0;
				}
            }
        });
    }

    // 情報の存在チェック
    protected virtual int CheckPlayerId(int in_userPlayerId, Network.UserPlayerData[] in_userPlayerDataArray, bool in_isGetLoopIndex = false)
    {
        for(int i = 0;i < in_userPlayerDataArray.Length;i++)
        {
            if(in_userPlayerId == in_userPlayerDataArray[i].user_player_id)
            {
                if(in_isGetLoopIndex == false)
                {
                    return in_userPlayerDataArray[i].player_id;
                }
                else
                {
                    return i;
                }
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Builds one uniform number string per lineup slot of the chosen team, taken from each
    /// member's master player data. Empty slots (id 0) and members missing from the player list
    /// both give "0". For ids [15, 0, 22] where 22 is not listed, the result is [uniform of 15,
    /// "0", "0"].
    /// </summary>
    protected virtual string[] GetUniformNumberArray(bool in_isUser = true)
    {
        Network.UserTeamData userTeamData = in_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData;
        int[] memberArray   = TeamUtility.GetTeamMemberArray(userTeamData, UserTeamCategory.All);
        Network.UserPlayerData[] userPlayerArray = in_isUser ? Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray() : Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray();

        List<string> resultArray = new List<string>();
        for (int n = 0; n < memberArray.Length; ++n)
        {
            if (memberArray[n] != 0)
            {
                int loopIndex = CheckPlayerId(memberArray[n], userPlayerArray, true);
                if (loopIndex != -1)
                {
					Debug.Log("+++++++++++++++++++++++++++++  "+ loopIndex);
					Network.UserPlayerData userPlayer = userPlayerArray[loopIndex];
					DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(userPlayer.player_id);
					
					Debug.Log ("----------------" + playerData.uniform_number + "----------------");
					resultArray.Add(playerData.uniform_number);
                }
                else
                {
                    resultArray.Add("0");
                }
            }
            else
            {
                resultArray.Add("0");
            }
        }

        return resultArray.ToArray();
    }
	
	/// <summary>
	/// Same slot-by-slot walk as GetUniformNumberArray, but it yields each member's shoes image id
	/// from PlayerDataUtility, with 0 for empty or unmatched slots.
	/// </summary>
	protected virtual int[] GetShoesImageIDArray(bool in_isUser = true)
	{
		Network.UserTeamData userTeamData = in_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData;
		int[] memberArray   = TeamUtility.GetTeamMemberArray(userTeamData, UserTeamCategory.All);
		Network.UserPlayerData[] userPlayerArray = in_isUser ? Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray() : Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray();
		
		List<int> resultArray = new List<int>();
		for (int n = 0; n < memberArray.Length; ++n)
		{
			if (memberArray[n] != 0)
			{
				int loopIndex = CheckPlayerId(memberArray[n], userPlayerArray, true);
				if (loopIndex != -1)
				{
					Network.UserPlayerData userPlayer = userPlayerArray[loopIndex];

                    resultArray.Add( PlayerDataUtility.GetUserPlayerFromShoesImageID(userPlayer));
				}
				else
				{
                    resultArray.Add(0);
				}
			}
			else
			{
                resultArray.Add(0);
			}
		}

		return resultArray.ToArray();
	}

    /// <summary>
    /// Maps each lineup slot of in_teamData to the member's master player id through CheckPlayerId,
    /// with -1 for empty or unmatched slots. The index flag is not passed, so the local named
    /// loopIndex holds a player id.
    /// </summary>
    public virtual int[] SearchPlayerId(Network.UserTeamData in_teamData, bool in_isUser = true)
    {
        Network.UserPlayerData[] userPlayerArray = in_isUser ? Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray() : Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray();

        int[] memberArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);

        List<int> resultArray = new List<int>();
        for (int i = 0; i < memberArray.Length; ++i)
        {
            int loopIndex = CheckPlayerId(memberArray[i], userPlayerArray);

            if (loopIndex != -1)
            {
                resultArray.Add(loopIndex);
            }
            else
            {
                resultArray.Add(-1);
            }
        }

        return resultArray.ToArray();
    }

    /// <summary>
    /// When true, the model is not moved while dragging and the drag circle is not shown; this
    /// class only reads it.
    /// </summary>
    protected bool    m_isDragStop = false;

    /// <summary>
    /// Screen-space point of the picked model; its z supplies the depth when the finger position is
    /// converted back to world space.
    /// </summary>
    Vector3 m_screenPoint = Vector3.zero;

    /// <summary>
    /// Part 2 of the picked model's name: 0 marks one of the user's own models, anything else an
    /// opponent's.
    /// </summary>
    private int m_checkUser;

    /// <summary>
    /// Latches once the finger has moved past the threshold. The drag then continues even if the
    /// finger comes back near its start, and the release is treated as a drop rather than a tap.
    /// </summary>
    bool m_isDragCheck = false;

    /// <summary>
    /// Per-frame touch handling for the court; it does nothing while a sub window shows or the
    /// lineup update is starting. With no touches, it acts only after a pause, finishing the
    /// interrupted drag as a release. With a touch, it picks a model when the touch begins and
    /// moves it once past 30 pixels. Holding still for 1.5 seconds opens the detail view. On touch
    /// end it resolves a tap, a drop or nothing.
    /// </summary>
    public virtual void _Update()
    {
        if (m_isDrawSubWindow == true)
        {
            return;
        }

        if (Singleton<GameStateManager>.Instance.IsStartUpdateOrganization)
        {
            return;
        }

        // 指が離れたとき(モデルドラッグ解除する)
        if (Input.touchCount <= 0)
        {
            // isPause is raised by OnApplicationPause, and the release steps run here for a touch
            // cut off by the pause. Unlike a normal release there is no tap check, but a pending
            // drop target is still handled.
            if(isPause)
            {
                isPause = false;
                if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false && Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 3 )
                {
                    TutorialMakerDraw(false);
                }

                ListPoolEnableAccess(false);
                m_pressCount = 0;
                CircleSpriteMove.gameObject.SetActive(false);
                CircleSpriteChange.gameObject.SetActive(false);
                if (m_hitObject != null)
                {
                    m_hitObject.GetComponent<BoxCollider>().enabled = true;
                    MouseUp();
                }
                else
                {
                    m_isDragModeOn = false;
                }

                bool isCheckBench = false;
                int[] checkArray = IsUser ? TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData, m_isStartingMember ? UserTeamCategory.StartingMember : UserTeamCategory.BenchMember) :
                    TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, m_isStartingMember ? UserTeamCategory.StartingMember : UserTeamCategory.BenchMember);

                foreach (int index in checkArray)
                {
                    if (m_playerIndex == index)
                    {
                        isCheckBench = true;
                        break;
                    }
                }

                m_isDragCheck = false;
                // Drop resolution, identical to the touch-end path below: it needs a target under
                // the finger and the user's own team.
                if (m_hitObjectCheck != null && IsUser)
                {
                    int beforeIndex = 0;
                    if(m_hitObjectCheck.tag == "TeamScenePlayer")
                    {
                        beforeIndex = int.Parse(m_hitObjectCheck.name.Split(new char[] { '_' })[1]);
                    }
                    else if(m_hitObjectCheck.tag == "listItem" && m_isListDrag == false)
                    {
                        beforeIndex = m_hitObjectCheck.GetComponent<MemberListItem>().UserPlayerID;

                        if (m_playerIndex == beforeIndex)
                        {
                            m_hitObject = null;
                            m_hitObjectCheck = null;
                            return;
                        }

                        // A list candidate with no model yet becomes m_selectListIndex, so
                        // cancelling the popup removes the model created for it below.
                        if(m_teamPlayerSetting.IsUserPlayerIndex(beforeIndex) == false)
                        {
                            m_selectListIndex = beforeIndex;
                        }

                        if (m_teamPlayerSetting.IsUserPlayerIndex(beforeIndex) == true)
                        {
                            StepChange(TeamScene.eTeamSceneStep.ChangePlayer);

                            m_hitObjectCheck = TeamPlayerSetting.GetModel(beforeIndex, true);
                            m_hitObjectCheck.SetActive(true);
                            m_teamPlayerSetting.AnimationChangeOnec(beforeIndex, true);
                            PopUpGroup.gameObject.SetActive(true);
                            PopUpGroup.SetPlayer(m_playerIndex, m_hitObject, beforeIndex, m_hitObjectCheck);
                            m_hitObject = null;
                            m_hitObjectCheck = null;
                            return;
                        }
                        else
                        {
                            Network.UserPlayerData  checkPlayerData = PlayerDataUtility.GetUserPlayerData(beforeIndex);
                            int shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(checkPlayerData);

                            StartCoroutine(m_teamPlayerSetting.CreatePlayer(
                                checkPlayerData.user_player_id,
                                checkPlayerData.player_id,
                                DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(checkPlayerData.player_id).uniform_number,
                                Singleton<GameStateManager>.Instance.User.Value.original_team_id,
                                shoesImageId,
                                new Vector3(0.0f, 0.0f, 0.0f),
                                m_teamPlayerSetting.UserPlayerRotation[0],
                                new Vector3(70.0f, 70.0f, 70.0f), 0,
                                delegate
                                {
                                        m_hitObjectCheck = m_teamPlayerSetting.GetModel(beforeIndex, true);
                                        StepChange(TeamScene.eTeamSceneStep.ChangePlayer);

                                        PopUpGroup.gameObject.SetActive(true);
                                        m_teamPlayerSetting.AnimationChangeOnec(beforeIndex, true);
                                        PopUpGroup.SetPlayer(m_playerIndex, m_hitObject, beforeIndex, m_hitObjectCheck);
                                        m_hitObject = null;
                                        m_hitObjectCheck = null;
                                }));

                            return;
                        }
                    }

                    if (m_teamPlayerSetting.IsUserPlayerIndex(beforeIndex) == false ||
                        m_teamPlayerSetting.IsUserPlayerIndex(m_playerIndex) == false)
                    {
                        m_hitObject = null;
                        m_hitObjectCheck = null;
                        return;
                    }

                    if(m_hitObject.name.IndexOf("Empty") >= 0)
                    {
                        m_hitObject = null;
                        m_hitObjectCheck = null;
                        return;
                    }

					if(m_hitObjectCheck.name.IndexOf("Empty") >= 0)
					{
						m_hitObjectCheck = null;
					}
					
					int[] meberArray = TeamUtility.GetTeamMemberArray(UserTeamCategory.All);
					bool isUnUser = true;
                    for (int i = 0; i < meberArray.Length; i++)
					{
                        if (meberArray[i] == m_playerIndex)
						{
							isUnUser = false;
						}
					}
					
					if(isUnUser == true)
					{
						if(m_teamPlayerSetting.IsUserPlayerIndex(m_playerIndex) == true)
						{
							m_teamPlayerSetting.GetDataObj(true,m_playerIndex).SetActive(false);
						}
					}

                    StepChange(TeamScene.eTeamSceneStep.ChangePlayer);

					PopUpGroup.gameObject.SetActive(true);
					PopUpGroup.SetPlayer(beforeIndex, m_hitObjectCheck, m_playerIndex, m_hitObject);
                    m_hitObject = null;
					m_hitObjectCheck = null;
                    m_isListDrag = false;
                }
                else
                {
                    // タッチを離した位置にモデルが存在せず、選択した入団候補を削除
                    if (m_teamPlayerSetting.IsUserPlayerIndex(m_selectListIndex))
                    {
                        m_teamPlayerSetting.RemoveUserPlayerIndex(m_selectListIndex);
                    }
                    m_isListDrag = false;
                }
            }
        }
        else
        {
            // Only the first touch is tracked.
            Touch touch = Input.GetTouch(0);
            Vector3 vCurPos = new Vector3(touch.position.x, touch.position.y, 0);
            
            // && binds tighter than ||, so two cases can start a pick. The normal case needs the
            // tutorial finished, no shortcut menu, no dialog, m_isMoveEnd true and m_isDragEnd
            // false. The tutorial case needs quarter 3 and no confirmed exchange yet. In the
            // tutorial case the code returns as soon as the raycast hits anything.
            if(touch.phase == TouchPhase.Began && Singleton<GrandMenuManager>.Instance.IsShortcutMenuActive == false
					&& SimpleDialogManager.Active == false
                    && Singleton<GameStateManager>.Instance.IsFinishTutorial == true
                    && m_isDragEnd == false
					&& m_isMoveEnd == true
                || touch.phase == TouchPhase.Began 
					&& Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 3 
    				&& Singleton<GameStateManager>.Instance.IsFinishTutorial == false
                    && m_isTutorial == false)
            {
                Ray ray = MainCamera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0));
                RaycastHit hit;
                if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
                {
					Debug.Log(hit.collider.name);
                    if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
                        return;

                    // One of the user's own models: it becomes the dragged object, and its
                    // collider is switched off so the drop-target raycast below can reach what
                    // lies under it. The list also stops scrolling.
                    if (hit.collider.tag == "TeamScenePlayer")
                    {
                        if (PopUpGroup.IsCheckActive() == true)
                            return;

                        int index = int.Parse(hit.collider.gameObject.name.Split(new char[] {'_'})[1]);
                        if (index < 0)
                        {
                            return;
                        }
                        m_checkUser = int.Parse(hit.collider.gameObject.name.Split(new char[] { '_' })[2]);
                        m_screenPoint = MainCamera.WorldToScreenPoint(hit.transform.position);
                        m_hitObject = hit.collider.gameObject;
                        m_hitObject.GetComponent<BoxCollider>().enabled = false;
                        m_pos = vCurPos;
                        m_defaultPos = m_hitObject.transform.localPosition;
                        
                        m_playerIndex = int.Parse(m_hitObject.name.Split(new char[] {'_'})[1]);
                        m_isDragModeOn = true;
                        ListPoolEnableAccess(false);
                    }
                    else if (hit.collider.tag == "OpponentPlayer")
                    {
                        if (PopUpGroup.IsCheckActive() == true)
                            return;

                        // An opponent's model is only recorded for a long press. m_hitObject stays
                        // unset, so the model is never moved and MouseUp is never called for it.
                        int index = int.Parse(hit.collider.gameObject.name.Split(new char[] { '_' })[1]);
                        
                        if (index < 0)
                        {
                            return;
                        }
                        m_pos = vCurPos;
                        m_checkUser = int.Parse(hit.collider.gameObject.name.Split(new char[] { '_' })[2]);
                        m_playerIndex = int.Parse(hit.collider.gameObject.name.Split(new char[] { '_' })[1]);
                        m_isDragModeOn = true;
                    }
                }
            }

            // The offset is measured in screen pixels from the start point. pos sits 30 pixels
            // below the finger at the model's screen depth, and vMove is that point in world
            // space.
            if (m_isDragModeOn)
            {
                //ドラッグした量を取得する
                Vector3 offset = new Vector3(touch.position.x, touch.position.y, 0) - m_pos;
                Vector3 pos = new Vector3(touch.position.x, touch.position.y - 30, m_screenPoint.z);

                Vector3 vMove = MainCamera.ScreenToWorldPoint(pos);

                // Movement past the threshold, or an already latched drag, moves the model;
                // otherwise the finger counts as holding still.
                if(MoveCheck(offset) || m_isDragCheck == true)
                {
 					m_isDragCheck = true;
                    if (m_isDragStop == false)
                    {
                        if(IsUser)
                        {
                            // A second raycast looks for a drop target under the finger: another
                            // of the user's court models, or a list item when the drag did not
                            // start from the list. Any other hit, or none, leaves isCheck false.
                            Ray ray = MainCamera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0));
                            RaycastHit hit;
                            bool isCheck = true;
                            if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
                            {
                                if (m_hitObject != hit.collider.gameObject)
                                {
                                    if(hit.collider.tag == "TeamScenePlayer")
                                    {
                                        //自分のチーム && m_isUser == true
                                        m_hitObjectCheck = hit.collider.gameObject;
                                        CircleSpriteMove.gameObject.SetActive(false);
                                        CircleSpriteChange.gameObject.SetActive(true);
                                        Debug.Log("<color=lime>m_hitObjectCheck" + m_hitObjectCheck.name + "</color>");
                                    }
                                    else if(hit.collider.tag == "listItem")
                                    {
                                        if(m_isListDrag == false)
                                        {
                                            Debug.Log("<color=cyan>Hit ListItem = " + hit.collider.name + "</color>");
                                            CircleSpriteMove.gameObject.SetActive(false);
                                            CircleSpriteChange.gameObject.SetActive(true);
                                            m_hitObjectCheck = hit.collider.gameObject;
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }
                                    }
                                    else
                                    {
                                        isCheck = false;
                                    }
                                }
                                else 
                                {
                                    isCheck = false;
                                }
                                
                            }
                            else
                            {
                                isCheck = false;
                            }

                            // With no target, the previous one is forgotten and the move circle
                            // shows again; this applies only to the user's own models (m_checkUser
                            // 0).
                            if (isCheck == false && m_checkUser == 0)
                            {
                                m_hitObjectCheck = null;
                                CircleSpriteMove.gameObject.SetActive(true);
                                CircleSpriteChange.gameObject.SetActive(false);
                            }

                            Vector3 vMoveCheckPos = vMove;

                            // The model follows the finger, the circle sits 45 units above its
                            // local position, and its state object follows along.
                            if(m_hitObject != null)
                            {
                                m_hitObject.transform.position = vMoveCheckPos;
                                CircleGroup.transform.localPosition = new Vector3(
                                                                            m_hitObject.transform.localPosition.x,
                                                                            m_hitObject.transform.localPosition.y + 45.0f,
                                                                            0.0f);
                                m_teamPlayerSetting.SetStateObjectPosition(m_playerIndex,m_hitObject.transform.localPosition);
                            }
                        }
                    }
                    m_isPress = false;
                    m_pressCount = 0;
                }
                else
                {
                    m_isPress = true;
                }

                // Long press: holding within 30 pixels for 1.5 seconds of accumulated frame time,
                // about 90 frames at 60 fps, opens the detail view for the picked player. Before
                // the tutorial is finished nothing happens.
                if (m_isPress == true)
                {
                    if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
                        return;

                    m_pressCount += Time.deltaTime * 1.0f;
                    if (m_pressCount >= 1.5f)
                    {
                        CircleSpriteMove.gameObject.SetActive(false);
                        CircleSpriteChange.gameObject.SetActive(false);
                        if (m_hitObject != null)
                        {
                            m_hitObject.GetComponent<BoxCollider>().enabled = true;
                        }

                        m_isPress = false;
                        m_pressCount = 0;
                        // m_checkUser 0 selects the user's own player list; otherwise the opponent
                        // list is searched by the picked id.
                        bool isUser = m_checkUser == 0 ? true : false;
                        Network.UserPlayerData[] in_userPlayerArray = isUser ?
                            TeamUtility._UserPlayerDataArray : Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray();
                        
                        Network.UserPlayerData getUserPlayerData = null;
                        for(int i = 0;i < in_userPlayerArray.Length;i++)
                        {
                            if(in_userPlayerArray[i].user_player_id == m_playerIndex)
                            {
                                getUserPlayerData = in_userPlayerArray[i];
                                break;
                            }
                        }

                        // Setting the sub window flag stops _Update from handling touches until
                        // the flag is cleared.
                        ChangeDrawSubWindow(true,true);
                        DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(getUserPlayerData.player_id);
                        StartCoroutine(DrawPlayerDetail(playerData,getUserPlayerData,true,isUser));
						
						// Only the user's models were lifted, so only they are put back; opponent
						// picks never set m_hitObject.
						if(isUser == true)
						{
							MouseUp();
						}

                    }
                }

                // Release: it hides the tutorial marker in quarter 3, stops the drag visuals and
                // returns the model to its place, then decides between a tap and a drop.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    isPause = false;
                    if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false && Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 3 )
                    {
                        TutorialMakerDraw(false);
                    }

                    ListPoolEnableAccess(false);
                    m_pressCount = 0;
                    CircleSpriteMove.gameObject.SetActive(false);
                    CircleSpriteChange.gameObject.SetActive(false);
                    if (m_hitObject != null)
                    {
                        m_hitObject.GetComponent<BoxCollider>().enabled = true;
                        MouseUp();
                    }
                    else
                    {
                        m_isDragModeOn = false;
                    }

                    // The released player counts for a tap only if it is in the displayed half of
                    // the team shown.
                    bool isCheckBench = false;
                    int[] checkArray = IsUser ? TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData, m_isStartingMember ? UserTeamCategory.StartingMember : UserTeamCategory.BenchMember) :
                        TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, m_isStartingMember ? UserTeamCategory.StartingMember : UserTeamCategory.BenchMember);

                    foreach (int index in checkArray)
                    {
                        if (m_playerIndex == index)
                        {
                            isCheckBench = true;
                            break;
                        }
                    }

                    // Tap: no movement past the threshold, no latched drag, and a player in the
                    // displayed half. After the tutorial it highlights the matching list entry,
                    // marks the player on the court and opens the quick status panel.
                    if (MoveCheck(offset) == false && m_isDragCheck == false && isCheckBench == true)
                    {
                        if(Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
                        {
                            MemberListItem listItem = null;
                            List<UnityEngine.Transform> entryList = m_saveListPoolCreator.ItemPool;
                            for (int i = 0; i < entryList.Count; i++)
                            {
                                if (entryList[i] != null)
                                {
                                    listItem = entryList[i].GetComponent<MemberListItem>();
                                    if (listItem != null)
                                    {
                                        listItem.changeBackLightActive(false);
                                        if(listItem.UserPlayerID == m_playerIndex)
                                        {
                                            listItem.changeBackLightActive(true);                                        
                                        }
                                    }
                                }
                            }
                            
                            List<Network.UserPlayerData> checkUserPlayer = new List<Network.UserPlayerData>();
                            checkUserPlayer.AddRange(m_isUser ?
                                                    TeamUtility.SearchPlayerId(TeamUtility._UserTeamData, false, true) :
                                                    TeamUtility.SearchPlayerId(TeamUtility._PartnerTeamData, false, m_isUser));

                            int iStart = m_isStartingMember ? 0 : 5;
                            int iEnd = m_isStartingMember ? 5 : checkUserPlayer.Count;

                            for (int i = iStart; i < iEnd; i++)
                            {
                                if (m_playerIndex == checkUserPlayer[i].user_player_id)
                                {
                                    m_teamPlayerSetting.GetDataObj(IsUser, m_playerIndex).GetComponent<PlayerDrawData>().SelectMaker(true);
                                }
                                else
                                {
                                    m_teamPlayerSetting.GetDataObj(IsUser, checkUserPlayer[i].user_player_id).GetComponent<PlayerDrawData>().SelectMaker(false);
                                }
                            }

                            if(_SimpleStatusGroup.IsStartTween == false)
                            {
                                StepChange(TeamScene.eTeamSceneStep.SimpleStatus);
                                _SimpleStatusGroup.Open(m_playerIndex, m_isUser, delegate { StepChange(TeamScene.eTeamSceneStep.Main); });
                            }
                            Debug.Log("<color=cyan> TapUp!!!</color>");
                        }
                        m_isDragCheck = false;
                    }
                    else
                    {
                        m_isDragCheck = false;
                        // Drop: it needs a target under the finger and the user's own team. A
                        // court-model target gives its id from its name; a list-item target,
                        // accepted only for drags that started on the court, gives its
                        // UserPlayerID.
                        if (m_hitObjectCheck != null && IsUser)
                        {
                            int beforeIndex = 0;
                            if(m_hitObjectCheck.tag == "TeamScenePlayer")
                            {
                                beforeIndex = int.Parse(m_hitObjectCheck.name.Split(new char[] { '_' })[1]);
                            }
                            else if(m_hitObjectCheck.tag == "listItem" && m_isListDrag == false)
                            {
                                beforeIndex = m_hitObjectCheck.GetComponent<MemberListItem>().UserPlayerID;

                                // Dropping a model on its own list entry changes nothing.
                                if (m_playerIndex == beforeIndex)
                                {
                                    m_hitObject = null;
                                    m_hitObjectCheck = null;
                                    return;
                                }

                                if(m_teamPlayerSetting.IsUserPlayerIndex(beforeIndex) == false)
                                {
                                    m_selectListIndex = beforeIndex;
                                }

                                // The candidate already has a model, so the popup opens at once
                                // with the dragged player first and the candidate second.
                                if (m_teamPlayerSetting.IsUserPlayerIndex(beforeIndex) == true)
                                {
                                    StepChange(TeamScene.eTeamSceneStep.ChangePlayer);

                                    m_hitObjectCheck = TeamPlayerSetting.GetModel(beforeIndex, true);
                                    m_hitObjectCheck.SetActive(true);
                                    m_teamPlayerSetting.AnimationChangeOnec(beforeIndex, true);
                                    PopUpGroup.gameObject.SetActive(true);
                                    PopUpGroup.SetPlayer(m_playerIndex, m_hitObject, beforeIndex, m_hitObjectCheck);
                                    m_hitObject = null;
                                    m_hitObjectCheck = null;
                                    return;
                                }
                                else
                                {
                                    // Otherwise a model is created for the candidate at the origin
                                    // with scale 70, and the popup opens in the completion
                                    // callback. m_hitObject is left set until then because the
                                    // popup receives it.
                                    Network.UserPlayerData  checkPlayerData = PlayerDataUtility.GetUserPlayerData(beforeIndex);
                                    int shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID(checkPlayerData);

                                    StartCoroutine(m_teamPlayerSetting.CreatePlayer(
                                        checkPlayerData.user_player_id,
                                        checkPlayerData.player_id,
                                        DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(checkPlayerData.player_id).uniform_number,
                                        Singleton<GameStateManager>.Instance.User.Value.original_team_id,
                                        shoesImageId,
                                        new Vector3(0.0f, 0.0f, 0.0f),
                                        m_teamPlayerSetting.UserPlayerRotation[0],
                                        new Vector3(70.0f, 70.0f, 70.0f), 0,
                                        delegate
                                        {
                                                m_hitObjectCheck = m_teamPlayerSetting.GetModel(beforeIndex, true);
                                                StepChange(TeamScene.eTeamSceneStep.ChangePlayer);

                                                PopUpGroup.gameObject.SetActive(true);
                                                m_teamPlayerSetting.AnimationChangeOnec(beforeIndex, true);
                                                PopUpGroup.SetPlayer(m_playerIndex, m_hitObject, beforeIndex, m_hitObjectCheck);
                                                m_hitObject = null;
                                                m_hitObjectCheck = null;
                                        }));
                                    return;
                                }
                            }

                            // For a court-to-court drop, both players must already have registered
                            // models.
                            if (m_teamPlayerSetting.IsUserPlayerIndex(beforeIndex) == false ||
                                m_teamPlayerSetting.IsUserPlayerIndex(m_playerIndex) == false)
                            {
                                m_hitObject = null;
                                m_hitObjectCheck = null;
                                return;
                            }
                            
                            // Dragging a model whose name contains "Empty" cancels the drop; a
                            // target with such a name is passed to the popup as null.
                            if(m_hitObject.name.IndexOf("Empty") >= 0)
                            {
                                m_hitObject = null;
                                m_hitObjectCheck = null;
                                return;
                            }

                            if(m_hitObjectCheck.name.IndexOf("Empty") >= 0)
                            {
                                m_hitObjectCheck = null;
                            }

                            // If the dragged player is not in the team at all, its data object is
                            // hidden before the popup opens.
                            int[] meberArray = TeamUtility.GetTeamMemberArray(UserTeamCategory.All);
                            bool isUnUser = true;
                            for (int i = 0; i < meberArray.Length; i++)
                            {
                                if (meberArray[i] == m_playerIndex)
                                {
                                    isUnUser = false;
                                }
                            }
                            
                            if(isUnUser == true)
                            {
                                if(m_teamPlayerSetting.IsUserPlayerIndex(m_playerIndex) == true)
                                {
                                    m_teamPlayerSetting.GetDataObj(true,m_playerIndex).SetActive(false);
                                }
                            }

                            StepChange(TeamScene.eTeamSceneStep.ChangePlayer);

                            PopUpGroup.gameObject.SetActive(true);
                            // For a court-to-court drop the target goes first and the dragged
                            // model second, the reverse of the list-item path above.
                            PopUpGroup.SetPlayer(beforeIndex, m_hitObjectCheck, m_playerIndex, m_hitObject);
                            m_hitObject = null;
                            m_hitObjectCheck = null;
                            m_isListDrag = false;
                        }
                        else
                        {
                            // タッチを離した位置にモデルが存在せず、選択した入団候補を削除
                            if (m_teamPlayerSetting.IsUserPlayerIndex(m_selectListIndex))
                            {
                                m_teamPlayerSetting.RemoveUserPlayerIndex(m_selectListIndex);
                            }
                            m_isListDrag = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raised when the application is paused and cleared by the next release handling in _Update.
    /// </summary>
    bool isPause = false;
    private void OnApplicationPause(bool pause)
    {
         if(pause)
         {
            isPause = true;
        }
    }

	/// <summary>
	/// Ends a drag of one of the user's models: it clears both drag flags, puts the model and its
	/// state object back at m_defaultPos, and lets the list scroll again. m_hitObject must be set
	/// when this is called.
	/// </summary>
	protected virtual void MouseUp()
    {
        m_isDragModeOn = false;
        m_isModelDrag = false;
        m_hitObject.transform.localPosition = m_defaultPos;
        m_teamPlayerSetting.SetStateObjectPosition(m_playerIndex, m_defaultPos);
        ListPoolEnableAccess(true);
    }

    /// <summary>
    /// True when the offset reaches 30 on either axis: (20, 35) counts as a move, while (29, -29)
    /// does not.
    /// </summary>
    protected virtual bool MoveCheck(Vector3 in_offset)
    {
        if (Mathf.Abs(in_offset.x) >= 30 || Mathf.Abs(in_offset.y) >= 30)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Coroutine that shows the full detail view when in_isCreate is true and hides it otherwise.
    /// It does nothing before the tutorial is finished, and it first removes any temporary
    /// candidate model. Showing closes the quick status panel, hides the right button and creates
    /// the detail object once under the panel. It then sets the header title, waits for the
    /// detail's Init, updates TeamScene and runs CallBackPlayerDetailDraw. Hiding resets and
    /// deactivates the existing object.
    /// </summary>
    public IEnumerator DrawPlayerDetail(
                        DataBase.PlayerData in_playerData, 
                        Network.UserPlayerData in_userPlayerData,
                        bool in_isCreate = true,
                        bool in_isUser = true)
    {
        if(Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
        {
            yield break;
        }

        if (m_teamPlayerSetting.IsUserPlayerIndex(m_selectListIndex))
        {
            m_teamPlayerSetting.RemoveUserPlayerIndex(m_selectListIndex);
        }

        if (in_isCreate == true)
        {
            _SimpleStatusGroup.OnCloseNonCallBack(false);
            RightButton.gameObject.SetActive(false);
            PlayerDetail detail = null;
            if (m_playerDetailsObj == null)
            {
                m_playerDetailsObj = Instantiate(PlayerDetailsPrefab) as GameObject;
                m_playerDetailsObj.transform.parent = m_uiPanel.gameObject.transform;
                m_playerDetailsObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                detail = m_playerDetailsObj.GetComponent<PlayerDetail>();
            }

            if (m_playerDetailsObj != null)
            {
                m_playerDetailsObj.SetActive(true);
                if (detail == null)
                {
                    detail = m_playerDetailsObj.GetComponent<PlayerDetail>();
                }
                detail.NewIconActive = false;

				// The title depends on where the screen was opened from. Before a match or after
				// PlayByPlay or Match it uses the starting-five text key, and normal editing uses
				// the set text key. Otherwise the title is left unchanged.
				if( TeamUtility.IsBeforeMatch ||
				    Singleton<GameStateManager>.Instance.PrevScene == GameScene.PlayByPlay ||
					Singleton<GameStateManager>.Instance.PrevScene == GameScene.Match)
				{
					Singleton<GrandMenuManager>.Instance.TopTitleText = TextDataManagerBase<TextResources>.Change("TEAM_TITLE_STARTING_FIVE");
				}
				else if(TeamUtility.IsNormalEdit)
				{
					Singleton<GrandMenuManager>.Instance.TopTitleText = TextDataManagerBase<TextResources>.Change("TEAM_TITLE_SET");
				}
					
                yield return StartCoroutine(detail.Init((int)m_uiPanel.GetViewSize().x, in_playerData, in_userPlayerData, true,in_isUser, 0, null, m_TeamScene.gameObject));
                // This TeamScene is found through the GameObject named SceneState on each access,
                // not through m_TeamScene.
                GameObject.Find("SceneState").GetComponent<TeamScene>().IsStatsDraw = false;
                GameObject.Find("SceneState").GetComponent<TeamScene>().LeftButtonLabelText = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");

                if (CallBackPlayerDetailDraw != null)
                {
                    CallBackPlayerDetailDraw();
                }
            }
        }
        else
        {
            if (m_playerDetailsObj != null)
            {
                PlayerDetail detail = null;
                detail = m_playerDetailsObj.GetComponent<PlayerDetail>();
                detail.Reset();
                m_playerDetailsObj.SetActive(false);
            }
        }
    }

    // モデルのドラッグチェック
    public bool IsOnDragPlayerModel()
    {
        // An open popup counts as a drag, so OnClickListItem ignores list taps while the popup is
        // shown.
        if (PopUpGroup.IsCheckActive() == true)
        {
            return true;
        }

        return m_isModelDrag == true || m_isDragModeOn == true;
    }

    /// <summary>
    /// index must lie in 0–9, the length of both position arrays.
    /// </summary>
    public Vector3 GetModelPosition(int index, bool isUser)
    {
        if (isUser)
        {
            return m_modelLocalPositionArray[index];
        }
        else
        {
            return m_modelPartnerLocalPositionArray[index];
        }
    }

    /// <summary>
    /// Forwards a back request to the detail view; it returns false when the view was never created
    /// or has no PlayerDetail.
    /// </summary>
    public bool OnBackFromPlayerDetail()
    {
        if (null == m_playerDetailsObj)
            return false;

        PlayerDetail detail = m_playerDetailsObj.GetComponent<PlayerDetail>();
        if (null == detail)
            return false;

        return detail.OnBackFromPlayerDetail();
    }

    /// <summary>
    /// On the starting view, it sets the combo effect of slots 0–4 for the side chosen by m_isUser.
    /// Each starter's user player comes from the user's own data or the opponent list, and the
    /// effect is placed at that side's court position. On the bench view, all combo effects are
    /// reset.
    /// </summary>
    public void RefreshComboEffect(bool isUser, bool isStartingMember)
    {
        if (isStartingMember)
        {
            if (m_isUser)
            {
                int[] userPlayerIdArray = TeamUtility.GetTeamMemberArray(TeamUtility._UserTeamData, UserTeamCategory.StartingMember);


                for ( int i = 0; i < 5; ++i )
                {
                    m_TeamScene.SetComboEffect( i, PlayerDataUtility.GetUserPlayerData(userPlayerIdArray[i]), m_modelLocalPositionArray[i] );
                    
                }
            }
            else
            {
                int[] userPlayerIdArray = TeamUtility.GetTeamMemberArray(TeamUtility._PartnerTeamData, UserTeamCategory.StartingMember);


                for ( int i = 0; i < 5; ++i )
                {
                    m_TeamScene.SetComboEffect( i, PlayerDataUtility.GetUserPlayerData(Singleton<GameStateManager>.Instance.OpponentPlayers, userPlayerIdArray[i]), m_modelPartnerLocalPositionArray[i] );
                }
            }
        }
        else
        {
            m_TeamScene.ResetComboEffect();
        }
    }
}
