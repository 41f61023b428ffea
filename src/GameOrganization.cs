/*
 * Builds and runs the team lineup screen for a match, showing either the user's or the opponent's
 * players as 3D models with a scrollable data list. SetupPlayer creates the models for the five
 * starter slots (0–4) or the five bench slots (5–9), then calls SetUpPlayerData to fill the cards,
 * set model and collider visibility and refresh the list. ChangeStamenOrBench slides the panels
 * off screen, switches between starters and bench, rebuilds the models and slides the panels back.
 * The flags m_isArrowPush, m_isMoveEnd and m_isDragEnd are shared by the list, drag and button
 * handlers so that no input is acted on while a slide is running. Swipes that no UI widget handles
 * reach OnPress/OnDrag through UICamera.fallThrough.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataBase;
using Utility = Network.Utility;

// 編成画面
public class GameOrganization  : TeamOrganizationBase
{
    // UI
    [SerializeField]
    protected UIButton SearchButton;
    /// <summary>
    /// Both this and SearchButton are grayed out and disabled in Init while the tutorial is
    /// unfinished, and ChangeUserOrOpponent hides both while the opponent side is shown.
    /// </summary>
    [SerializeField]
    protected UIButton RecommondButton;
    
    // ベンチ外すボタン
    [SerializeField]
    private GameObject benchRemoveButton;
	
    // Private
    private TweenPosition m_twPlayerGroup;         // 選手の選択可能リスト.
	/// <summary>
	/// Both tweens are fetched in Init and driven together by ChangeStamenOrBench; if either is
	/// null, that group is not slid.
	/// </summary>
	private TweenPosition m_twPlayerDataGroup;     // 選手情報リスト.

    void Start()
    {
    }

    /// <summary>
    /// Destroys the details window first, then clears the fall-through target so NGUI no longer
    /// routes unhandled events to this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Kill();
        UICamera.fallThrough = null;
    }

    /// <summary>
    /// Forwards the frame update to the base class's _Update.
    /// </summary>
    void Update() 
    {
        // update呼び出し.
        _Update();
    }   

    // ドラッグ中処理(選手選択用).
    public override void OnDragList(int in_ItemDataIndex, Vector2 in_vDelta)
    {
        // スワイプ中もしくは移動が完了していないならここで止める.
        if (m_isArrowPush == true || m_isMoveEnd == false)
        {
            // Ignores list drags while the starter/bench slide is in progress, so the list is not
            // changed while it is being rebuilt.
            return;
        }
        base.OnDragList(in_ItemDataIndex, in_vDelta);
    }

    // 無効化時にドラッグの貫通を解除する.
    private void OnDisable()
    {
        // Init sets fallThrough, and this clears it again, so swipes on other screens stop
        // reaching OnPress/OnDrag here.
        UICamera.fallThrough = null;
    }

    // 選手データのセットアップ.
    public override void SetUpPlayerData(Network.UserTeamData in_teamData, bool in_isUser = true)
    {
        // Walks every team slot (all categories) and matches each non-zero user player id against
        // the user's or the opponent's player list to set up that model's display object.
        int[] teamMemberArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);
        Network.UserPlayerData[] userPlayerDataArray = in_isUser ? Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray() : Singleton<GameStateManager>.Instance.OpponentPlayers.ToArray();

        // データ設定.
        PlayerDrawData playerDrawData = null;
        GameObject obj = null;

        // 切り替えアニメーションの対象リスト.
        List<TweenAlpha> lst_AnimList = new List<TweenAlpha>();

        // ユーザーデータ及び参謀の設定.
        for (int i = 0; i < teamMemberArray.Length; i++)
        {
			int playerId = teamMemberArray[i]; // 選手Id.
			// Id 0 marks an empty slot and skips the lookup; the empty-object handling below still
			// runs for that index.
			if (playerId != 0)
			{
                // Userチームデータから、一致するPlayerIdを持つインデックスを見つける
                int arrayId = CheckPlayerId(playerId, userPlayerDataArray, true);
				obj = m_teamPlayerSetting.GetDataObj(in_isUser, playerId);

                if (obj != null)
                {
                    playerDrawData = obj.GetComponent<PlayerDrawData>();

                    // CheckPlayerId returns -1 when the id is not in the list, and the object is
                    // then set up with the first argument true instead of with player data.
                    if (arrayId != -1)
                    {
                        Debug.Log("+++++++++++++++++++++++++++++  " + arrayId);
                        Network.UserPlayerData userData = userPlayerDataArray[arrayId];
                        TeamUtility.SetUserPlayerData(userData);

                        TeamUtility.GetPlayerData(userData.player_id);
                        playerDrawData.SetupData(false, m_isUser);

                        // 表示切替えアニメされる場合.
                        TweenAlpha tweenAlpha = playerDrawData.TacticsIconAlpha;
                        // Only icons that are currently active are collected, and they are
                        // replayed together from the start after the loop.
                        if (tweenAlpha.gameObject.activeSelf == true)
                        {
                            // 切り替えアニメーションの対象.
                            lst_AnimList.Add(tweenAlpha);
                        }
                    }
                    else
                    {
                        playerDrawData.SetupData(true, m_isUser);
                    }
                }
            }
			
            // プレイヤーモデルを非表示に.
            obj = m_teamPlayerSetting.GetDataObj(true, i * -10);
			if ( obj != null)
			{
			    playerDrawData = obj.GetComponent<PlayerDrawData>();
			
			    if (playerDrawData != null)
			    {
			        playerDrawData.SetupData(true, in_isUser);
			    }
			}
        }
		
        obj = null;
        playerDrawData = null;

        // 選手のトグル変更アニメ.
        if (lst_AnimList.Count != 0)
        {
            // ResetToBeginning before PlayForward makes each fade start over, even if the tween
            // had already finished.
            foreach (TweenAlpha tweenAlpha in lst_AnimList)
            {
                tweenAlpha.enabled = true;
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
        }

        // 選手モデルにTagをセットしなおす.
        m_teamPlayerSetting.PartnerModelTagSet();        

        //
        // 選手モデルのオンオフを行う.
        //
        // 選手モデルが並び終わったら本来のアクティブ状態にする.
        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
        {
            // After the tutorial, only the side being viewed is shown, as either starters or bench
            // according to m_isStartingMember, and the other side is fully hidden.
            if (m_isUser == true)
            {
                m_teamPlayerSetting.UserPlayerModelActiveControl(m_isStartingMember, !m_isStartingMember);
                m_teamPlayerSetting.PartnerPlayerModelActiveControl(false, false);
            }
            else
            {
                m_teamPlayerSetting.UserPlayerModelActiveControl(false, false);
                m_teamPlayerSetting.PartnerPlayerModelActiveControl(m_isStartingMember, !m_isStartingMember);
            }
        }
        else
        {
            // チュートリアルの編成画面は全て非アクティブ.
            if (Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 0)
            {                    
                // In the tutorial at quarter 0, all models are hidden.
                m_teamPlayerSetting.UserPlayerModelActiveControl(false, false);
                m_teamPlayerSetting.PartnerPlayerModelActiveControl(false, false);
            }
            else
            {
                m_teamPlayerSetting.UserPlayerModelActiveControl(m_isStartingMember, !m_isStartingMember);
                m_teamPlayerSetting.PartnerPlayerModelActiveControl(false, false);
                
                // スターターのコライダーを無効に.
                m_teamPlayerSetting.UserPlayerColliderEnableOnec(false, TeamUtility._UserTeamData.user_player_id1);
                // Disables the colliders of all five starters, so in later tutorial quarters
                // starter models cannot be picked unless one is re-enabled below.
                m_teamPlayerSetting.UserPlayerColliderEnableOnec(false, TeamUtility._UserTeamData.user_player_id2);
                m_teamPlayerSetting.UserPlayerColliderEnableOnec(false, TeamUtility._UserTeamData.user_player_id3);
                m_teamPlayerSetting.UserPlayerColliderEnableOnec(false, TeamUtility._UserTeamData.user_player_id4);
                m_teamPlayerSetting.UserPlayerColliderEnableOnec(false, TeamUtility._UserTeamData.user_player_id5);

                //指定した選手のコライダーだけ有効にしてプレイヤーをチュートリアルのポジションに固定する.
                if (Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 3)                
                {
                    // At quarter 3, the main position of the first bench player decides which
                    // single starter keeps a collider. For example, a bench player whose main
                    // position is SmallForward re-enables user_player_id3.
                    int id = TeamUtility._UserTeamData.user_player_id_bench1;
                    var data = PlayerDataUtility.GetUserPlayerData(TeamUtility._UserPlayerDataArray, id);
                    var master = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(data.player_id);

                    switch ((PositionId)master.position_id_main)
                    {
                        case PositionId.PointGuard:  // PG
                            m_teamPlayerSetting.UserPlayerColliderEnableOnec(true, TeamUtility._UserTeamData.user_player_id1);
                            m_tutorialUserPlayerId = TeamUtility._UserTeamData.user_player_id1;
                            break;
                        case PositionId.ShootingGuard:  // SG
                            m_teamPlayerSetting.UserPlayerColliderEnableOnec(true, TeamUtility._UserTeamData.user_player_id2);
                            m_tutorialUserPlayerId = TeamUtility._UserTeamData.user_player_id2;
                            break;
                        case PositionId.SmallForward: // SF
                            m_teamPlayerSetting.UserPlayerColliderEnableOnec(true, TeamUtility._UserTeamData.user_player_id3);
                            m_tutorialUserPlayerId = TeamUtility._UserTeamData.user_player_id3;
                            break;
                        case PositionId.PowerForward: // PF
                            m_teamPlayerSetting.UserPlayerColliderEnableOnec(true, TeamUtility._UserTeamData.user_player_id4);
                            m_tutorialUserPlayerId = TeamUtility._UserTeamData.user_player_id4;
                            break;
                        case PositionId.Center:  // C
                            m_teamPlayerSetting.UserPlayerColliderEnableOnec(true, TeamUtility._UserTeamData.user_player_id5);
                            m_tutorialUserPlayerId = TeamUtility._UserTeamData.user_player_id5;
                            break;
                        default:
                            break;
                    }
                    
                    // Stored together with m_tutorialUserPlayerId so the tutorial can fix the
                    // player to this position; TutorialListSetting is called only after both are
                    // set.
                    m_tutorialPositionId = (PositionId)master.position_id_main;
                    
                    GameObject.Find("SceneState").GetComponent<TeamScene>().TutorialListSetting();
                }
            }
        }


        // 選手モデルが並び終わってから選手データ一覧をセットしなおす.
        if (m_isArrowPush == false)
        {
            // Skipped while a slide is in progress.
            m_saveListPoolCreator.refreshTableView();
        }

        m_selectListIndex = 0;

        if (in_isUser == true)
        {
            // m_isRun is false only on the first user setup, so the fade and tutorial popup happen
            // once, and OnPress/OnDrag ignore swipes until it is set.
            if (m_isRun == false)
            {
                // 遅らせないと中央プレイヤーのイメージが正しく成らない.
                Singleton<FadeManager>.Instance.FadeIn(0.7f, () =>
                {
                    // The tutorial popup is shown only after the 0.7 second fade completes, and
                    // its OK button then activates the tutorial model through TeamScene.
                    if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
                    {
                        Singleton<TutorialManager>.Instance.ShowMatchTutorial();                        
                        Singleton<TutorialManager>.Instance.SetupOkButtonCallback(() =>
                        {
                            GameObject.Find("SceneState").GetComponent<TeamScene>().CallTutorialModelActive();
                        });
                    }
                }, false, true);
            }
            m_isRun = true;
        }
    }

    // 初期化.
    public override void Init(TeamScene teamScene)
    {
        // Must run before any other handler, because it wires the button events, tweens and popup
        // callbacks that those handlers rely on.
        m_TeamScene = teamScene;

        // ドラッグの貫通.
        UICamera.fallThrough = gameObject;

        // ズレ初期化.
        m_vBeforePos = new Vector3(0f, 0f, 0f);

        // 切り替えボタンのイベント.(ベンチかスタメンかの切り替え)
        EventDelegate.Add(RightButton.onClick, ChangeStamenOrBench);

        // ボタンのテキストをセット
        Utility.GetComponentInChildren<UILabel>(RightButton, true).text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_LIST_CONDITION_BENCH");

        // m_isMoveEnd starts true so list clicks and the switch button work before any slide has
        // happened.
        m_twPlayerGroup = m_PlayeObject.GetComponent<TweenPosition>();
        m_twPlayerDataGroup = m_PlayerDataGroupObj.GetComponent<TweenPosition>();
        m_isMoveEnd = true;

        // ポップアップのボタンイベント登録のため一時的に表示する.
        PopUpGroup.gameObject.SetActive(true);
        // Uses the Ok/Cancel buttons' onFinish events, so the callbacks fire after the button's
        // tween finishes and not on the raw click.
        EventDelegate.Add(PopUpGroup.Ok_Button.GetComponentInChildren<TweenButtonCustom>().onFinish, OnClickOk);
        EventDelegate.Add(PopUpGroup.Cancel_Button.GetComponentInChildren<TweenButtonCustom>().onFinish, OnClickCancel);
        PopUpGroup.gameObject.SetActive(false);

        // ユーザーチームの作戦と合計値を表示.
        TeamButtonAccess.SetTacticsId(true, TeamUtility._UserTeamData.tactics_id);
        // The initial display always uses the user team's tactics and totals.
        TeamButtonAccess.SetTotalData(true, true);

        TeamButtonAccess.TeamChangeButtonActive = true;
        TeamButtonAccess.ChangeButtonLabel(m_isUser);

        TeamNameAndScoreAccess.Init(false);
        
        // ベンチ外しボタンの表示設定.
        benchRemoveButton.SetActive((Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 0) && Singleton<GameStateManager>.Instance.IsFinishTutorial && m_isUser);

        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
        {
            // During the tutorial both buttons get every child widget tinted to mid gray (0.5,
            // 0.5, 0.5) and isEnabled set false; nothing in this class restores them.
            UIButton[] buttonArr = new UIButton[] { SearchButton, RecommondButton };

            for (int i = 0; i < buttonArr.Length; i++)
            {
                // グレーアウト.
                UIWidget[] widgetArr = buttonArr[i].gameObject.GetComponentsInChildren<UIWidget>();
                foreach (UIWidget widget in widgetArr)
                {
                    widget.color = new Color(0.5f, 0.5f, 0.5f);
                }

                // 強制的にタップ不可に.
                buttonArr[i].isEnabled = false;
            }
        }
    }

    // 破棄処理.
    public override void Kill()
    {
        // プレイヤー情報ウインドウの削除.
        if (m_playerDetailsObj != null)
        {
            // Nulls the reference after Destroy so a repeated Kill call skips the window.
            Destroy(m_playerDetailsObj);
            m_playerDetailsObj = null;
        }
    }

    // サブウィンドウ描画切り替え.
    public override void ChangeDrawSubWindow(bool in_isDrawSubWindow, bool in_isActiveControl = true)
    {
        // The starter/bench switch button is shown only while no sub window is open.
        base.ChangeDrawSubWindow(in_isDrawSubWindow, in_isActiveControl);

        // ボタンのオンオフ.
        RightButton.gameObject.SetActive(!in_isDrawSubWindow);
    }

    // OKボタンを押したときのコールバック.
    public override void OnClickOk()
    {
        base.OnClickOk();

        // After confirming the popup during the tutorial, the match tutorial is shown again.
        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
        {
            Singleton<TutorialManager>.Instance.ShowMatchTutorial();
        }
    }

    // キャンセルボタンを押したときのコールバック.
    public override void OnClickCancel()
    {
        base.OnClickCancel();
    }

    // 選手リストを選択したときのコールバック.
    public override void OnClickListItem(int in_listIndex)
    {
        // スワイプ中もしくは移動が完了していないならここで止める.
        if (m_isArrowPush == true || m_isMoveEnd == false)
        {
            // Same guard as OnDragList: list clicks are ignored until the slide has returned.
            return;
        }
        base.OnClickListItem(in_listIndex);
    }

    // ユーザー、対戦相手の切り替え.
    public void ChangeUserOrOpponent()
    {
        // ドラッグ中なら処理はしない.
        if (IsOnDragPlayerModel() == true)
        {
            // Ignored while a player model is being dragged.
            return;
        }

        // 処理前にプレイヤーモデルを消しておく.
        if (m_isUser == true)
        {
            // Hides the side being left before the flag flips. Search/recommend are hidden when
            // moving to the opponent view and shown when moving back to the user view.
            m_teamPlayerSetting.UserPlayerModelActiveControl(false, false);
            SearchButton.gameObject.SetActive(false);
            RecommondButton.gameObject.SetActive(false);
        }
        else
        {
            m_teamPlayerSetting.PartnerPlayerModelActiveControl(false, false);
            SearchButton.gameObject.SetActive(true);
            RecommondButton.gameObject.SetActive(true);
        }

        m_isUser = !m_isUser;

        // Every switch of team lands on the starters, so the court flip below is always Nothing
        // here and the button label is always the bench text.
        m_isStartingMember = true;

        benchRemoveButton.SetActive((Singleton<GameStateManager>.Instance.CurrentQuaterNumber == 0) && Singleton<GameStateManager>.Instance.IsFinishTutorial && m_isUser);
     
        // ボタンのテキストをセット
        Utility.GetComponentInChildren<UILabel>(RightButton, true).text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_PLAYER_LIST_CONDITION_BENCH");

        // 表示を反映
        CourtSprite.spriteName = m_isUser ? "court" : "court2";
        CourtSprite.flip = (!m_isUser && !m_isStartingMember) ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;

        // ボタンのラベルを反映
        TeamButtonAccess.ChangeButtonLabel(m_isUser);
        // The opponent's tactics are passed as 0 instead of a real tactics id.
        TeamButtonAccess.SetTacticsId(m_isUser, m_isUser ? TeamUtility._UserTeamData.tactics_id : 0);
        TeamButtonAccess.SetTotalData(m_isUser, false);

        // レイドマッチでスペシャルマッチから遷移してきた場合はヘッダーを再設定する.
        if (TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.Raid
            && Singleton<GameStateManager>.Instance.PrevScene == GameScene.SpecialMatch)
            SetHeader(m_isUser, false);

        // リスト再構成.
        ListReset.Invoke();

        // Effects from the previous side are cleared before SetupPlayer places new ones for each
        // slot.
        m_TeamScene.ResetKillerEffect();

        // 選手モデル再作成.
        StartCoroutine(SetupPlayer(m_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData, m_isUser));

        // ユーザー表示になっている側のみプレイヤー表示登録.
        m_teamPlayerSetting.AnimationChangeAll(m_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData, m_isStartingMember, m_isUser);
    }

    // スタメン、ベンチの切り替え (変更ボタン処理).
    public override void ChangeStamenOrBench()
    {
        // スワイプ中もしくは移動が完了していないならここで止める.
        if (m_isArrowPush == true || m_isMoveEnd == false)
        {
            // Repeated presses during a slide are ignored; m_isArrowPush/m_isMoveEnd are set just
            // below and reset only when the return slide finishes.
            return;
        }

        // ドラッグ中なら処理はしない.
        if (IsOnDragPlayerModel() == true)
        {
            return;
        }
		
        //
        // パネルを横に移動させてからデータを更新する.
        //
        if (m_twPlayerGroup != null)
        {
            m_isArrowPush = true;
            m_isMoveEnd = false;

            m_twPlayerGroup.from = new Vector3(0f, 13f, 0f);
            // Slides the player group right by half the panel view width plus 100. For example,
            // with a 1280-wide view the target x is 740 at the fixed y of 13.
            m_twPlayerGroup.to = new Vector3(m_uiPanel.GetViewSize().x / 2f + 100f, 13f, 0f);
			
            // スワイプ終了後の処理.
            m_twPlayerGroup.PlayForward();
            // Registered as a one-shot, so it runs only after this forward slide. Everything
            // inside happens while the panels are off screen.
            EventDelegate.Add(m_twPlayerGroup.onFinished, () =>
            {
                // スタメンかどうかの切り替え.
                m_isStartingMember = !m_isStartingMember;

                // The label names the set the button switches to: the bench text while starters
                // are shown, the starter text while bench is shown.
                Utility.GetComponentInChildren<UILabel>(RightButton, true).text = DataBase.TextDataManagerBase<TextResources>.Change(m_isStartingMember ? "COMMON_PLAYER_LIST_CONDITION_BENCH" : "COMMON_PLAYER_LIST_CONDITION_STARTER");
                CourtSprite.spriteName = m_isStartingMember ? (m_isUser ? "court" : "court2") : "court_sub";
                // The court is mirrored only for the opponent's bench.
                CourtSprite.flip = (!m_isUser && !m_isStartingMember) ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
                
                //選手モデル再作成(スタメン or ベンチ).
                if (IsUser == true)
                {
                    StartCoroutine(SetupPlayer(TeamUtility._UserTeamData, true));
                    m_teamPlayerSetting.AnimationChangeAll(TeamUtility._UserTeamData, m_isStartingMember, true);
                }
                else
                {
                    StartCoroutine(SetupPlayer(TeamUtility._PartnerTeamData, false));
                    m_teamPlayerSetting.AnimationChangeAll(TeamUtility._PartnerTeamData, m_isStartingMember, false);
                }
                
				// 元の位置に戻す.
                m_twPlayerGroup.PlayReverse();
                m_twPlayerDataGroup.PlayReverse();

                // A new one-shot for the return slide. Only when it finishes are swipes and clicks
                // re-enabled, and m_isDragEnd is cleared so another swipe can trigger.
                EventDelegate.Add(m_twPlayerGroup.onFinished, () =>
                {
                    m_isArrowPush = false;
                    m_isMoveEnd = true;
                    m_isDragEnd = false;
                }, true);
            }, true);
        }
		
        // Moves the data group along the same x path at y 0, alongside the player group, and
        // reverses it in the callback above.
        if (m_twPlayerDataGroup != null)
        {
            m_twPlayerDataGroup.from = new Vector3(0f, 0f, 0f);
            m_twPlayerDataGroup.to = new Vector3(m_uiPanel.GetViewSize().x / 2f + 100f, 0f, 0f);
			
            // 選手データ移動.
            m_twPlayerDataGroup.PlayForward();
        }
    }

    // ベンチ選手一人再構成.
    public IEnumerator SetupPlayerBenchOnce(int in_benchUserPlayerIndex, int in_benchPlayerDataIndex, string in_jerseyNumber, int in_shoesImageId, Vector3 in_pos, bool in_isUser)
    {
        // A negative data index means the slot is unfilled, so no model is created.
        if (in_benchPlayerDataIndex >= 0)
        {
            // Bench models use a fixed rotation (y -140 for the user, 140 for the opponent)
            // instead of the per-slot rotations SetupPlayer uses.
            yield return StartCoroutine(m_teamPlayerSetting.CreatePlayer(in_benchUserPlayerIndex, in_benchPlayerDataIndex, in_jerseyNumber, in_isUser ? Singleton<GameStateManager>.Instance.User.Value.original_team_id : Singleton<GameStateManager>.Instance.OpponentUser.original_team_id, in_shoesImageId, in_pos, in_isUser ? new Vector3(0f, -140f, 0f) : new Vector3(0f, 140f, 0f), new Vector3(70f, 70f, 70f), (in_isUser ? 0 : 1), null));
        }
    }

    // 選手ベンチ設定.
    public IEnumerator SetupPlayerBench(bool in_isUser = true)
    {
        // チームに編成した選手のIdを配列にいれる.
        int[] idArray = in_isUser ? SearchPlayerId(TeamUtility._UserTeamData, true) : SearchPlayerId(TeamUtility._PartnerTeamData, false);
        // All arrays here are indexed by slot, with 0–4 as starters and 5–9 as bench, so only
        // indices 5–9 are read below.
        string[] uniformNumber = GetUniformNumberArray(in_isUser);

        // チームリストに所属している選手のuserPlayerIdを配列にいれる.
        int[] userPlayerIdArray = TeamUtility.GetTeamMemberArray(in_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData, UserTeamCategory.All);

        // User or 対戦相手のシューズイメージ格納.
        int[] userShoesImageIdArray = GetShoesImageIDArray(in_isUser);

        //
        // ベンチ選手のみ更新.
        //
        for (int i = 5; i < 10; i++)
        {
            // 選手生成.
            if (idArray[i] >= 0)
            {
                // Each bench model is awaited before the next is created, so models are built one
                // at a time.
                yield return StartCoroutine(SetupPlayerBenchOnce(userPlayerIdArray[i], idArray[i], uniformNumber[i], userShoesImageIdArray[i], in_isUser ? m_modelLocalPositionArray[i] : m_modelPartnerLocalPositionArray[i], in_isUser));
            }
            else
            {
                // Empty opponent bench slots get no placeholder object.
                if (in_isUser)
                {
                    // 何も編成されていない時は、タグ等をEmptyに.
                    m_teamPlayerSetting.CreateEmptyPlayerObject(i * -10, i * -10, m_modelLocalPositionArray[i]);
                }
            }
        }

        // Card setup runs only after all five bench slots are processed.
        SetUpPlayerData(in_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData, in_isUser);
    }

    // 選手設定.
    public override IEnumerator SetupPlayer(Network.UserTeamData in_teamData, bool in_isUser = true)
    {
        // IsStartUpdateOrganization stays true and the short loading indicator stays up until the
        // list refresh at the end completes.
        Singleton<GameStateManager>.Instance.IsStartUpdateOrganization = true;

        // ローディング描画.
        LoadingManager.Instance.ShortLoadingDraw(true);

        // チームに編成した選手のIdを配列にいれる.
        int[] idArray = SearchPlayerId(in_teamData, in_isUser);
        string[] uniformArray = GetUniformNumberArray(in_isUser);

        // User or 対戦相手のシューズイメージ格納.
        int[] userShoesImageIdArray = GetShoesImageIDArray(in_isUser);

        // チームリストに所属している選手のuserPlayerIdを配列にいれる.
        int[] userPlayerIdArray = TeamUtility.GetTeamMemberArray(in_teamData, UserTeamCategory.All);

        int originalTeamId = in_isUser ? Singleton<GameStateManager>.Instance.User.Value.original_team_id : Singleton<GameStateManager>.Instance.OpponentUser.original_team_id;
        // Starters use slots 0–4 and bench uses slots 5–9; endId is exclusive.
        int startId = m_isStartingMember ? 0 : 5;
        int endId = m_isStartingMember ? 5 : 10;

        //
        // メンバー再構築.
        //
        for (int i = startId; i < endId; i++)
        {
            int index = i;

            if(m_isStartingMember == false)
            {
                // The effect slot is relative to the shown group, so bench slot 7 gives index 2.
                index = i - 5;
            }

            // 選手生成.
            if (idArray[i] >= 0)
            {
                // Each model is created and awaited in slot order, using the per-slot positions
                // and rotations of the side being shown.
                yield return StartCoroutine(m_teamPlayerSetting.CreatePlayer(userPlayerIdArray[i], idArray[i], uniformArray[i], originalTeamId, userShoesImageIdArray[i], in_isUser ? m_modelLocalPositionArray[i] : m_modelPartnerLocalPositionArray[i], in_isUser ? m_teamPlayerSetting.UserPlayerRotation[i] : m_teamPlayerSetting.OpponentPlayerRotation[i], new Vector3(70f, 70f, 70f), (in_isUser ? 0 : 1), null));

                if (in_isUser == true)
                {
                    // コンボボーナステキスト表示設定.                    
                    m_TeamScene.SetKillerPlayerEffect(index, in_isUser, userPlayerIdArray[i], m_modelLocalPositionArray[i]);
                }
                else
                {
                    // コンボボーナステキスト表示設定.
                    m_TeamScene.SetKillerPlayerEffect(index, in_isUser, userPlayerIdArray[i], m_modelPartnerLocalPositionArray[i]);
                }


            }
            else
            {
                // Empty user slots get a placeholder object keyed i * -10, which SetUpPlayerData
                // looks up later; empty opponent slots only get an effect with player id 0.
                if (in_isUser)
                {
                    // 何も編成されていない時は、タグ等をEmptyに.
                    m_teamPlayerSetting.CreateEmptyPlayerObject(i * -10, i * -10, in_isUser ? m_modelLocalPositionArray[i] : m_modelPartnerLocalPositionArray[i]);
                    if (in_isUser == true)
                    {
                        // コンボボーナステキスト表示設定.
                        m_TeamScene.SetKillerPlayerEffect(index, in_isUser, 0, m_modelLocalPositionArray[index]);
                    }
                    else
                    {
                        // コンボボーナステキスト表示設定.
                        m_TeamScene.SetKillerPlayerEffect(index, in_isUser, 0, m_modelPartnerLocalPositionArray[index]);
                    }
                }
                else
                {
                    
                    // コンボボーナステキスト表示設定.
                    m_TeamScene.SetKillerPlayerEffect(index, in_isUser, 0, m_modelPartnerLocalPositionArray[index]);
                }


            }
        }

        //選手のカードの画像周りを情報をセット
        SetUpPlayerData(in_teamData, in_isUser);

        //選手間演出のエフェクトの表示非表示を設定
        RefreshComboEffect(m_isUser, m_isStartingMember);

        // 一覧が読み込みきるまで待ちます.
        while (m_saveListPoolCreator.IsFinishedRefresh == false)
        {
            // Yields one frame at a time until the list pool reports that its refresh has
            // finished; only then is the loading indicator removed and the flag cleared.
            yield return true;
        }

        LoadingManager.Instance.DestroyObj();

        Singleton<GameStateManager>.Instance.IsStartUpdateOrganization = false;
    }
	
    //
    //	プレイヤーをドラッグするのをやめるのか.
    //
    private void OnPress(bool isPressed)
    {
        // Presses are ignored until the first user setup has set m_isRun, while a model is
        // dragged, and during the tutorial.
        if (m_isRun == false)
        {
            return;
        }

        // ドラッグ中なら処理はしない.
        if (m_isDragModeOn == true)
        {
            return;
        }

        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
        {
            return;
        }

        Debug.Log("Call OnPress");

        // false はリリース中.
        if (isPressed == true)
        {
            // Records the press origin only when no slide is running; OnDrag measures the swipe
            // from this point.
            if (m_isMoveEnd == true)
            {
                m_isDragEnd = false;

                m_vBeforePos = Input.mousePosition;
            }
        }        
    }

    //
    //	ドラッグ中.
    //
    private void OnDrag(Vector2 delta)
    {
        // Same gates as OnPress, plus m_isDragEnd, so one swipe triggers at most one switch, and
        // an open popup blocks swipes.
        if (m_isRun == false)
        {
            return;
        }

        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
        {
            return;
        }

        // もう一度いじる対策.
        if (m_isDragEnd == true)
        {
            return;
        }

        // ドラッグ中なら処理はしない.
        if (m_isDragModeOn == true)
        {
            return;
        }

        // ポップアップが出ているならぬける.
        if (PopUpGroup.IsCheckActive() == true)
        {
            return;
        }

        Debug.Log("Call OnDrag");
		
        // Uses the live pointer position, not the accumulated delta. For example, a press at x=400
        // dragged to x=540 gives 140, which passes the 125 threshold.
        Vector3 movePos = Input.mousePosition - m_vBeforePos;

        if (movePos.x > 125f)
        {
            m_isDragEnd = true;
        }
        else if (movePos.x < -125f)
        {
            m_isDragEnd = true;
        }
        
        // Either direction past 125 units triggers the same starter/bench switch.
        if ( m_isDragEnd)
        {
            ChangeStamenOrBench();
        }
    }
    
    
    /// <summary>
    /// Shows the match tutorial only while the tutorial is unfinished, and makes its OK button
    /// activate the tutorial model through TeamScene, the same steps as the fade callback in
    /// SetUpPlayerData.
    /// </summary>
    private static void ReserveTutorialHandling()
    {
        if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
        {
            Singleton<TutorialManager>.Instance.ShowMatchTutorial();
            Singleton<TutorialManager>.Instance.SetupOkButtonCallback(() =>
            {
                GameObject.Find("SceneState").GetComponent<TeamScene>().CallTutorialModelActive();
            });                        
        }
    }    
}
