/*
 * Implements the out-of-match formation screen on top of TeamOrganizationBase, for the user's team
 * only. Init must run first: it records the scene, routes unhandled UI touches to this object,
 * wires the starter/bench toggle and the popup buttons, and shows tactics and totals. SetupPlayer
 * is a coroutine. It builds models for the half of the ten slots being viewed, then calls
 * SetUpPlayerData to fill each slot's info display and show only that half. It waits for the saved
 * list to finish refreshing before it clears the loading state. ChangeStamenOrBench flips the
 * viewed half and runs SetupPlayer again.
 */
using System.Collections;
using UnityEngine;
using DataBase;
using Utility = Network.Utility;

// 編成画面（試合外）
/// <summary>
/// 試合外のチーム編成。自チームだけを扱い、スタメンとベンチを切り替えてコートに並べる。
/// </summary>
public class TeamOrganization : TeamOrganizationBase
{
    void Update()
    {
        // Per-frame work is handed to the base class.
        _Update();
    }

    void OnDestroy()
    {
        Kill();
        // Clearing fallThrough stops UI touches that hit nothing from being sent to this destroyed
        // object.
        UICamera.fallThrough = null;
    }

    private void OnDisable()
    {
        // The route is also cleared when the object is disabled; Init sets it again.
        UICamera.fallThrough = null;
    }

    // 初期化.
    public override void Init(TeamScene teamScene)
    {
        m_TeamScene = teamScene;
        m_isUser = true;
        UICamera.fallThrough = gameObject;
        m_vBeforePos = Vector3.zero;
        m_isMoveEnd = true;

        // スタメン・ベンチの切り替えボタン.
        EventDelegate.Add(RightButton.onClick, ChangeStamenOrBench);
        Utility.GetComponentInChildren<UILabel>(RightButton, true).text = TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_LIST_CONDITION_BENCH");

        // ポップアップのボタンイベント登録のため一時的に表示する.
        PopUpGroup.gameObject.SetActive(true);
        EventDelegate.Add(PopUpGroup.Ok_Button.GetComponentInChildren<TweenButtonCustom>().onFinish, OnClickOk);
        EventDelegate.Add(PopUpGroup.Cancel_Button.GetComponentInChildren<TweenButtonCustom>().onFinish, OnClickCancel);
        PopUpGroup.gameObject.SetActive(false);

        // 作戦と合計値を表示.
        TeamButtonAccess.SetTacticsId(true, TeamUtility._UserTeamData.tactics_id);
        // The second true skips the count-up animation for this first display.
        TeamButtonAccess.SetTotalData(true, true);
    }

    // 破棄処理.
    public override void Kill()
    {
        if (m_playerDetailsObj != null)
        {
            Destroy(m_playerDetailsObj);
            m_playerDetailsObj = null;
        }
    }

    // 選手データのセットアップ（表示中の枠の情報表示を更新）.
    public override void SetUpPlayerData(Network.UserTeamData in_teamData, bool in_isUser = true)
    {
        int[] teamMemberArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);
        for (int i = 0; i < teamMemberArray.Length; i++)
        {
            int userPlayerId = teamMemberArray[i];
            // Empty slots are looked up by their negative key, which is the slot index times -10;
            // for example, an empty slot 3 is looked up under -30.
            GameObject obj = m_teamPlayerSetting.GetDataObj(true, userPlayerId != 0 ? userPlayerId : i * -10);
            // Slots with no info display created are skipped.
            if (obj == null)
            {
                continue;
            }
            PlayerDrawData playerDrawData = obj.GetComponent<PlayerDrawData>();
            Network.UserPlayerData userData = (userPlayerId != 0) ? TeamUtility.GetUserPlayerData(userPlayerId, true) : null;
            if (userData != null)
            {
                // SetupData reads the current player from TeamUtility.
                TeamUtility.SetUserPlayerData(userData);
                TeamUtility.GetPlayerData(userData.player_id);
                playerDrawData.SetupData(false, true);
            }
            else
            {
                // Empty slots get the empty-state form of the display.
                playerDrawData.SetupData(true, true);
            }
        }
        // Only the half being viewed stays visible: starters when m_isStartingMember is true, the
        // bench otherwise.
        m_teamPlayerSetting.UserPlayerModelActiveControl(m_isStartingMember, !m_isStartingMember);
        m_isRun = true;
    }

    // 選手設定（表示中のスタメンかベンチのモデルを作る）.
    public override IEnumerator SetupPlayer(Network.UserTeamData in_teamData, bool in_isUser = true)
    {
        // The flag and the short loading indicator stay on until the list refresh below completes.
        Singleton<GameStateManager>.Instance.IsStartUpdateOrganization = true;
        LoadingManager.Instance.ShortLoadingDraw(true);

        int[] idArray = SearchPlayerId(in_teamData, true);
        string[] uniformArray = GetUniformNumberArray(true);
        int[] shoesImageIdArray = GetShoesImageIDArray(true);
        int[] userPlayerIdArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);
        int originalTeamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;

        // 0～4 がスタメン、5～9 がベンチ.
        int startId = m_isStartingMember ? 0 : 5;
        int endId = m_isStartingMember ? 5 : 10;
        for (int i = startId; i < endId; i++)
        {
            // A negative id from SearchPlayerId marks an unfilled slot.
            if (idArray[i] >= 0)
            {
                // Models are created one at a time in slot order; side 0 puts each one in the
                // user's set, at a fixed scale of 70.
                yield return StartCoroutine(m_teamPlayerSetting.CreatePlayer(userPlayerIdArray[i], idArray[i], uniformArray[i], originalTeamId, shoesImageIdArray[i],
                    m_modelLocalPositionArray[i], m_teamPlayerSetting.UserPlayerRotation[i], new Vector3(70f, 70f, 70f), 0, null));
            }
            else
            {
                // 何も編成されていない時は、タグ等をEmptyに.
                m_teamPlayerSetting.CreateEmptyPlayerObject(i * -10, i * -10, m_modelLocalPositionArray[i]);
            }
        }

        SetUpPlayerData(in_teamData, true);

        // 一覧が読み込みきるまで待つ.
        while (m_saveListPoolCreator != null && m_saveListPoolCreator.IsFinishedRefresh == false)
        {
            yield return true;
        }

        LoadingManager.Instance.DestroyObj();
        Singleton<GameStateManager>.Instance.IsStartUpdateOrganization = false;
    }

    // スタメン、ベンチの切り替え (変更ボタン処理).
    public override void ChangeStamenOrBench()
    {
        // The press is ignored while an arrow press, a move or a model drag is in progress, so the
        // view cannot switch in the middle of a gesture.
        if (m_isArrowPush == true || m_isMoveEnd == false || IsOnDragPlayerModel() == true)
        {
            return;
        }
        m_isStartingMember = !m_isStartingMember;
        // The button label names the other half, the one a press would switch to.
        Utility.GetComponentInChildren<UILabel>(RightButton, true).text = TextDataManagerBase<TextResources>.Change(m_isStartingMember ? "COMMON_PLAYER_LIST_CONDITION_BENCH" : "COMMON_PLAYER_LIST_CONDITION_STARTER");
        ChangeCourtSprite();
        // SetupPlayer runs on as a coroutine. AnimationChangeAll below reaches only models that
        // already exist and are active; models created later start idle inside CreatePlayer.
        StartCoroutine(SetupPlayer(TeamUtility._UserTeamData, true));
        m_teamPlayerSetting.AnimationChangeAll(TeamUtility._UserTeamData, m_isStartingMember, true);
    }
}
