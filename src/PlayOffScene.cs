/*
 * Runs the championship play-off screen. On entry, a coroutine first ends any finished match. It
 * then fetches list and detail data through the parent ChampionshipScene, and either jumps to the
 * production scene when a champion result exists, shows the match result, or sets up the top page
 * with slide-in tweens. Page buttons switch among top, match, ranking, reward, schedule and
 * category, and save the prior page so a blocking dialog can restore it. m_isOnButton is a shared
 * input lock: handlers set it before work, and callbacks, popups or dialogs clear it. Entry,
 * opponent and item requests go out as network messages whose callbacks update GameStateManager
 * and move to the next page or scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENLEZA.Championship;
using RENLEZA.Championship.Competitions;
using RENLEZA.Championship.Views;
using DataBase;
using GameDecisions;
using StateTypes = GameDecisions.StateTypes;
using Network;
using ItemData = Network.ItemData;
using Popups.SelectItemToUse;
using UnityEngine;

/// <summary>
/// プレイオフシーンを操作するクラス
/// </summary>
public class PlayOffScene : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share it and it keeps its value between scene loads. Each
    /// page-switch button sets it false and OnBack sets it true.
    /// </summary>
    public static bool noCategoryKey = false;

    /// <summary>
    /// 表示中のプレイオフページ
    /// </summary>
    public enum ShowType
    {
        Top,             // トップページ
        Match,           // 試合スタート部分
        Ranking,         // ランキング一覧
        RankingReward,   // ランキングの報酬
        Schedule,        // フェーズの日程
        Category,        // 大会カテゴリ
        Result,          // 結果ページ
    }

    #region Show
    /// <summary>
    /// When true, NotOpenOrNotEntryCheck also blocks the Ranking and Schedule pages for a user who
    /// has already entered.
    /// </summary>
    [SerializeField]
    bool m_isOpenCheck = false;

    // プレイオフシーンデータ(遷移中心)
    [HeaderAttribute("---プレイオフシーンデータ---")]
    [SerializeField]
    ShowType m_showType;

    /// <summary>
    /// The page shown before the latest page button was pressed. The dialog from
    /// NotOpenOrNotEntryCheck puts m_Show back to this value.
    /// </summary>
    [SerializeField]
    [HeaderAttribute("---プレイオフシーンデータ---")]
    ShowType m_OldShow;

    /// <summary>
    /// Filled on first use by the Scene and View getters, not at startup.
    /// </summary>
    ChampionshipScene m_scene = null;
    CompetitionTop m_view = null;

    /// <summary>
    /// Every internal page change goes through this setter, so each change is logged.
    /// </summary>
    public ShowType m_Show
    {
        get { return m_showType; }
        set { m_showType = value; Debug.Log("<color=gray>m_Show: " + value + "</color>"); }
    }

    public ChampionshipScene Scene
    {
        get
        {
            // The parent search runs on first access and again whenever the cached reference
            // compares equal to null.
            if (m_scene == null)
            {
                m_scene = GetComponentInParent<ChampionshipScene>();
            }
            return m_scene;
        }
    }

    public CompetitionTop View
    {
        get
        {
            if (m_view == null)
            {
                m_view = GetComponentInParent<CompetitionTop>();
            }
            return m_view;
        }
    }


    /// <summary>
    /// When true, InitPlayOffScene requests the competition list once and then clears the flag.
    /// NextCallBackResult sets it so that leaving the result screen reloads the list.
    /// </summary>
    [SerializeField]
    bool m_getListOnInitialize = false;

    [HeaderAttribute("---------------UIRoot---------------")]
    [SerializeField]
    UIPanel m_MainUiRoot;

    [SerializeField]
    [HeaderAttribute("---------------All---------------")]
    // オブジェクト
    GameObject m_TopAll;

    [SerializeField]
    TweenPosition m_LeftSet;

    [SerializeField]
    TweenPosition m_RightSet;

    [SerializeField]
    GameObject m_ModelSet;

    [SerializeField]
    GameObject m_MatchAll;

    [HeaderAttribute("---------------Top---------------")]
    [SerializeField]
    // トップ
    PlayOffTopInfo m_TopInfo;

    [HeaderAttribute("---------------Match---------------")]
    [SerializeField]
    // マッチ
    PlayOffMatchInfo m_MatchInfo;

    [SerializeField]
    [HeaderAttribute("---------------Ranking---------------")]
    // ランキング
    RankingManager m_Ranking;

    [SerializeField]
    [HeaderAttribute("---------------Reward---------------")]
    // 報酬
    ChampionshipRankReward m_RankReward;
    [SerializeField]
    ChampionshipFinalPhaseReward m_FinalPhaseReward;

    [HeaderAttribute("---------------PhaseSchedule---------------")]
    [SerializeField]
    // フェーズスケジュール
    PhaseSchedule m_PhaseSchedule;

    [SerializeField]
    [HeaderAttribute("---------------Result---------------")]
    // 試合結果
    ResultView m_ResultView;

    [HeaderAttribute("---------------Category---------------")]
    // カテゴリ
    [SerializeField]
    CategoryInfo m_CategoryInfo;

    [SerializeField]
    [HeaderAttribute("---------------見出し---------------")]
    // フェーズ情報
    // タイトル
    UILabel m_Title;

    [SerializeField]
    // 日時
    UILabel m_DayTime;

    [HeaderAttribute("---------------Marquee---------------")]
    [SerializeField]
    // 下の文章ループ
    TextScroll m_Marquee;

    [HeaderAttribute("---------------コスト回復アイテムウィンドウ---------------")]
    [SerializeField]
    Popup m_selectItemPopup;

    [SerializeField]
    [HeaderAttribute("---------------エントリー完了ポップアップ---------------")]
    EntriedPopup m_entriedPopup;

    [HeaderAttribute("---------------ランキング集計中ポップアップ---------------")]
    [SerializeField]
    RankingDecisionPopup m_rankingDecisionPopup;


    public TweenPosition LeftSet { get { return m_LeftSet; } }
    public TweenPosition RightSet { get { return m_RightSet; } }

    

    /// <summary>
    /// ポップアップ表示確認　ゲッター　セッター
    /// </summary>
    public bool IsOpenCheck
    {
        get { return m_isOpenCheck; }
        set { m_isOpenCheck = value; }
    }

    /// <summary>
    /// 表示中のプレイオフページ ゲッター　セッター
    /// </summary>
    public ShowType Show
    {
        get { return m_Show; }
        set { m_Show = value; }
    }

    /// <summary>
    /// ボタンを押されているので押せないようにするためのフラグ
    /// </summary>
    [HeaderAttribute("---ボタンが押されている---")]
    [SerializeField]
    bool m_isOnButton = true;

    /// <summary>
    /// The lock starts true, so input is refused until initialisation, a popup opening, a dialog or
    /// MoveEndLeftSet clears it.
    /// </summary>
    public bool IsOnButton
    {
        get { return m_isOnButton; }
        set { m_isOnButton = value; }
    }

    /// <summary>
    /// True while the cost-recovery flow from OnClickMatchStart is active. OnBack on the match page
    /// then closes the item popup instead of leaving the page.
    /// </summary>
    bool m_isItemUse;
    /// <summary>
    /// Set by EntryDialogCallback so the next TopInitial skips the final-phase button setup and
    /// model creation. TopInitial clears it at its end.
    /// </summary>
    bool m_IsAfterEntry;

    /// <summary>
    /// Gates IsMatchResult. It is set false before re-initialising from the result screen (so the
    /// result is not shown twice) and by OnBack on the top page, and set back to true at the end of
    /// InitPlayOffScene.
    /// </summary>
    bool m_showResultView = true;
    #endregion

    #region Internal Methods

    #region MatchResult
    
    /// <summary>
    /// 試合結果の初期化
    /// </summary>
    IEnumerator InitMatchResult()
    {
        // Draws the result page, stops the BGM and releases the button lock, all in one frame.
        Debug.Log("<color=gray>結果画面の初期化</color>");

        MatchResultDraw();
        SoundManager.Instance.StopBgm();
        m_isOnButton = false;

        yield return null;
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Coroutine run each time the page is (re)entered. The steps are: show loading, park panels
    /// off screen, end any pending match, fetch the list, fetch the detail, then branch to
    /// ranking-decision, production scene, result or top page. The two lambdas share
    /// doneCommunicating and wait through closure.
    /// </summary>
    public IEnumerator InitPlayOffScene()
    {
        // Holds the return of the last Communicate call. The wait loops poll Scene.IsCommunicating
        // only while this is true, so a call that reports false is not waited on.
        bool doneCommunicating = false;
        // Stays true only while MatchGame.EndMatch is running. communicateList, passed to it as
        // the callback, clears it.
        bool wait = false;

        Action communicateList = () =>
        {
            // The list is requested only when the flag is set. Otherwise doneCommunicating stays
            // false and the first wait loop ends as soon as wait is false.
            if (m_getListOnInitialize)
            {
                doneCommunicating = Scene.CommunicateToGetList(Scene.CallbackGetListSucceeded);
                m_getListOnInitialize = false;
            }
            wait = false;
        };

        Action communicateDetail = () =>
        {
            CompetitionInfo previousCompetition = Scene.CurrentCompetition;
            doneCommunicating = false;

            // GetDetail通信はしない場合
            if (!ChampionshipScene.GetDetailOnTopView
                && previousCompetition != null
                && (previousCompetition.HasDetailed || previousCompetition.PreviousResult != null))
            {
                Scene.CurrentCompetition = previousCompetition;
                Scene.CurrentSchedule = previousCompetition.CurrentSchedule;
                Scene.PreviousResult = previousCompetition.PreviousResult;
                Scene.SetMarquee(Scene.CurrentSchedule);
                Debug.Log("<color=gray>InitPlayOffScene: GetDetail通信はしない\n" + previousCompetition + "</color>");
            }
            else
            {
                // Picks the open number in this order: a pending InitialOpenNumber (consumed and
                // reset to 0), else the current schedule's, else the previous competition's, else
                // 0. For example, InitialOpenNumber 5 sends 5, and the next init falls through to
                // the schedule's number.
                int openNumber = 0;
                if (ChampionshipScene.InitialOpenNumber != 0)
                {
                    openNumber = ChampionshipScene.InitialOpenNumber;
                    ChampionshipScene.InitialOpenNumber = 0;
                }
                else if (Scene.CurrentSchedule != null)
                {
                    openNumber = Scene.CurrentSchedule.open_number;
                }
                else if (previousCompetition != null)  // 前の大会をOpenしていた状態で、次の大会まで時間があるとき
                {
                    openNumber = previousCompetition.OpenNumber;
                }
                doneCommunicating = Scene.CommunicateToGetDetail(openNumber);
            }
            wait = false;
        };

        #region 初期化
        ShowLoading();

        #region アニメーションの準備
        // Each side panel is placed one full view width off screen, so its tween slides it in from
        // outside the visible area.
        float w = m_MainUiRoot.GetViewSize().x;

        Vector3 forLeft  = Vector3.left  * w;
        Vector3 forRight = Vector3.right * w;

        m_LeftSet.transform.localPosition = forLeft;
        // Records the off-screen position as the tween's start value, so the ResetToBeginning in
        // TopInitial returns here.
        m_LeftSet.SetStartToCurrentValue();

        m_RightSet.transform.localPosition = forRight;
        m_RightSet.SetStartToCurrentValue();

        // The right-side sub-pages are also parked off screen. Their own open handlers bring them
        // in.
        MonoBehaviour[] rightComponents = new MonoBehaviour[]
        {
            m_RankReward,
            m_FinalPhaseReward,
            m_PhaseSchedule,
            m_CategoryInfo,
        };
        for (int i = 0; i < rightComponents.Length; i++)
        {
            rightComponents[i].transform.localPosition = forRight;
        }
        #endregion // アニメーションの準備
        #endregion // 初期化

        // When a finished game is pending, the list request waits until EndMatch completes,
        // because communicateList is its callback. wait keeps the loop below spinning until then.
        if (GameDecision.EndGameCheck())
        {
            wait = true;
            MatchGame.Instance.EndMatch(TeamUtility._MatchType, communicateList);
        }
        else
        {
            communicateList();
        }

        // The detail request starts only after both the EndMatch callback and any list request
        // have finished, so the two requests never overlap.
        while (wait || (doneCommunicating && Scene.IsCommunicating))
        {
            yield return null;
        }

        communicateDetail();

        while (doneCommunicating && Scene.IsCommunicating)
        {
            yield return null;
        }

        // The coroutine ends here, with the lock released, before any page setup or loading
        // teardown.
        if (Scene.IsInRankingDecision)
        {
            Debug.Log("<color=gray>ランキング集計中</color>");
            // ボタンを押されているので押せないようにしておく
            m_isOnButton = false;
            yield break;
        }

        ChampionshipCurrentScheduleData schedule = Scene.CurrentSchedule;
        ChampionshipPreviousResultData previousResult = Scene.PreviousResult;
        // The user counts as entered in the last competition only when the previous result carries
        // a user_result.
        bool isEntried = (previousResult != null && previousResult.user_result != null);

        if (isEntried)
        {
            // With a champion result, decision data is cleared and detail is forced on the next
            // top view before moving to the production scene. With no champion, setup continues
            // below.
            if (previousResult.champion_result != null)
            {
                Debug.Log("<color=gray>チャンピオンがいるので大会結果へ</color>");

                GameDecision.Clear();
                ChampionshipScene.GetDetailOnTopView = true;
                GameStateManager.Instance.GotoScene(GameScene.ProductionScene, true);
                yield break;
            }
            Debug.Log("<color=yellow>チャンピオン（大会参加者）がひとりもいないので、大会結果は出さない</color>");
        }

        // エントリー完了ポップアップを出す
        if (schedule != null)
        {
            switch (schedule.entry_status)
            {
                case EntryStatus.Entried:
                    // The first successful entry is recorded once in save data. Later inits leave
                    // the count unchanged.
                    if (SaveDataManager.Data.championshipEntryCount == 0)
                    {
                        SaveDataManager.Data.championshipEntryCount++;
                        SaveDataManager.Instance.Save();
                    }
                    break;

                case EntryStatus.CannotEntry:
                    // TapProcess.None routes the tap to OnTappedEntriedPopup, which runs
                    // GotoTopSceneAfterFadingOut and returns to the Top scene.
                    OpenEntriedPopup(EntriedPopup.Announce.Failed, EntriedPopup.TapProcess.None, GotoTopSceneAfterFadingOut);
                    break;
            }
        }

        // A result page after a match takes precedence over the top page. Only one of the two is
        // initialised.
        if (IsMatchResult())
        {
            yield return StartCoroutine(InitMatchResult());
        }
        else
        {
            m_TopInfo.InitTopInfo();
            yield return StartCoroutine(TopInitial());
        }

        // Re-armed so the next init after a match can show the result again.
        m_showResultView = true;
        HideLoading();

        // A fade-in runs only when a fade is already in progress.
        if (FadeManager.Instance.IsRunning)
        {
            FadeManager.Instance.FadeIn();
        }
    }

    
    private void GotoTopSceneAfterFadingOut()
    {
        FadeManager.Instance.FadeOut(
            onFinished: () => GameStateManager.Instance.GotoScene(GameScene.Top, false)
        );
    }


    /// <summary>
    /// mIgnoreDestroy is raised while this screen holds the loading display. HideLoading lowers it
    /// before destroying the loader.
    /// </summary>
    private static void ShowLoading()
    {
        LoadingManager.Instance.LoadingDraw();
        LoadingManager.mIgnoreDestroy = true;
    }
    private static void HideLoading()
    {
        LoadingManager.mIgnoreDestroy = false;
        LoadingManager.Instance.DestroyObj();    
    }

    
    /// <summary>
    /// トップの初期化
    /// </summary>
    IEnumerator TopInitial()
    {
        // m_Show is set first so back-button handling treats the screen as the top page from now
        // on.
        m_Show = ShowType.Top;

        if (!m_IsAfterEntry)
        {
            yield return StartCoroutine(m_RankReward.SetupFinalPhaseButton());
            yield return StartCoroutine(m_TopInfo.ModelCreate());
        }

        // With no current schedule, the not-open popup and not-open top info are shown and the
        // lock is released. Otherwise both side panels replay their slide-in from the parked
        // start, and the lock is left as is here.
        if (Scene.CurrentSchedule == null)
        {
            Scene.ShowNotOpenPopup();
            m_TopInfo.InitNotOpenTopInfo();
            m_isOnButton = false;
        }
        else
        {
            m_LeftSet.ResetToBeginning();
            m_LeftSet.PlayForward();

            m_RightSet.ResetToBeginning();
            m_RightSet.PlayForward();
        }

        m_IsAfterEntry = false;
    }

    #endregion

    #region OnClick

    public void GetMatchOpponent()
    {
        // Requests an opponent only when the current schedule is entered. For any other status,
        // only the lock is released. The request uses the schedule id of the current phase.
        ChampionshipCurrentScheduleData schedule = Scene.CurrentSchedule;
        if (schedule == null) { return; } 
        ChampionshipPhaseScheduleData phase = schedule.GetNowPhaseData();

        if (schedule.entry_status == EntryStatus.Entried)
        {

            new MessageChampionshipGetMatchOpponent(GetMatchOpponentCallBack, GetMatchOpponentCallBackError)
            {
                ChampionshipScheduleId = phase.championship_schedule_id,
            }.Send();

            return;
        }
        else
        {
            m_isOnButton = false;
        }
    }

    public bool GetMatchOpponentCallBack(Message _message)
    {
        MessageChampionshipGetMatchOpponent message
            = _message as MessageChampionshipGetMatchOpponent;

        // A message of another type is treated as handled: the lock is released and no page change
        // happens.
        if (message == null)
        {
            m_isOnButton = false;
            return true;
        }

        Debug.Log("対戦相手取得");

        GameStateManager current = GameStateManager.Instance;
        current.OpponentPlayers = message.OpponentPlayers;
        current.OpponentTeam    = message.OpponentTeam;
        current.OpponentUser    = message.OpponentUser;

        // Before the incoming player list replaces the stored one, each incoming player copies
        // shoes_data from the stored player with the same user_player_id, so the stored shoe data
        // survives the update.
        for (int i = 0; i < message.UserPlayers.Count; i++)
        {
            UserPlayerData message_user = message.UserPlayers[i];

            foreach (UserPlayerData stack_user in current.UserPlayers.Value)
            {
                if (message_user.user_player_id != stack_user.user_player_id) { continue; }

                message_user.shoes_data = stack_user.shoes_data;
            }
        }

        current.UserPlayers.UpdateData(message.UserPlayers);

        // The switch to the match page happens under a fade. The bottom menu is hidden, the match
        // info is filled from the current phase, and the lock is released once the move starts.
        FadeManager.Instance.FadeOut(onFinished: () =>
        {
            ChampionshipCurrentScheduleData schedule = Scene.CurrentSchedule;
            m_MatchAll.SetActive(true);
            GrandMenuManager.Instance.BottomSet.SetActive(false);

            m_MatchInfo.SetMatchInfo(schedule, schedule.GetNowPhaseData());

            m_Show = ShowType.Match;
            m_MatchInfo.MoveStart();
            m_isOnButton = false;

            FadeManager.Instance.FadeIn();
        });

        return true;
    }

    public bool GetMatchOpponentCallBackError(Message _message, ErrorType _error, StatusCode _status)
    {
        // Every error path releases the lock. The method returns true for the four listed status
        // codes, after showing a dialog, and false for all others.
        m_isOnButton = false;

        switch (_status)
        {
            default:
                Debug.LogWarning("対戦相手取得APIのエラーコールバック (" +
                    $"{nameof(StatusCode)}: {_status})");
                break;

            // Both codes show the same message. Closing the dialog reloads the PlayOff scene.
            case StatusCode.INVALID_SCHEDULE:        // 1661:対象スケジュールが無効
            case StatusCode.NO_CHAMPIONSHIP_ENTRY:   // 1738: 対象スケジュールにエントリーしたチーム情報なし
                {
                    string text = TextDataManager.Change("CHAMPIONSHIP_INVALID_SCHEDULE");
                    Debug.LogWarning($"<color=yellow>{text}</color> (" +
                        $"{nameof(StatusCode)}: {_status})");

                    SimpleDialogManager dialog = SimpleDialogManager.Instance;
                    dialog
                        .PopUp(DialogParam.BUTTON_NUM.ONE, text, () =>
                        {
                            dialog.Exit(() =>
                            {
                                GameStateManager.Instance.GotoScene(GameScene.PlayOff, true);
                            });
                        });
                }
                return true;

            // Both codes show a not-member message. Closing it only sets m_Show back to Top, and
            // the match page is never opened.
            case StatusCode.INVALID_OPPONENT_USER:   // 1745: 対戦相手情報の取得に失敗
            case StatusCode.MATCH_SCHEDULE_NOT_FOUNT:// 1987: 対戦予定がありません。
                {
                    string text = TextDataManager.Change("CHAMPIONSHIP_NOT_MEMVER");
                    Debug.LogWarning($"<color=yellow>{text}</color> (" +
                        $"{nameof(StatusCode)}: {_status})");

                    SimpleDialogManager dialog = SimpleDialogManager.Instance;
                    dialog
                        .PopUp(DialogParam.BUTTON_NUM.ONE, text, () =>
                        {
                            // 何も動作が起きないのでトップページに戻す
                            m_Show = ShowType.Top;
                            dialog.Exit();
                        });
                }
                return true;
        }
        return false;
    }

    /// <summary>
    /// エントリーするボタンのメソッド
    /// </summary>
    /// <param name="entryChampionshipScheduleId">エントリーする大会のスケジュールID</param>
    public void EntryChampionship(int entryChampionshipScheduleId)
    {
        MessageChampionshipEntry entry = new MessageChampionshipEntry(
            ChampionshipEntryCallBack,
            ChampionshipEntryFailedCallback
        );

        // The entry always uses the first team in UserTeams. Its tactics, five starter ids and
        // five bench ids are copied field for field.
        UserTeamData team = GameStateManager.Instance.UserTeams.Value[0];

        entry.ChampionshipScheduleId = entryChampionshipScheduleId;
        entry.TacticsId              = team.tactics_id;
        entry.UserPlayerId1          = team.user_player_id1;
        entry.UserPlayerId2          = team.user_player_id2;
        entry.UserPlayerId3          = team.user_player_id3;
        entry.UserPlayerId4          = team.user_player_id4;
        entry.UserPlayerId5          = team.user_player_id5;
        entry.UserPlayerIdBench1     = team.user_player_id_bench1;
        entry.UserPlayerIdBench2     = team.user_player_id_bench2;
        entry.UserPlayerIdBench3     = team.user_player_id_bench3;
        entry.UserPlayerIdBench4     = team.user_player_id_bench4;
        entry.UserPlayerIdBench5     = team.user_player_id_bench5;

        entry.Send();
    }

    /// <summary>
    /// エントリーのコールバック
    /// </summary>
    public bool ChampionshipEntryCallBack(Message _message)
    {
        // Stores the entering user and the new schedule, then plays both side tweens in reverse to
        // slide the panels out while the popup shows.
        GameStateManager current = GameStateManager.Instance;
        MessageChampionshipEntry message
            = _message as MessageChampionshipEntry;
        current.EntryUser = current.User.Value;
        current.CurrentChampionship = message.CurrentSchedule;

        m_LeftSet .PlayReverse();
        m_RightSet.PlayReverse();

        ChampionshipEntryAwardItem[] awards = message.EntryAwards;
        
        AwardItem[] items = null;
        EntriedPopup.Announce announce;

        // Chooses the announcement. Entered with awards gives SucceededExtends with one AwardItem
        // per award (two awards give an array of two). Entered without awards gives Succeeded. Any
        // other status gives Failed.
        if (message.CurrentSchedule.entry_status == EntryStatus.Entried)
        {
            if ((awards != null) && (0 < awards.Length))
            {
                announce = EntriedPopup.Announce.SucceededExtends;

                List<AwardItem> temp_items = new List<AwardItem>();
                for (int i = 0; i < awards.Length; i++)
                {
                    ChampionshipEntryAwardItem award = awards[i];
                    temp_items.Add(new AwardItem() { itemId = award.item_id, number = award.cnt });
                }
                items = temp_items.ToArray();
            }
            else
            {
                announce = EntriedPopup.Announce.Succeeded;
            }
        }
        else
        {
            announce = EntriedPopup.Announce.Failed;
        }

        // TapProcess.Close makes closing the popup run EntryDialogCallback, which reloads detail
        // and rebuilds the top page.
        OpenEntriedPopup(announce, EntriedPopup.TapProcess.Close, items, EntryDialogCallback);
        
        // The entry count is incremented whichever announcement was chosen.
        SaveDataManager.Data.championshipEntryCount++;
        SaveDataManager.Instance.Save();

        m_isOnButton = false;

        return true;
    }

    private bool ChampionshipEntryFailedCallback(Network.Message message, ErrorType error, StatusCode status)
    {
        // A team-regulation error opens the Failed popup, which releases the lock when closed, and
        // returns true. Other codes are only logged and return false.
        switch (status)
        {
            case StatusCode.INVALID_ENTRY_TEAM_REGULATION:  // 1751: チーム編成に規定違反がある
                OpenEntriedPopup(EntriedPopup.Announce.Failed, EntriedPopup.TapProcess.Close, () => m_isOnButton = false);
                return true;

            default:
                Debug.LogWarning($"エントリーAPIの失敗コールバック (" +
                    $"{nameof(StatusCode)}: {status})");
                break;
        }
        return false;
    }

    private bool OpenUsingItemPopup(ItemData[] items)
    {
        // Returns false without changes if the popup is already open. Otherwise it fills the
        // items, opens the popup, sets the message and subscribes the close handler.
        if (m_selectItemPopup.IsOpened)
        {
            return false;
        }

        m_selectItemPopup.SetupItems(items);
        m_selectItemPopup.Open();
        m_selectItemPopup.MessageText = 
            TextDataManager.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_USE_ITEM");
        m_selectItemPopup.OnClose += OnCloseSelectItemPopup;

        return true;
    }

    private void OnCloseSelectItemPopup(bool _isPositive)
    {
        // A positive close sends the use-item request, whose reply arrives at SendRecoverCallBack.
        // The handler always unsubscribes itself, so repeated opens never stack handlers.
        if (_isPositive)
        {
            Scene.CommunicateToUseItem(m_selectItemPopup.SelectedItem, SendRecoverCallBack);
        }

        m_selectItemPopup.OnClose -= OnCloseSelectItemPopup;
    }

    /// アイテムを使用時のコールバック
    public bool SendRecoverCallBack(MessageUserItemStackRecoverPointByItem _message)
    {
        GameStateManager current = GameStateManager.Instance;
        MessageUserItemStackRecoverPointByItem message = _message;
        // The match point is read before User is replaced, so the popup can show before and after
        // values. The popup's callback re-runs OnClickMatchStart to retry with the recovered
        // points.
        int beforeMatchPoint = current.User.Value.match_point;

        current.User.UpdateData(message.User);

        // Works on a copy of the stacks and writes it back only when UpdateToList reports a
        // change.
        List<ItemData> items = new List<ItemData>(current.UserItemStacks.Value);

        if (ItemUtility.UpdateToList(message.UserItemStack, items))
        {
            current.UserItemStacks.UpdateData(items);
        }

        string text = string.Format(
            TextDataManager.Change("ITEM_USE_RESULT_MESSAGE"),
            TextDataManager.Change("COMMON_GAME_COST")
        );

        Popups.GeneralPopup.ValueBeforeAfter(
            text,
            beforeMatchPoint,
            current.User.Value.match_point,
            OnClickMatchStart);

        return true;
    }

    /// <summary>
    /// エントリー確定ボタンのメソッド
    /// </summary>
    public void OnEntryButton()
    {
        // ボタンを押されているので押せないようにしておく
        if (m_isOnButton) { return; }
        // Set at once so repeated taps are ignored. Each branch below leads to a path that later
        // clears it.
        m_isOnButton = true;

        ChampionshipCurrentScheduleData entryChampionshipScheduleData = Scene.CurrentSchedule;
        if (entryChampionshipScheduleData != null)
        {
            switch (entryChampionshipScheduleData.entry_status)
            {
                //エントリー不可 Announce.Faild
                case EntryStatus.CannotEntry:
                    // Closing the cannot-entry popup releases the lock.
                    OpenEntriedPopup(
                        EntriedPopup.Announce.Failed,
                        EntriedPopup.TapProcess.Close,
                        () => m_isOnButton = false
                    );
                    break;
                //エントリーしていないのでエントリー処理
                case EntryStatus.NoEntry:
                    EntryChampionship(entryChampionshipScheduleData.GetNowPhaseData().championship_schedule_id);
                    break;
                //上記以外で既にエントリーしている場合対戦相手を取得
                case EntryStatus.Entried:
                    // Records the view type and open number so a later InitPlayOffScene requests
                    // detail for this same competition. communicateDetail consumes the number.
                    ChampionshipScene.InitialViewType   = ViewType.CompetitionTop;
                    ChampionshipScene.InitialOpenNumber = Scene.CurrentSchedule.open_number;
                    GetMatchOpponent();
                    break;
            }
        }
    }

    /// <summary>
    /// チーム編成に飛ぶボタンのメソッド
    /// </summary>
    public void OnClickTeamOrganization()
    {
        GameStateManager.Instance.GotoScene(GameScene.Team, false);
    }

    /// <summary>
    /// フェイズ日程モードの切り替えボタンのメソッド
    /// </summary>
    public void OnClickScheduleButton()
    {
        // Each page button follows the same pattern: ignore if already on that page or locked,
        // take the lock, save the old page, then set the new page before the check. If the check
        // shows a dialog, the page content is not opened, and the dialog restores the old page and
        // releases the lock.
        if (m_Show == ShowType.Schedule) { return; } // 押下された画面が選択状態なら処理を行わない
        if (m_isOnButton) { return; }
        m_isOnButton = true;

        noCategoryKey = false;

        m_OldShow = m_Show;
        m_Show = ShowType.Schedule;

        if (NotOpenOrNotEntryCheck()) { return; }

        m_PhaseSchedule.OnClickScheduleButton();
    }

    /// <summary>
    /// ランキングモードの切り替えボタンのメソッド
    /// </summary>
    public void OnClickRankingButton()
    {
        // Unlike the other page buttons, this one has no same-page guard, so pressing it on the
        // ranking page reopens the ranking.
        if (m_isOnButton) { return; }
        else { m_isOnButton = true; }

        noCategoryKey = false;

        m_OldShow = m_Show;
        m_Show = ShowType.Ranking;

        if (NotOpenOrNotEntryCheck()) { return; }

        m_Ranking.OnClickTopRankingButton();
    }

    /// <summary>
    /// 報酬に飛ぶボタンのメソッド
    /// </summary>
    public void OnClickRewardButton()
    {
        if (m_Show == ShowType.RankingReward) { return; } // 押下された画面が選択状態なら処理を行わない
        if (m_isOnButton) { return; } 
        m_isOnButton = true;

        noCategoryKey = false;

        m_OldShow = m_Show;
        m_Show = ShowType.RankingReward;

        if (NotOpenOrNotEntryCheck()) { return; }

        m_RankReward.OnClickRewardButton();
    }

    /// <summary>
    /// カテゴリーへ飛ぶボタンのメソッド
    /// </summary>
    public void OnClickCategoryButton()
    {
        if (m_Show == ShowType.Category) { return; }
        if (m_isOnButton) { return; }
        m_isOnButton = true;

        noCategoryKey = false;

        m_OldShow = m_Show;
        m_Show = ShowType.Category;

        if (NotOpenOrNotEntryCheck()) { return; }

        m_CategoryInfo.OnCategoryButton();
    }

    /// <summary>
    /// ヘルプページボタンのメソッド
    /// </summary>
    public void OnClickHelpButton()
    {
        // Loads the championship help address into the web view before showing it.
        CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelpChampionship);
        CTWebView.Instance.Show();
    }

    /// <summary>
    /// グランドメニューのものを呼び出す
    /// </summary>
    void GrandMenuBackCallback()
    {
        OnBack();
    }

    /// <summary>
    /// 戻るボタンが押された際の挙動
    /// </summary>
    public bool OnBack()
    {
        // ボタンを押されているので押せないようにしておく
        if (m_isOnButton || m_RightSet.enabled) { return true; }
        m_isOnButton = true;
        noCategoryKey = true;

        Debug.Log("グランドメニューのBackボタンの処理");

        // An open entry popup or ranking-decision popup takes the back press before any page
        // handling.
        if (m_entriedPopup.IsOpened)
        {
            m_entriedPopup.Back();
        }
        else if (m_rankingDecisionPopup.IsOpened)
        {
            m_rankingDecisionPopup.Back();
        }
        else
        {
            switch (m_Show)
            {
                // トップ画面
                case ShowType.Top:
                    // Clearing m_showResultView here means a later init through this instance will
                    // not show the result page. False is returned so the caller handles this back
                    // press.
                    m_showResultView = false;
                    return false; //GameManagerで処理する

                // リザルト画面
                case ShowType.Result:
                    // 選手一覧ポップビューが表示の場合
                    if (m_ResultView.PopuOpenCheck())
                    {
                        m_ResultView.ClosePopup();
                    }
                    else
                    {
                        NextCallBackResult();
                    }
                    break;

                // マッチの位置
                case ShowType.Match:
                    // During item use, back only closes the item popup and ends the item flow.
                    // Otherwise it leaves the match page under a fade, but only after the match
                    // info move has ended.
                    if (!m_isItemUse)
                    {
                        if (m_MatchInfo.CheckMoveEnd())
                        {
                            FadeManager.Instance.FadeOut(onFinished: () =>
                            {
                                m_MatchAll.SetActive(false);
                                m_Show = ShowType.Top;
                                GrandMenuManager.Instance.BottomSet.SetActive(true);
                                FadeManager.Instance.FadeIn();
                            });
                        }
                    }
                    else
                    {
                        m_isItemUse = false;
                        m_selectItemPopup.Close();
                    }
                    break;

                // ランキングの報酬
                case ShowType.RankingReward:
                    // 遷移中は処理を受け付けない
                    if (m_RightSet.enabled) { break; }
                    m_RankReward.OnBackButton();
                    break;

                // 日程
                case ShowType.Schedule:
                    m_PhaseSchedule.OnBackButton();
                    break;

                // カテゴリー
                case ShowType.Category:
                    m_CategoryInfo.OnBackButton();
                    break;

                // ランキング
                case ShowType.Ranking:
                    m_Ranking.OnBackButton();
                    break;
            }
        }
        // Reached by every branch except the top page, so the lock is released after each handled
        // back press.
        m_isOnButton = false;
        return true;
    }

    #endregion

    #region CallBack

    /// <summary>
    /// 試合開始ボタンを押した時の動作
    /// </summary>
    public void OnClickMatchStart()
    {
        // Ignored while locked or while the match info is still moving. The branch depends on the
        // current schedule's cost: enough points, enough maximum but too few current points, or a
        // maximum below the cost.
        if (m_isOnButton) { return; }
        if (!m_MatchInfo.CheckMoveEnd()) { return; }
        m_isOnButton = true;

        int cost = Scene.CurrentSchedule.match_point_cost;

        // 回復アイテムを使用するか確認する
        if (UserCostCheck(cost))
        {
            // With enough points, the match type and the upper bound of the competition's rarity
            // range are stored for the Team scene. The lock stays held through the scene change.
            TeamUtility._MatchType = StateTypes.MatchType.Championship;
            GameDecision.Clear();

            ValueRange<int> raritylimit = Scene.CurrentCompetition.RarityLimitRange;

            TeamUtility.RarityLimit = raritylimit.Max;
            FadeManager.Instance.FadeOut(onFinished: () => GameStateManager.Instance.GotoScene(GameScene.Team, false));
        }
        else if (UserMaxCostCheck(cost))
        {
            // Reached when current points are short but the maximum could cover the cost, for
            // example a cost of 3 with 1 current and a maximum of 5.
            m_isItemUse = true;

            List<ItemData> items = GameStateManager.Instance.UserItemStacks.Value;
            // Only items with the match-point increase effect are offered, sorted ascending by the
            // default key.
            ItemData[] recoverItems = ItemUtility.SortByDefault(
                ItemUtility.ExtractByEffectId(items, ItemEffectId.IncreaseMatchPoint),
                SortOrder.Ascending
            );

            // If a recovery item exists, the item popup opens and the lock is released. If none
            // exists, a two-button dialog offers the shop instead.
            if (0 < recoverItems.Length)
            {
                OpenUsingItemPopup(recoverItems);
                m_isOnButton = false;
            }
            else
            {
                var dialog = SimpleDialogManager.Instance;
                string text = TextDataManager.Change("CHAMPIONSHIP_MATCHCOST_LACK_MESSAGE_GO_SHOP");
                dialog.PopUp(
                    DialogParam.BUTTON_NUM.TWO,
                    text,
                    YesCallback: () =>
                    {
                        // The end callback is registered before Exit, so the fade to the Shop
                        // scene runs after the dialog has closed.
                        dialog.SetEndCallback(() =>
                        {
                            FadeManager.Instance.FadeOut(
                                onFinished: () => GameStateManager.Instance.GotoScene(GameScene.Shop, false)
                            );
                        });

                        GrandMenuManager.Instance.ClearNextButton();
                        dialog.Exit();
                    },
                    NoCallback: () =>
                    {
                        dialog.Exit();
                        m_isOnButton = false;
                        m_isItemUse = false;
                    });
            }
        }
        else
        {
            // When even the maximum cannot cover the cost, only a message is shown. Its button
            // releases the lock.
            var dialog = SimpleDialogManager.Instance;
            string text = TextDataManager.Change("CHAMPIONSHIP_MAX_MATCHCOST_LACK_MESSAGE");
            dialog.PopUp(
                DialogParam.BUTTON_NUM.ONE,
                text,
                YesCallback: () =>
                {
                    m_isOnButton = false;
                    dialog.Exit();
                });
        }
    }

    /// <summary>
    /// 試合結果初期化後に次の画面に移行する場合
    /// </summary>
    public void NextCallBackResult()
    {
        Debug.Log("<color=gray>結果画面から抜ける</color>");

        // Face textures are released before the fade. Everything else happens when the fade-out
        // finishes.
        TextureManager.ClearFaceTextures();

        // 試合結果フェードアウト
        FadeManager.Instance.FadeOut(onFinished: () =>
        {
            // Within the fade, the steps are: clear decision data, reset the static level-up flag,
            // reactivate the top objects and menu, hide the result, restore the BGM, and reset the
            // match type and team data. Then both list and detail are forced, the result view is
            // disabled, and InitPlayOffScene restarts.
            GameDecision.Clear();
            // 外部でstaticに保持している結果ポップアップのレベルアップ一覧表示状況をリセットする
            ResultView.IsLevelUpCheck = false;

            // PlayOffSceneのNestedUIRootをアクティブに
            m_TopAll.SetActive(true);
            m_ModelSet.SetActive(true);

            m_Show = ShowType.Top;

            GrandMenuManager.Instance.SetAllActive(true);

            m_ResultView.gameObject.SetActive(false);
            SoundManager.Instance.PlayBgm("101_mypage");

            TeamUtility._MatchType = GameDecisions.StateTypes.MatchType.NotMatch;
            GameStateManager.Instance.ResetCurrentTeamData();

            ChampionshipScene.GetDetailOnTopView = true;
            m_getListOnInitialize = true;

            m_showResultView = false;
            StartCoroutine(InitPlayOffScene());
        });
    }

    public void EntryDialogCallback()
    {
        // The flag is set before the coroutine starts, so its TopInitial skips the button setup
        // and model creation.
        m_IsAfterEntry = true;
        SimpleDialogManager.Instance.Exit();
        StartCoroutine(Internal_EntryDialogCallback());
    }

    private IEnumerator Internal_EntryDialogCallback()
    {
        // Requests detail for the current schedule's open number and waits until the request
        // finishes before rebuilding the top page. The current schedule must not be null here.
        Scene.CommunicateToGetDetail(Scene.CurrentSchedule.open_number);

        // 通信完了待機
        while (Scene.IsCommunicating) { yield return null; }

        m_TopInfo.InitTopInfo();
        yield return StartCoroutine(TopInitial());
    }

    bool IsMatchResult()
    {
        // True only when result display is allowed and either the previous scene was PlayByPlay or
        // the whole match was skipped.
        bool isResult = m_showResultView && (GameStateManager.Instance.PrevScene == GameScene.PlayByPlay || GameDecision.m_isAllSkip);
        Debug.Log("<color=gray>試合結果を表示すべきか？: " + isResult + "</color>");
        return isResult;
    }

    /// <summary>
    /// 試合結果表示
    /// </summary>
    void MatchResultDraw()
    {
        // Switches to the result page, hides the grand menu and builds a ResultData for
        // ResultView.Setup.
        m_Show = ShowType.Result;
        GrandMenuManager.Instance.SetAllActive(false);
        m_ResultView.gameObject.SetActive(true);

        UserData userData = GameStateManager.Instance.User.Value;
        UserTeamData team = GameStateManager.Instance.UserTeams.Value[0];
        // Uses the first team's ten ids, starters first and then bench, so the rows follow that
        // order.
        List<int> playerList = new List<int>();

        // リストにプレイヤーをセットする
        playerList.Add(team.user_player_id1);
        playerList.Add(team.user_player_id2);
        playerList.Add(team.user_player_id3);
        playerList.Add(team.user_player_id4);
        playerList.Add(team.user_player_id5);
        playerList.Add(team.user_player_id_bench1);
        playerList.Add(team.user_player_id_bench2);
        playerList.Add(team.user_player_id_bench3);
        playerList.Add(team.user_player_id_bench4);
        playerList.Add(team.user_player_id_bench5);

        List<PlayerResultData> playerResults = new List<PlayerResultData>();

        // Each stats entry whose userPlayerId matches adds one row. An id with no stats adds none,
        // and an id with several entries adds several.
        foreach (int playerId in playerList)
        {
            foreach (StatsData stats in GameStateManager.Instance.Stats)
            {
                if (stats.userPlayerId == playerId)
                {
                    PlayerResultData resultData = new PlayerResultData();

                    UserPlayerData       userPlayerData = PlayerDataUtility.GetUserPlayerData(playerId);
                    DataBase.PlayerData  playerData     = DataBase.Players.Get(userPlayerData.player_id);

                    resultData.name        = DataBase.PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id);
                    resultData.position    = playerData.position_id_main;

                    // ゲーム分数
                    resultData.time        = stats.time;

                    // スタッツ
                    resultData.point       = stats.pts;
                    resultData.assist      = stats.ast;
                    resultData.block       = stats.blk;
                    resultData.rebound     = stats.reb;
                    resultData.steel       = stats.stl;

                    resultData.level       = userPlayerData.level;
                    resultData.rarity_id   = userPlayerData.rarity_id;
                    resultData.exp         = userPlayerData.exp;
                    // The previous exp and level come from the UserPlayers snapshot taken before
                    // the update, giving before and after values for each player.
                    resultData.exp_prev    = PlayerDataUtility.GetUserPlayerData(GameStateManager.Instance.UserPlayers.PrevValue, playerId).exp;
                    resultData.level_prev  = PlayerDataUtility.GetUserPlayerData(GameStateManager.Instance.UserPlayers.PrevValue, playerId).level;

                    playerResults.Add(resultData);
                }
            }
        }

        // Holds both sides' nicknames, team data and quarter scores, plus the player rows.
        ResultData resultData2 = new ResultData();

        // 自チーム
        resultData2.owner_nickname        = userData.nickname;
        resultData2.owner_team_data       = DataBase.OriginalTeams.Get(userData.original_team_id);
        resultData2.owner_scores          = GameStateManager.Instance.UserQuarterPoint;

        // 対戦相手
        resultData2.opponent_nickname     = GameStateManager.Instance.OpponentUser.nickname;
        resultData2.opponent_team_data    = DataBase.OriginalTeams.Get(GameStateManager.Instance.OpponentUser.original_team_id);
        resultData2.opponent_scores       = GameStateManager.Instance.OpponentQuarterPoint;

        // 選手
        resultData2.player_item_datas     = playerResults.ToArray();
        

        m_ResultView.Setup(resultData2);

        Debug.Log("<color=gray>試合結果を表示</color>");
    }

    private bool OpenEntriedPopup(
        EntriedPopup.Announce   announce,
        EntriedPopup.TapProcess onTap,
        Action                  callback
    )
    {
        // Convenience overload for popups that show no award items.
        return OpenEntriedPopup(announce, onTap, null, callback);
    }

    private bool OpenEntriedPopup(
        EntriedPopup.Announce   announce,
        EntriedPopup.TapProcess onTap,
        AwardItem[]             awards,
        Action                  callback
    )
    {
        // A second open while the popup is showing is refused. This keeps the single stored
        // callback from being overwritten.
        if (m_entriedPopup.IsOpened)
        {
            Debug.Log("エントリー完了ポップアップはすでに開かれています。 Entry Popup already opens.");
            return false;
        }
        m_entryCallback = callback;

        m_entriedPopup.OnTap = onTap;
        m_entriedPopup.AwardItems = awards;
        // Opening releases the lock. In Close mode the callback runs when the popup closes, and in
        // any other mode it runs on tap.
        m_entriedPopup.Opened += OnOpenedEntriedPopup;

        if (onTap == EntriedPopup.TapProcess.Close)
        {
            m_entriedPopup.Closed += OnClosedEntriedPopup;
        }
        else
        {
            m_entriedPopup.Tapped += OnTappedEntriedPopup;
        }

        m_entriedPopup.Setup(announce);

        return m_entriedPopup.Open();
    }

    private void OnTappedEntriedPopup(EntriedPopup popup)
    {
        // The handler unsubscribes itself, then runs the stored callback once and clears it.
        popup.Tapped -= OnTappedEntriedPopup;

        if (m_entryCallback != null) { m_entryCallback(); }
        m_entryCallback = null;
    }

    private void OnOpenedEntriedPopup(Popups.BlackWindowPopup popup)
    {
        // ボタン封鎖を解除
        if (m_isOnButton)
        {
            Debug.Log("ボタン封鎖を解除");
            m_isOnButton = false;
        }
    }
    
    private void OnClosedEntriedPopup(Popups.BlackWindowPopup popup)
    {
        // Unsubscribes both the Opened and Closed handlers added by OpenEntriedPopup, then runs
        // the stored callback once.
        popup.Opened -= OnOpenedEntriedPopup;
        popup.Closed -= OnClosedEntriedPopup;

        if (m_entryCallback != null) { m_entryCallback(); }
        m_entryCallback = null;
    }

    public delegate void RankingDecisionPopupCallback();

    /// <summary>
    /// Refuses to open while already open. Otherwise it stores the tap callback and subscribes the
    /// tap handler before setup and opening.
    /// </summary>
    private bool OpenRankingDecisionPopup(RankingDecisionPopupCallback onTapCallback)
    {
        if (m_rankingDecisionPopup.IsOpened)
        {
            Debug.Log("ランキング集計中ポップアップはすでに開かれています。 Ranking-Decision Popup already opens.");
            return false;
        }
        m_rankingDecisionCallback = onTapCallback;
        m_rankingDecisionPopup.Tapped += OnTappedRankingDecisionPopup;

        m_rankingDecisionPopup.Navigator.CurrentPose = 2;
        m_rankingDecisionPopup.Setup();
        
        return m_rankingDecisionPopup.Open();
    }

    private void OnOpenedRankingDecisionPopup(Popups.BlackWindowPopup popup)
    {
        // ボタン封鎖を解除
        if (m_isOnButton)
        {
            Debug.Log("ボタン封鎖を解除");
            m_isOnButton = false;
        }
    }
    

    private void OnTappedRankingDecisionPopup(RankingDecisionPopup popup)
    {
        // Runs the stored callback at most once, then clears it.
        if (m_rankingDecisionCallback != null) { m_rankingDecisionCallback(); }
        m_rankingDecisionCallback = null;
    }

    #endregion

    #endregion

    #region Utility

    /// <summary>
    /// コールバック保存
    /// </summary>
    private Action m_entryCallback;
    /// <summary>
    /// Single slot for the ranking-decision tap callback, filled by OpenRankingDecisionPopup.
    /// </summary>
    private RankingDecisionPopupCallback m_rankingDecisionCallback;

    /// <summary>
    /// 大会不開催 || 大会不参加　確認ポップアップ表示処理
    /// </summary>
    /// <returns></returns>
    bool NotOpenOrNotEntryCheck()
    {
        // The checks run in this order: no schedule shows the not-started text, a schedule not
        // entered shows the not-entered text, and m_isOpenCheck on Ranking or Schedule shows the
        // not-started text. For example, a NoEntry schedule and the reward button show the
        // not-entered dialog, whose OK restores the old page and releases the lock.
        string text = "  ";
        bool   openCheck = false;

        ChampionshipCurrentScheduleData schedule = Scene.CurrentSchedule;
        if (schedule == null)
        {
            text = TextDataManager.Change("CHAMPIONSHIP_NOT_START_POP");
            openCheck = true;
        }
        else if (schedule.entry_status != EntryStatus.Entried)
        {
            text = TextDataManager.Change("CHAMPIONSHIP_NOT_ENTRY_POP");
            openCheck = true;
        }
        else if (m_isOpenCheck)
        {
            if (m_Show == ShowType.Ranking
            || Show == ShowType.Schedule)
            {
                text = TextDataManager.Change("CHAMPIONSHIP_NOT_START_POP");
                openCheck = true;
            }
        }

        if (openCheck)
        {
            SimpleDialogManager.Instance
                .PopUp(DialogParam.BUTTON_NUM.ONE, text, () =>
                {
                    m_Show = m_OldShow;
                    m_isOnButton = false;
                    SimpleDialogManager.Instance.Exit();
                });

            return openCheck;
        }
        return openCheck;
    }

    /// <summary>
    /// 初期のヘッダー情報
    /// </summary>
    public void ChangeDefaultTitleDayTime()
    {
        // Builds the header from the stored current phase and championship as "start~end".
        ChampionshipPhaseScheduleData phase = GameStateManager.Instance.CurrentPhase;
        m_Title.text = ChampionshipNames.Change(GameStateManager.Instance.CurrentChampionship.open_number);
        m_DayTime.text = Utility.ToDateTimeString(phase.start_at) + "~" + Utility.ToDateTimeString(phase.end_at);
    }

    /// <summary>
    /// ヘッダー情報を任意に変更する
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_dayTime"></param>
    public void ChangeTitleDayTime(string _title, string _dayTime)
    {
        m_Title.text = _title;
        m_DayTime.text = _dayTime;
    }

    /// <summary>
    /// ユーザの最大コストをチェック
    /// </summary>
    /// <param name="_cost"></param>
    /// <returns></returns>
    public static bool UserMaxCostCheck(int _cost)
    {
        // True when the cost fits within the user's maximum match points, so recovery items could
        // make the match startable.
        UserData user = GameStateManager.Instance.User.Value;
        return user.max_match_point >= _cost;
    }

    /// <summary>
    /// 開始可能かどうかのチェック
    /// </summary>
    /// <param name="_cost"></param>
    /// <returns></returns>
    public static bool UserCostCheck(int _cost)
    {
        // True when current match points cover the cost. The boundary is inclusive, so a cost of 3
        // passes with exactly 3 points.
        UserData user = GameStateManager.Instance.User.Value;
        return user.match_point >= _cost;
    }

    public void MoveEndLeftSet()
    {
        // Only releases the button lock.
        m_isOnButton = false;
    }

    #endregion
}
