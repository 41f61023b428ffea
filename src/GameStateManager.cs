/*
 * Holds the session-wide state of the game in one singleton component and drives startup, scene
 * changes and shutdown. StartGame either finishes at once or runs the StartMasterData coroutine,
 * which waits for network settings, logs in, then downloads or unzips the master and operation
 * data before handing off to StartGameLoginAfter. That path ends in
 * StartGameGetCallbackNextFinish, which sets execute and runs the caller's callback, sometimes
 * after a stored purchase receipt is resent. While execute is set, Update advances a stopwatch
 * clock, recomputes recovering training and match points and treats Escape as the Android back
 * key. Scene changes go through GotoScene and LoadLevelAndEffect, whose coroutine waits for
 * network work to drain before loading, and ExitGame clears the user data and ends the network
 * session.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using DataBase;

using Network;
using RENLEZA;

[RequireComponent(typeof(AssetBundleDownloader))]
public partial class GameStateManager : Singleton<GameStateManager>
{
    #region コールバック
    // シーン移動では、シーン移動後に受け渡したい情報を一時保管、その後シーンを移動する
    private bool execute;
    /// <summary>
    /// Signature for the scene-change hook kept in OnChangeScene; ExitGame and every private
    /// GotoScene call set that property back to null, so a hook lasts only until the next scene
    /// change.
    /// </summary>
    public delegate bool CallbackChangeScene(GameScene next);
    /// <summary>
    /// GotoNextScene copies this into SceneDeliveryData after a successful transition; it reads the
    /// value into a local first because GotoScene nulls both fields before loading.
    /// </summary>
    private object nextDeliveryData; // sendToNextScene用に使われる
    public object SceneDeliveryData { get; set; }
    /// <summary>
    /// Fallback for the Android back key. BackWithAndroidBackKey calls it when no earlier check
    /// consumes the press, and in Done mode even before the grand menu gets its turn; each call is
    /// followed by a grand menu refresh.
    /// </summary>
    public System.Action CallBackAndroidKey { get; set; }

    // 内部で使われるコールバック
    private System.Action callbackStartGameFinish;

    /// <summary>
    /// Current scene. GotoScene and GotoSceneFromMenu change it, GotoTitle and GotoLogin set it
    /// directly, and LoadLevelAndEffect forces it to Top whenever the Top label is loaded,
    /// whichever method asked for the load.
    /// </summary>
    private GameScene scene = GameScene.Top;
    /// <summary>
    /// Scene before the last change. GotoScene stores the outgoing scene here, GotoSceneFromMenu
    /// stores Top instead, and GotoPrevScene navigates back to it.
    /// </summary>
    private GameScene prevScene = GameScene.Top;
    /// <summary>
    /// Target scene used by GotoNextScene.
    /// </summary>
    private GameScene nextScene = GameScene.Top;
    #endregion


    #region セレクト情報
    // ***************************************************
    //  セレクト情報
    // ***************************************************
    public int SelectedControllCutSceneTypeId = -1; // プレイバイプレイの操作演出情報
    public int SelectedCutSceneTypeId = 1;          // プレイバイプレイの攻防演出情報
    public int SelectedCutSceneTypeIdForOT = 1;     // プレイバイプレイの延長演出情報
    #endregion
    
    #region マスタ・オペレーション情報
    // ***************************************************
    //  マスタ・オペレーション情報
    // ***************************************************
    // マスター系データ
    public string MasterDataHash { get; private set; }
    /// <summary>
    /// Set when the local master archive is missing or when its hash differs from the one returned
    /// at login. StartMasterData downloads fresh data while it is true and clears it in the
    /// download callback. If the game is already running, StartGame restarts the full startup when
    /// this flag or NeedOperationDataUpdate is true.
    /// </summary>
    public bool NeedMasterDataUpdate { get; set; }
    
    // オペレーション系データ
    public string OperationDataHash { get; private set; }
    /// <summary>
    /// Same rule as NeedMasterDataUpdate, applied to the operation data archive.
    /// </summary>
    public bool NeedOperationDataUpdate { get; set; }
    #endregion

    #region ロード情報
    // ***************************************************
    //  ロード情報
    // ***************************************************
    private bool mIsFinishSceneLoad = true;
    #endregion



    // ********************************
    //  チャンピオンシップ情報
    // ********************************
    #region Championship
    [HeaderAttribute("--- Championship ---")]
    // 大会情報
    private RENLEZA.Championship.Competitions.CompetitionInfo[] m_competitions = null;
    private RENLEZA.Championship.Competitions.CompetitionInfo m_currentCompetition = null;
    public RENLEZA.Championship.Competitions.CompetitionInfo[] ChampionshipCompetitions
    {
        get
        {
            return m_competitions;
        }
        set
        {
            m_competitions = value;
        }
    }
    public RENLEZA.Championship.Competitions.CompetitionInfo CurrentCompetition
    {
        get
        {
            return m_currentCompetition;
        }
        set
        {
            m_currentCompetition = value;
        }
    }
    public ChampionshipCurrentScheduleData CurrentChampionship { get; set; }
    public ChampionshipPreviousResultData ChampionshipPreviousResult { get; set; }
    /// <summary>
    /// Recomputed on every read from CurrentChampionship. It is null whenever no championship
    /// schedule is set and otherwise returns whatever GetNowPhaseData gives at that moment.
    /// </summary>
    public ChampionshipPhaseScheduleData CurrentPhase { get { return (CurrentChampionship == null) ? null : CurrentChampionship.GetNowPhaseData(); } }
    public UserData EntryUser { get; set; }
    public OpponentUserData OpponentUser { get; set; }
    public OpponentTeamData OpponentTeam { get; set; }
    public List<UserPlayerData> OpponentPlayers { get; set; }

    // 結果データ
    public string TransactionId { get; set; }
    public int UserScore { get; set; } // ユーザーのスコア
    public int OpponentScore { get; set; } // 対戦相手のスコア
    public ChampionshipUserResultData UserResult { get; set; } // 大会の結果（シーズン初参加のみ使用）

    /// <summary>
    /// Both times start as DateTime's default, the earliest representable date. Until real times
    /// are assigned, isOpen reads false: now minus the start is positive, but the end minus now is
    /// negative.
    /// </summary>
    public DateTime ChampionshipStartTime = new DateTime();
    public DateTime ChampionshipEndTime = new DateTime();

    public UserCheat UserCheat { get; set; }

    /// <summary>
    /// Open means the local clock has reached the start and not yet reached the end, so the start
    /// is inclusive and the end exclusive. Example: with start 10:00 and end 12:00, at 11:00 time1
    /// and time2 are both one hour, so the result is true; at exactly 12:00 time2 is zero and the
    /// check fails. Each read also logs both times.
    /// </summary>
    public bool isOpen
    {
        get
        {
            TimeSpan time1;
            TimeSpan time2;

            Debug.Log(ChampionshipStartTime);
            Debug.Log(ChampionshipEndTime);

            time1 = DateTime.Now - ChampionshipStartTime;
            time2 = ChampionshipEndTime - DateTime.Now;

            if ((time1.TotalSeconds >= 0 && time2.TotalSeconds > 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    #endregion



    #region Arena
    // アリーナBgm関連
    public bool isClutchTime = false;

    // オート進行シーン
    public ArenaScene.AutoProcess ArenaAutoProcess;

    // アリーナデータ
    public ArenaMatchOpponentData[] ArenaMatchOpponents;
    public ArenaCurrentEventData ArenaStatusCatch = null;
    #endregion

    // ********************************
    //  試合情報
    // ********************************
    #region 試合情報
    // ***************************************************
    //  試合情報
    // ***************************************************

    // 情報
    private bool timeError; // 時間が過去にもどった
    /// <summary>
    /// Update raises this for the single frame in which the seconds component of nowTime changes,
    /// and UserDataSetup raises it around its own CalcPoint calls. Update clears it right after
    /// UpdateHealCost, and StartGameLoginAfter raises it so that the first running frame counts as
    /// a new second.
    /// </summary>
    private bool secUpdateFlag;
    /// <summary>
    /// Recovery intervals read from game constants in UserDataSetup and passed to CalcPoint on
    /// every frame. They stay zero until the first UserDataSetup call.
    /// </summary>
    private int recoveryTimeTraiingPoint; // チームポイント回復時間
    private int recoveryTimeMatchPoint; // スタミナポイント回復時間
    public int CurrentQuaterNumber; // クォーター数

    // ユーザー情報
    public GameStateParam<UserData> User = new GameStateParam<UserData>(typeof(MessageUserGet), "User");
    public GameStateParam<UserStatsData> UserStats = new GameStateParam<UserStatsData>(typeof(MessageUserGet), "UserStats");
    public GameStateParam<List<UserTeamData>> UserTeams = new GameStateParam<List<UserTeamData>>(typeof(MessageTeamGetUserTeams), "UserTeams");
    public GameStateParam<List<UserPlayerData>> UserPlayers = new GameStateParam<List<UserPlayerData>>(typeof(MessageTeamGetUserTeams), "UserPlayers");
    public GameStateParam<List<Network.ItemData>> UserItemStacks = new GameStateParam<List<Network.ItemData>>(typeof(MessageUserItemStackGetList), "UserItemStacks");

    public List<StatsData> Stats { get; set; }
    public List<StatsData> OpponentStats { get; set; }
    public List<SceneIdData> SceneIds { get; set; }
    public List<MatchData> SceneMatchData { get; set; }
    public List<List<MatchData>> MatchDatas { get; set; }
    public int GroupId { get; set; }
    
    // ***************************************************
    // ドラフトで使うステータス
    public int initDraftId = 0;
    #endregion

    // 各スコア
    #region スコア情報
    public int[] UserQuarterPoint = new int[5];
    /// <summary>
    /// Per-quarter points for each side, five slots apiece.
    /// </summary>
    public int[] OpponentQuarterPoint = new int[5];
    #endregion

    // チュートリアルの情報
    #region チュートリアルの情報
    private bool mIsFinishTutorial = true;
    /// <summary>
    /// While the tutorial is unfinished, this makes StartGameGetCallbackNextFinish run the caller's
    /// callback instead of sending the player into TutorialManager.JumpScene.
    /// </summary>
    public bool IsClickTutorialSkip = false;
    #endregion

    #region ログイン中
    /// <summary>
    /// Outcome of the login request as seen by StartMasterData, which polls while the value is
    /// Sending. The login callbacks move it to one of the other four states.
    /// </summary>
    private enum LoginStatus
    {
        Sending = 0,
        Success = 1,
        Failed = 2,
        Maintainance = 3,
        DeviceChanged = 4,
    }
    /// <summary>
    /// StartGame resets this to Sending right before starting StartMasterData, so the poll there
    /// waits for the new login.
    /// </summary>
    private LoginStatus loginStatus = LoginStatus.Sending;
    /// <summary>
    /// Copy of the force argument of StartGameSendReceipt. The purchase error callback reads it to
    /// choose between a retry-only dialog and one that also lets the player put the purchase off.
    /// </summary>
    private bool receiptForceRetry;
    #endregion

    #region 端末変更
    /// <summary>
    /// Snapshot of the first user team, taken at login by BackupNewestTeamData.
    /// ResetCurrentTeamData copies it back over UserTeams.Value[0].
    /// </summary>
    public UserTeamData NewestUserTeam = null;
    #endregion

    // 時間計測用（任意の区間ごとに調査したいので設計変更）
    private DateTime lastTime = new DateTime();

    /// <summary>
    /// Looks the grade up in the cache of the singleton instance rather than in this object, and
    /// returns null for any id that is not cached.
    /// </summary>
    public ArenaScene.GradeImage GetArenaGradeImage(int gradeID)
    {
        ArenaScene.GradeImage gradeImage = null;        
        if (!Singleton<GameStateManager>.Instance.ArenaGradeImageCache.TryGetValue(gradeID, out gradeImage))
        {
            return null;
        }

        return gradeImage;
    }

    /// <summary>
    /// Grade images keyed by grade id, read by GetArenaGradeImage.
    /// </summary>
    public Dictionary<int, ArenaScene.GradeImage> ArenaGradeImageCache = new Dictionary<int, ArenaScene.GradeImage>();

    #region Quest情報
    public int QuestId { get; set; }
    public int SpecialQuestId { get; set; }
    public int NormalMatchId { get; set; }
    public List<AwardData> QuestGroupAwards { get; set; }
    public List<AwardData> QuestAwards { get; set; }
    #endregion

    #region 部屋入室中
    /// <summary>
    /// False from the moment LoadLevelAndEffect starts until its coroutine has loaded the scene,
    /// refreshed the grand menu and waited one more frame. The back-key handler ignores presses
    /// while it is false.
    /// </summary>
    public bool IsFinishSceneLoad
    {
        get { return mIsFinishSceneLoad; }
        private set
        {
            mIsFinishSceneLoad = value;
        }
    }
    #endregion

    #region レイド協力バトル
    public int RaidBaseTotalPower { get; set; }
    #endregion

    #region スペシャル
    /// <summary>
    /// スペシャルマッチID
    /// </summary>
    public int SpecialMatchId { get; set; }
    #endregion

    #region 保存情報
    /// <summary>
    /// 保存情報（レイド協力バトルのみ）
    /// </summary>
    public Network.Message SaveMatchResponse { get; set; }
    #endregion
    public int RaidGroupId { get; set; }
    public int RaidCost { get; set; }
    public int RaidUseItem { get; set; }

    public List<AwardData> SpecialMatchAwards { get; set; }
    public int ArenaGroupId { get; set; }

    public CallbackChangeScene OnChangeScene { get; set; }

    public int DailyLoginBonusId { get; set; }
    public int SpecialLoginBonusId { get; set; }
    public int BeginnerLoginBonusId { get; set; }
    public int IapPoint { get; set; }
    public int FriendCnt { get; set; }

    public bool IsInMatch { get; set; }
    /// <summary>
    /// Set at the start of StartGame. StartGameGetCallbackNextFinish clears it, and so does
    /// StartGame's own nothing-to-do return.
    /// </summary>
    public bool IsStartGaming { get; private set; }

    /// <summary>
    /// Finished means User.Value.tutorial_state equals 6, so reading this property needs user data
    /// to be loaded.
    /// </summary>
    public bool IsFinishTutorial
    {
        get { return (User.Value.tutorial_state == 6); }
        set { mIsFinishTutorial = value; }
    }

    public bool IsStartUpdateOrganization { get; set; }

    public List<int> CompleteMissionIds { get; set; }

    public bool ValidNickname { get; set; }
    public bool RegisteredAccountTransfer { get; set; }
    public bool AskedForRating { get; set; }

    public bool QueryInventryAfter { get; set; }

    public HK_BackKeyStatus isHK_BackKeyStatus { get; set; }

    /// <summary>
    /// Two-step back-key mode used by BackWithAndroidBackKey. With Be, the next accepted press only
    /// moves the state to Done. With Done, presses call CallBackAndroidKey, and while a simple
    /// dialog is open they are swallowed with a true result.
    /// </summary>
    public enum HK_BackKeyStatus
    {
        None,
        Be,
        Done
    }

    public void OnLevelWasLoaded(int level)
    {
    }

    /// <summary>
    /// ExitGame is forced here because execute starts false, and a normal call would return at
    /// once. Forcing it stops both timers and clears the user data holders before anything else
    /// runs.
    /// </summary>
    public void Awake()
    {
        ExitGame(true);
        UserCheat = new UserCheat();
        UserCheat.Init();
    }

    /// <summary>
    /// Mirrors the recovery timers into OS local notifications. On pause it schedules one notice
    /// for match points, one for training points and a comeback reminder; on resume it cancels the
    /// same ids. Nothing happens unless the game is executing and notifications are enabled in save
    /// data, and each recovery notice is skipped when its recovers_at value is zero.
    /// </summary>
    public void OnApplicationPause(bool bPause)
    {
        if (!execute) { return; }

        if (SaveDataManager.Data.notificationEnable)
        {
            bool sound = SaveDataManager.Data.notificationSoundEnable;

            string text;

            // マッチ回復
            if (User.Value.match_point_recovers_at != 0)
            {
                text = TextDataManagerBase<TextResources>.Change("LOCAL_PUSH_MATCHCOST");
                if (bPause)
                {
                    // The server timestamp is turned into a UTC DateTime, so the notification
                    // fires at the recorded recovery moment.
                    NotificationPlugin.PushLocalNotification(sound, (int)PUSH_ID.MATCH_MATCHCOST, text, text,
                        Utility.ToUtcDateTime(User.Value.match_point_recovers_at));
                }
                else
                {
                    NotificationPlugin.CancelLocalNotification(sound, (int)PUSH_ID.MATCH_MATCHCOST, text, text);
                }
            }

            // トレーニング回復
            if (User.Value.training_point_recovers_at != 0)
            {
                text = TextDataManagerBase<TextResources>.Change("LOCAL_PUSH_PRACTICECOST");
                if (bPause)
                {
                    NotificationPlugin.PushLocalNotification(sound, (int)PUSH_ID.TRAINING_PRACTICECOST, text, text,
                        Utility.ToUtcDateTime(User.Value.training_point_recovers_at));
                }
                else
                {
                    NotificationPlugin.CancelLocalNotification(sound, (int)PUSH_ID.TRAINING_PRACTICECOST, text, text);
                }
            }

            // ログイン
            {
                // Hours until the comeback reminder: 72, unless the LOCAL_PUSH_PLSCOMEBACK_TIME
                // constant exists. With a constant of 48, pausing at 09:00 UTC schedules the
                // reminder for 09:00 UTC two days later.
                int wait = 72;
                if (ManagerBase<GameConstants, GameConstantData>.ContainsId("LOCAL_PUSH_PLSCOMEBACK_TIME"))
                {
                    wait = ManagerBase<GameConstants, GameConstantData>.Get("LOCAL_PUSH_PLSCOMEBACK_TIME").intValue;
                }
                text = TextDataManagerBase<TextResources>.Change("LOCAL_PUSH_PLSCOMEBACK");
                if (bPause)
                {
                    NotificationPlugin.PushLocalNotification(sound, (int)PUSH_ID.COMMON_PLSCOMEBACK, text, text,
                        System.DateTime.UtcNow.AddHours(wait));
                }
                else
                {
                    NotificationPlugin.CancelLocalNotification(sound, (int)PUSH_ID.COMMON_PLSCOMEBACK, text, text);
                }
            }
        }
    }
    
    /// <summary>
    /// 端末変更後の処理
    /// </summary>
    /// <param name="access_token">Access_token</param>
    /// <param name="id_token">Id_token</param>
    /// <param name="nonce">Nonce</param>
    private void ChangeDevice(string access_token, string id_token, string nonce)
    {
        // Sends the identity tokens so the server can move the account to this device. If the
        // returned user id is saved locally, the game goes to the title; if saving fails, a
        // fatal-error dialog leads there too. A request error shows a not-found dialog and leaves
        // the player where they are. Every branch first clears mIgnoreDestroy and destroys the
        // loading overlay, and both handlers return true.
        new MessageUserChangeDevice(
            (Message result) =>
            {
                MessageUserChangeDevice response = result as MessageUserChangeDevice;
                if (NetworkManager.Instance.SaveUserId(response.UserId))
                {
                    LoadingManager.mIgnoreDestroy = false;
                    LoadingManager.Instance.DestroyObj();
                    GotoTitle();
                }
                else
                {
                    LoadingManager.mIgnoreDestroy = false;
                    LoadingManager.Instance.DestroyObj();
                    SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("COMMON_FATAL_ERROR"),
                        () => {
                            SimpleDialogManager.Instance.Exit();
                            GotoTitle();
                        },
                        null
                    );
                }
                return true;
            },
            (Message message, ErrorType error, StatusCode status) =>
            {
                LoadingManager.mIgnoreDestroy = false;
                LoadingManager.Instance.DestroyObj();
                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("DTTRANSFER_TRANSFER_NOTFIND"),
                    () => SimpleDialogManager.Instance.Exit(),
                    null
                );
                return true;
            }
        ){
            AccessToken = access_token,
            IdToken = id_token,
            Nonce = nonce
        }.Send();
    }

    /// <summary>
    /// 端末変更後の遷移元 (URLスキームをアプリ側で受け付けるための処理)
    /// </summary>
    /// <param name="scheme">遷移元から渡されたアプリ側へのURLスキーム(Access_token / Id_token / State が記載されている)</param>
    public void OnLaunchURL(string scheme)
    {
        // Entry point for a launch URL that carries identity tokens. The host must be misp and the
        // query must hold access_token, id_token and state, or the URL is ignored. The tokens are
        // saved first, and the state then picks one of three requests: campaign receive, account
        // save or account load.
        Debug.Log(scheme);

        // With UriKind.Absolute the constructor throws on a relative or malformed string, and
        // nothing in this method catches it.
        Uri uri = new Uri(scheme, System.UriKind.Absolute);
        if (uri.Host == "misp")
        {
            // The query is unescaped before splitting, so an escaped & or = inside a value acts as
            // a separator. Example: a=1&b=2 gives a mapped to 1 and b mapped to 2. A repeated key
            // keeps its last value, a pair without = makes e[1] throw, and a value holding a
            // second = keeps only the text before it.
            string[] query = uri.GetComponents(System.UriComponents.Query, System.UriFormat.Unescaped).Split('&');
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string q in query)
            {
                string[] e = q.Split('=');
                dic[e[0]] = e[1];
            }

            if (dic.ContainsKey("access_token") && dic.ContainsKey("id_token") && dic.ContainsKey("state"))
            {
                string access_token = dic[ "access_token"];
                string id_token = dic["id_token"];
                string state = dic["state"];

                // Both tokens are stored in save data and written out before any request is sent,
                // whatever the state value is.
                SaveDataManager.Data.mispAccessToken = access_token;
                SaveDataManager.Data.mispIdToken = id_token;
                SaveDataManager.Instance.Save();

                // access_token と id_token を送る
                if (state == MISP.StateGacha)
                {
                    // Campaign state: the dialog text follows the returned status. REFUSAL shows
                    // the campaign as closed, OK shows a thank-you, and any other status shows not
                    // found; the initial message text is replaced in all three branches.
                    new MessagePreOpenCampaignReceiveByMispConnect(
                        (Message result) =>
                        {
                            LoadingManager.mIgnoreDestroy = false;
                            LoadingManager.Instance.DestroyObj();
                            MessagePreOpenCampaignReceiveByMispConnect response = result as MessagePreOpenCampaignReceiveByMispConnect;

                            var message = "dummy";
                            //キャンペーン期間外
                            if (response.PreOpenCampaignStatus == NetworkDefine.PreOpenCampaignStatus.REFUSAL)
                            {
                                message = TextDataManagerBase<TextResources>.Change("DTTRANSFER_PRE_OPEN_CAMPAIGN_CLOSED");
                            }
                            //正常終了
                            else if (response.PreOpenCampaignStatus == NetworkDefine.PreOpenCampaignStatus.OK)
                            {
                                message = TextDataManagerBase<TextResources>.Change("DTTRANSFER_THANKS");
                            }
                            //対象データが見つからない
                            else
                            {
                                message = TextDataManagerBase<TextResources>.Change("DTTRANSFER_PRE_OPEN_CAMPAIGN_NOTFIND");
                            }

                            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, message, () => SimpleDialogManager.Instance.Exit(), null);

                            return true;
                        },
                        (Message message, ErrorType error, StatusCode status) =>
                        {
                            LoadingManager.mIgnoreDestroy = false;
                            LoadingManager.Instance.DestroyObj();
                 
                            // 端末変更済み
                            if (status == StatusCode.WRONG_UUID)
                            {
                                ShowDialongFinishMISP();
                            }
                            // IDが見つからない
                            else
                            {
                                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("DTTRANSFER_TRANSFER_NOTFIND"),
                                    () => SimpleDialogManager.Instance.Exit(),
                                    null
                                );
                            }

                            return true;
                        }
                    )
                    {
                        AccessToken = access_token,
                        IdToken = id_token,
                        Nonce = MISP.Nonce
                    }.Send();
                }
                else if (state == MISP.StateSave)
                {
                    // Save state: on success mispSaved is set and saved. That flag later makes
                    // CallbackErrorMessageLogin treat a WRONG_UUID login error as DeviceChanged.
                    new MessageUserSaveMispConnection(
                        (Message result) =>
                        {
                            LoadingManager.mIgnoreDestroy = false;
                            LoadingManager.Instance.DestroyObj();
                            SaveDataManager.Data.mispSaved = true;
                            SaveDataManager.Instance.Save();
                            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("DTRANSFER_USERSAVE_DONE"),
                                () => SimpleDialogManager.Instance.Exit(), null);
                            return true;
                        },
                        (Message message, ErrorType error, StatusCode status) =>
                        {
                            LoadingManager.mIgnoreDestroy = false;
                            LoadingManager.Instance.DestroyObj();

                            // 端末変更済み
                            if (status == StatusCode.WRONG_UUID)
                            {
                                ShowDialongFinishMISP();
                            }
                            // IDが見つからない
                            else
                            {
                                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("DTRANSFER_USERSAVE_FAILED"),
                                    () => SimpleDialogManager.Instance.Exit(), null);
                            }

                            return true;
                        }
                    )
                    {
                        AccessToken = access_token,
                        IdToken = id_token,
                        Nonce = MISP.Nonce
                    }.Send();
                }
                else if (state == MISP.StateLoad)
                {
                    // Load state: the found account's id and nickname are shown in a two-button
                    // dialog, and only confirming runs ChangeDevice with the same tokens and
                    // nonce.
                    new MessageUserGetMispUser(
                        (Message result) =>
                        {
                            MessageUserGetMispUser response = result as MessageUserGetMispUser;
                            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO,
                                 TextDataManagerBase<TextResources>.Change("DTTRANSFER_TRANSFER_IDCONFIRM") + "\n\nID:" + response.UserId + "\n" + response.Nickname,
                                () =>
                                {
                                    SimpleDialogManager.Instance.Exit();
                                    ChangeDevice(access_token, id_token, MISP.Nonce);
                                },
                                () => SimpleDialogManager.Instance.Exit()
                            );

                            return true;
                        },
                        (Message message, ErrorType error, StatusCode status) =>
                        {
                            // 端末変更済み
                            if (status == StatusCode.WRONG_UUID)
                            {
                                ShowDialongFinishMISP();
                            }
                            // IDが見つからない
                            else
                            {
                                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("DTTRANSFER_TRANSFER_NOTFIND"),
                                    () => SimpleDialogManager.Instance.Exit(),
                                    null
                                );
                            }

                            return true;
                        }

                    )
                    {
                        AccessToken = access_token,
                        IdToken = id_token,
                        Nonce = MISP.Nonce
                    }.Send();
                }
            }
        }
    }

    /// <summary>
    /// Closing this dialog hides the grand menu and goes to the title, which ends the running game
    /// through ExitGame.
    /// </summary>
    private void ShowDialongFinishMISP()
    {
        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("CHANGE_DEVICE_HK_ALREADY_DONE"),
            () => SimpleDialogManager.Instance.Exit(() => {
                Singleton<GrandMenuManager>.Instance.gameObject.SetActive(false);
                GotoTitle();
            }),
            null
        );
    }

    /// <summary>
    /// PUSH通知用データのデバイスとの紐付け
    /// </summary>
    /// <param name="regid">GCM登録ID</param>
    public void ReceiveRegisterId(string regid)
    {
        // Passes the push registration id to NotificationPlugin after logging it.
        Debug.Log(regid);
        NotificationPlugin.Instance.ReceiveRegisterId(regid);
    }

    /// <summary>
    /// Per-frame driver. The Y-key jump to the tutorial is checked before the execute guard, so it
    /// works in any state outside the Team scene. The clock, point recovery and back-key handling
    /// run only while the game is executing.
    /// </summary>
    public void Update()
    {

        if (UnityEngine.Input.GetKeyUp(KeyCode.Y))
        {
            if (Singleton<GameStateManager>.Instance.Scene != GameScene.Team)
            {
                Singleton<GameStateManager>.Instance.IsFinishTutorial = false;
                Singleton<GameStateManager>.Instance.GotoScene(GameScene.Tutorial);
                return;
            }
        }

        if (!execute) return;

        UpdateFrameTime();

        if (!secUpdateFlag)
        {
            // Only the seconds component is compared, so two readings exactly a whole minute apart
            // look alike. Example: a last reading of 00:00:03.9 and a current one of 00:00:04.1
            // give 3 and 4, which raises the flag for this frame.
            secUpdateFlag = (lastSecCheckTime.Seconds != nowTime.Seconds);
            if (secUpdateFlag)
            {
                lastSecCheckTime = this.nowTime;    //	最後にチェックした時間
            }
        }

        // Points are recalculated on every frame, not just when a second ticks over. secUpdateFlag
        // is cleared afterwards, so it stays raised for one frame per change of seconds.
        UpdateHealCost();
        secUpdateFlag = false;

        // Unity reports the Android back key as Escape. A false result only logs that the press
        // did nothing.
        if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
        {
            if (!BackWithAndroidBackKey()) {
                Debug.Log("<color=red>バックキーで何もしなかった。</color>");
            }
        }
    }

    /// <summary>
    /// Decides what the back key does and returns true when the press was used. Presses are ignored
    /// while a scene loads, a fade runs, the tutorial is unfinished, the loading overlay is drawn,
    /// the web view is visible or the SNS link manager exists. After those checks, the
    /// HK_BackKeyStatus mode comes first, then GrandMenuManager.BackOneStep, and CallBackAndroidKey
    /// last.
    /// </summary>
    private bool BackWithAndroidBackKey()
    {
        Debug.Log("<color=gray>Android Back Key</color>");

        if (!IsFinishSceneLoad) { return false; }

        if (Singleton<FadeManager>.IsExists && Singleton<FadeManager>.Instance.IsRunning)
        {
            Debug.LogWarning("FadeManager.IsRunning");
            return false;
        }
        else if (!Singleton<GameStateManager>.Instance.IsFinishTutorial)
        {
            Debug.LogWarning("GameStateManager.IsFinishTutorial");
            return false;
        }
        else if (LoadingManager.IsDrawing)
        {
            Debug.LogWarning("LoadingManager.IsDrawing");
            return false;
        }
        else if (CTWebView.Instance.Visible)
        {
            Debug.LogWarning("CTWebView.Visible");
            return false;
        }
        else if (SNSLinkManager.IsExists)
        {
            Debug.LogWarning("SNSLinkManager.IsExists");
            return false;
        }
        else if (CTWebView.Instance.Visible)
        {
            CTWebView.Instance.Close();
            Debug.LogWarning("CTWebView.Visible");
            return false;
        }
        else if (SimpleDialogManager.Active)
        {
            Debug.LogWarning("SimpleDialogManager.Active");
            if (isHK_BackKeyStatus == HK_BackKeyStatus.Be)
            {
            }
            else if (isHK_BackKeyStatus == HK_BackKeyStatus.Done)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        Debug.Log("<color=magenta>GameStateManager.Instance.isBackButtonDoNotDo   isHK_BackKeyStatus" + isHK_BackKeyStatus + "</color>");
        // The first press in Be mode only arms the next one: the state moves to Done and the press
        // reports false.
        if (isHK_BackKeyStatus == HK_BackKeyStatus.Be)
        {
            isHK_BackKeyStatus = HK_BackKeyStatus.Done;
            return false;
        }
        else if (isHK_BackKeyStatus == HK_BackKeyStatus.Done && CallBackAndroidKey != null)
        {
            Debug.Log("<color=magenta>CallBackAndroidKey()</color>");
            CallBackAndroidKey();
            Singleton<GrandMenuManager>.Instance.Refresh();//ユーザー情報を更新
            return true;
        }
        else if (Singleton<GrandMenuManager>.IsExists && Singleton<GrandMenuManager>.Instance.BackOneStep())
        {
            Debug.LogWarning("GrandMenuManager.BackOneStep");
            return true;
        }
        else if (CallBackAndroidKey != null)
        {
            Debug.Log("<color=magenta>CallBackAndroidKey()</color>");
            CallBackAndroidKey();
            Singleton<GrandMenuManager>.Instance.Refresh();//ユーザー情報を更新
            return true;
        }
        else
        {
            return false;
        }
    }

    #region 時間調査
    /// <summary>
    /// Elapsed time from updateDataTimer, which StartGameLoginAfter restarts. UpdateFrameTime
    /// refreshes it once per executing frame.
    /// </summary>
    private TimeSpan nowTime = new TimeSpan(0);
    private TimeSpan prevTime = new TimeSpan(0);
    /// <summary>
    /// Reset and started in StartGameLoginAfter and stopped in ExitGame, together with
    /// updateDataTimer.
    /// </summary>
    private System.Diagnostics.Stopwatch updateTimer = new System.Diagnostics.Stopwatch();	// UnityEngineのTimeだと上手く動かないので変更(タイムアップ対策)
    private StopWatchTimer updateDataTimer = new StopWatchTimer();
    // 残り時間
    public TimeSpan remainingTimeTrainingPoint = new TimeSpan(0);
    /// <summary>
    /// Remaining time until the next match point. It is passed by ref to CalcPoint, which can write
    /// it.
    /// </summary>
    public TimeSpan remainingTimeMatchPoint = new TimeSpan(0);
    /// <summary>
    /// nowTime at the last detected change of seconds, which Update uses to spot the next change.
    /// </summary>
    private TimeSpan lastSecCheckTime = new TimeSpan(0);

    /// <summary>
    /// Reads the stopwatch and watches for time running backwards. The gap is the previous reading
    /// minus the current one, so a normal frame gives a negative gap. Example: a previous 10 s and
    /// a current 4 s give a 6 s gap, which sets timeError if it exceeds LIMIT_PREV_FRAME_TIME_GAP.
    /// Once set, timeError stays set and the check is skipped until StartGameLoginAfter clears it.
    /// </summary>
    private void UpdateFrameTime()
    {
        nowTime = updateDataTimer.GetElapsed();
        if (!timeError)
        {
            TimeSpan gap = prevTime - nowTime;
            if (gap > NetworkDefine.LIMIT_PREV_FRAME_TIME_GAP)
            {
                Debug.LogWarning("fatal error FrameTime back now=" + nowTime + " prev=" + prevTime + " gap=" + gap);
                timeError = true;
            }
        }
        prevTime = nowTime;
    }

    /// <summary>
    /// Runs CalcPoint for training and match points with the user's recovery timestamp and maximum.
    /// The current point and the remaining time go by ref, so anything CalcPoint writes lands
    /// directly in the shared UserData object and in the public remaining-time fields.
    /// </summary>
    private void UpdateHealCost()
    {
        UserData userData = User.Value;
        CalcPoint(recoveryTimeTraiingPoint, userData.training_point_recovers_at, userData.max_training_point, ref userData.training_point, ref remainingTimeTrainingPoint);
        CalcPoint(recoveryTimeMatchPoint, userData.match_point_recovers_at, userData.max_match_point, ref userData.match_point, ref remainingTimeMatchPoint);
    }
    #endregion

    #region Game情報
    // ********************************
    //  Game情報
    // ********************************
    public bool IsInGame { get { return execute; } }
    /// <summary>
    /// Starts or refreshes the session and calls finishCallback once it is ready. If the game is
    /// already running, it can return at once, refetch teams and players when update is set, or
    /// resend a stored purchase when receipt is set. If data needs updating, or the game is not
    /// running, it goes through the full login path in StartMasterData. A negative stored user id
    /// sends the player to sign-up instead.
    /// </summary>
    public void StartGame(System.Action finishCallback = null, bool update = false, bool receipt = false)
    {
        IsStartGaming = true;

        // QueryInventryAfter survives only a receipt start. Any other start clears it, so
        // StartGameSendReceipt skips the purchase resend.
        if (!receipt) {
            QueryInventryAfter = false;
        }

        if (execute)
        {
            // チュートリアル最中はそのまま次ぎの工程へ
            if (!IsFinishTutorial)
            {
                switch (Scene)
                {
                case GameScene.Team:
                case GameScene.Draft:
                case GameScene.Training:
                case GameScene.Tutorial:
                case GameScene.TutorialMatch:
                    if (finishCallback != null)
                    {
                        finishCallback();
                    }
                    break;
                }

                if (Scene != GameScene.Top)
                {
                    return;
                }
            }
            // update refetches teams and players with the full-screen loading shown. execute stays
            // cleared until StartGameGetCallbackNextFinish sets it again.
            if (update)
            {
                execute = false;
                callbackStartGameFinish = finishCallback;

                // F2: memo:フルスクリーンローディングを回す
                LoadingManager.Instance.SceneChangeLoadingDraw(true);
                
                StartGameGetCallbackNextTeam(true);
                return;
            }
            else if (receipt)
            {
                execute = false;
                callbackStartGameFinish = finishCallback;
                LoadingManager.Instance.SceneChangeLoadingDraw(true);
                StartGameSendReceipt(true);
                return;
            }
            else if (NeedMasterDataUpdate || NeedOperationDataUpdate)
            {
                // データ更新など、再度開始
                execute = false;
            }
            else
            {
                // Nothing to do: the game is already running with current data, so the callback
                // runs synchronously.
                IsStartGaming = false;
                if (finishCallback != null)
                {
                    finishCallback();
                }
                return;
            }
        }
        callbackStartGameFinish = finishCallback;

        // F2: memo:フルスクリーンローディングを回す
        LoadingManager.Instance.TitleDataLoadDraw(true);

        // Creates the network manager when the API server address is not known yet.
        // StartMasterData still waits until the address is set.
        if (NetworkDefine.UrlApiServer == null) {
            NetworkManager.GetInstance();
        }

        // A negative id stops the startup: the session is cleared, the overlay removed and the
        // sign-up scene loaded.
        int userId = NetworkManager.Instance.UserId;
        if (userId >= 0)
        {
            loginStatus = LoginStatus.Sending;

            StartCoroutine(StartMasterData());
        }
        else
        {
            // F2: memo:UserIdがマイナスはありえないので、始まりに戻る（通信エラーや不正な取得を回避する)
            ExitGame();
            LoadingManager.mIgnoreDestroy = false;
            LoadingManager.Instance.DestroyObj();
            LoadLevelAndEffect(GameScene.SignUp.GetLabel());
        }
        Debug.Log("************************ StartGame ******************************");
    }

    /// <summary>
    /// Login and data preparation coroutine. It waits for the server address and network key,
    /// checks the local master and operation archives, logs in and waits for the result. For each
    /// data set it then either downloads the data or unzips the local archive, and waits for that
    /// data's manager to finish setting up. Only after both sets are ready does it set up asset
    /// bundle downloads, save, finish startup through StartGameLoginAfter and start the Swrve
    /// attribute update.
    /// </summary>
    public IEnumerator StartMasterData()
    {
        Debug.Log("StartMasterData");
        NeedMasterDataUpdate = false;
        LoadingManager.Instance.TitleDataLoadDraw(true);

        // マスターデータを読み込む
        while (Network.NetworkDefine.UrlApiServer == null || string.IsNullOrEmpty(NetworkManager.Instance.getKeyNetwork()))
               {
                yield return null;
               }

        // A missing archive forces a download; otherwise the local hash is recorded.
        // CallbackMessageLogin later replaces that hash with the server's value and compares the
        // two.
        if (!System.IO.File.Exists(NetworkManager.Instance.MasterDataPath))
        {
            NeedMasterDataUpdate = true;
        }
        else
        {
            MasterDataHash = Utility.GetFileHash(NetworkManager.Instance.MasterDataPath);
        }

        if (!System.IO.File.Exists(NetworkManager.Instance.OperationDataPath))
        {
            NeedOperationDataUpdate = true;
        }
        else
        {
            OperationDataHash = Utility.GetFileHash(NetworkManager.Instance.OperationDataPath);
        }

        MessageUserLogin message = new MessageUserLogin(CallbackMessageLogin, CallbackErrorMessageLogin);
        message.Send();

        // Polls each frame until one of the login callbacks sets a final status.
        while (this.loginStatus == LoginStatus.Sending)
        {
            yield return null;
        }

        // Maintenance ends the coroutine with no further steps here.
        if (this.loginStatus == LoginStatus.Maintainance)
        {
            yield break;
        }

        // Any other failure removes the overlay and stops every coroutine on this component. Only
        // DeviceChanged, which requires mispSaved, shows the already-changed dialog that leads
        // back to the title; a plain failure just stops.
        if (this.loginStatus != LoginStatus.Success)
        {
            if (SaveDataManager.Data.mispSaved == true)
            {
                LoadingManager.mIgnoreDestroy = false;
                LoadingManager.Instance.DestroyObj();
                StopAllCoroutines(); // memo : これを消すと、FatalErrorになるので、絶対に消してはならない

                if (this.loginStatus == LoginStatus.DeviceChanged)
                {
                    SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("CHANGE_DEVICE_HK_ALREADY_DONE"), () => {
                        SimpleDialogManager.Instance.Exit(() => {
                            Singleton<GrandMenuManager>.Instance.gameObject.SetActive(false);
                            GotoTitle();
                        });
                    }, null);
                }
            }
            else
            {
                // F2: memo：ログインに失敗したら、処理を止める
                LoadingManager.mIgnoreDestroy = false;
                LoadingManager.Instance.DestroyObj();

                StopAllCoroutines();
            }
            yield break;
        }

        // F2: memo：フルスクリーンローディングを回す
        LoadingManager.Instance.TitleDataLoadDraw(true);

        // マスターデータ処理
        if (this.NeedMasterDataUpdate)
        {
            bool isLoadingMasterData = true; // F2: memo: マスターデータを読み込んでいる最中であることを伝えるフラグ
            MessageAppGetMasterData req = new MessageAppGetMasterData((Message result) =>
            {
                MessageAppGetMasterData response = (MessageAppGetMasterData)result;
                NetworkManager.Instance.SaveMasterDataPath(response.Path);
                MasterDataManager.Instance.SetupAll(response.Datas);
                NeedMasterDataUpdate = false;
                isLoadingMasterData = false;
                return true;
            }, null);
            req.Send();
            while (isLoadingMasterData == true)
            {
                yield return null;
            }
        }
        else
        {
            // Local path: each zip entry is read fully into memory in 512 KB chunks and stored as
            // UTF-8 text under its file name with .csv removed. Example: an entry named Items.csv
            // becomes the key Items. Replace drops every .csv in the name, and an entry with the
            // same resulting name overwrites the earlier one.
            Dictionary<string, string> dic = new Dictionary<string, string>(); // csv名をキー、csvの中身を値とする辞書型

            // マスターデータを解凍
            using (var fs = File.Open(NetworkManager.Instance.MasterDataPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (Zip.ZipInputStream s = new Zip.ZipInputStream(fs))
            {
                byte[] buffer = new byte[512 * 1024];
                Zip.ZipEntry entry;
                while ((entry = s.GetNextEntry()) != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        int len;
                        while ((len = s.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, len);
                        }

                        var fileName = string.Empty;
                        fileName = entry.FileName.Replace(".csv", string.Empty);
                        dic[fileName] = Encoding.UTF8.GetString(ms.ToArray());
                        Debug.Log("<color=red>" + dic[fileName] + "</color>");
                    }
                }
            }

            MasterDataManager.Instance.SetupAll(dic);
        }

        // F2: memo：フルスクリーンローディングを回す
        LoadingManager.Instance.TitleDataLoadDraw(true);
        // SetupAll may finish later, so the coroutine waits until the manager reports it is no
        // longer setting up before it touches operation data.
        while (MasterDataManager.Instance.IsSetting)
        {
            yield return null;
        }

        // オペレーションデータ処理
        if (this.NeedOperationDataUpdate)
        {
            // Same download-or-unzip choice as for the master data, using the operation archive
            // and OperationDataManager.
            bool isLoadingOperationData = true; // F2: memo: オペレーションデータを読み込んでいる最中であることを伝えるフラグ
            MessageAppGetOperationData req = new MessageAppGetOperationData((Message result) =>
            {
                MessageAppGetOperationData response = (MessageAppGetOperationData)result;
                NetworkManager.Instance.SaveOperationDataPath(response.Path);
                OperationDataManager.Instance.SetupAll(response.Datas);
                NeedOperationDataUpdate = false;
                isLoadingOperationData = false;
                return true;
            }, null);
            req.Send();
            while (isLoadingOperationData == true)
            {
                yield return null;
            }
        }
        else
        {
            Dictionary<string, string> dic = new Dictionary<string, string>(); // csv名をキー、csvの中身を値とする辞書型
            using (var fs = File.Open(NetworkManager.Instance.OperationDataPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (Zip.ZipInputStream s = new Zip.ZipInputStream(fs))
            {
                byte[] buffer = new byte[512 * 1024];
                Zip.ZipEntry entry;
                while ((entry = s.GetNextEntry()) != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        int len;
                        while ((len = s.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, len);
                        }

                        var fileName = string.Empty;
                        fileName = entry.FileName.Replace(".csv", string.Empty);
                        dic[fileName] = Encoding.UTF8.GetString(ms.ToArray());
                        Debug.Log("<color=red>" + dic[fileName] + "</color>");
                    }
                }
            }
            OperationDataManager.Instance.SetupAll(dic);
        }

        // The full-screen title loading is redrawn here only after the tutorial is finished.
        if (GameStateManager.Instance.IsFinishTutorial)
        {
            // F2: memo:フルスクリーンローディングを回す
            LoadingManager.Instance.TitleDataLoadDraw(true);
        }
        while (OperationDataManager.Instance.IsSetting)
        {
            yield return null;
        }

        if (GameStateManager.Instance.IsFinishTutorial)
        {
            // F2: memo：フルスクリーンローディングを回す
            LoadingManager.Instance.TitleDataLoadDraw(true);
        }
        // アセットバンドルの取得を開始する
        AssetBundleDownloader downloader = gameObject.GetComponent<AssetBundleDownloader>();
        // Asset bundle downloads start only after both data sets are set up. The RequireComponent
        // attribute on the class guarantees the downloader component exists.
        downloader.Setup();

        SaveDataManager.Instance.Save();

        // The login follow-up runs before the Swrve coroutine is started, so the user data and
        // CompleteMissionIds are already filled when that coroutine reads them.
        StartGameLoginAfter();

        StartCoroutine(UpdateSwrveUser());
    }

    /// <summary>
    /// Sends user attributes to Swrve one frame later, through the SwrveComponent created in
    /// CallbackMessageLogin. Every key is added once, since Dictionary.Add throws on a duplicate
    /// key.
    /// </summary>
    private IEnumerator UpdateSwrveUser()
    {
        yield return null;
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("user.level", User.Value.level.ToString());
        attributes.Add("monetisation.ct_point_balance", IapPoint.ToString());
        attributes.Add("monetisation.team_point_balance", User.Value.team_point.ToString());
        attributes.Add("user.max_match_point", User.Value.max_match_point.ToString());
        attributes.Add("user.max_training_point", User.Value.max_training_point.ToString());
        attributes.Add("login_days", User.Value.login_days.ToString()); // 追加ユーザーのログイン日数
        attributes.Add("daily_login_bonus_day", User.Value.daily_login_bonus_day.ToString()); // 現在のデイリーログインボーナスの日数
        attributes.Add("tutorial_state", User.Value.tutorial_state.ToString()); // 追加
        attributes.Add("user.player_slots", User.Value.add_player_cnt.ToString()); // 追加
        attributes.Add("user.friend_count", FriendCnt.ToString());
        attributes.Add("user.friendly_match_count", User.Value.max_friendly_match_cnt.ToString());
        attributes.Add("gameplay.championship_win", UserStats.Value.championship_win.ToString());
        attributes.Add("gameplay.championship_lose", UserStats.Value.championship_lose.ToString());
        attributes.Add("gameplay.friendly_match_win", UserStats.Value.friendly_match_win.ToString());
        attributes.Add("gameplay.friendly_match_lose", UserStats.Value.friendly_match_lose.ToString());
        attributes.Add("personal_training_count", UserStats.Value.personal_training_cnt.ToString());
        attributes.Add("auto_training_count", UserStats.Value.auto_training_cnt.ToString());
        attributes.Add("is_account_transfer_registered", RegisteredAccountTransfer.ToString());
        // Mission count and the last id in CompleteMissionIds, or 0 when the list is empty; the
        // last id depends on the order the server sent.
        attributes.Add("gameplay.missions_completed", CompleteMissionIds.Count.ToString());
        if (CompleteMissionIds.Count > 0)
            attributes.Add("gameplay.last_mission_completed", CompleteMissionIds[CompleteMissionIds.Count - 1].ToString());
        else
            attributes.Add("gameplay.last_mission_completed", "0");

        attributes.Add("user.player_count", UserPlayers.Value.Count.ToString());
        Dictionary<int, int> rarityCount = new Dictionary<int, int>();
        foreach (UserPlayerData player in UserPlayers.Value)
        {
            // Players are bucketed by integer division of rarity_id by 10. Example: ids 23 and 29
            // both count under 2 and id 31 under 3, giving user.player_count.2 = 2 and
            // user.player_count.3 = 1.
            int rarity = player.rarity_id / 10;
            if (rarityCount.ContainsKey(rarity)) { rarityCount[rarity]++; }
            else { rarityCount.Add(rarity, 1); }
        }
        foreach (KeyValuePair<int, int> rarity in rarityCount)
        {
            attributes.Add("user.player_count." + rarity.Key, rarity.Value.ToString());
        }
        
        SwrveComponent.Instance.SDK.UserUpdate(attributes);
    }

    /// <summary>
    /// Success handler for login. It seeds every user data holder and the session counters, backs
    /// up the first team, marks the login successful and flags each data set whose local archive
    /// hash differs from the server's. It then creates and configures a persistent SwrveComponent.
    /// </summary>
    private bool CallbackMessageLogin(Message message)
    {
        MessageUserLogin userLogin = (MessageUserLogin)message;
        User.InitialData(userLogin.User);
        UserStats.InitialData(userLogin.UserStats);
        UserTeams.InitialData(userLogin.UserTeams);
        UserPlayers.InitialData(userLogin.UserPlayers);
        UserItemStacks.InitialData(userLogin.UserItemStacks);
        IapPoint = userLogin.IapPoint;
        // A login bonus id that is already held is kept. With DailyLoginBonusId 5 and a response
        // of 7, the value stays 5; only a zero is replaced.
        DailyLoginBonusId = (DailyLoginBonusId == 0) ? userLogin.DailyLoginBonusId : DailyLoginBonusId;
        Debug.Log("====GameStateManager.DailyLoginBonusId:" + DailyLoginBonusId + "====");
        SpecialLoginBonusId = (SpecialLoginBonusId == 0) ? userLogin.SpecialLoginBonusId : SpecialLoginBonusId;
        BeginnerLoginBonusId = (BeginnerLoginBonusId == 0) ? userLogin.BeginnerLoginBonusId : BeginnerLoginBonusId;
        CompleteMissionIds = userLogin.MissionIds;
        FriendCnt = userLogin.FriendCnt;
        ValidNickname = userLogin.ValidNickname;
        RegisteredAccountTransfer = userLogin.RegisteredAccountTransfer;
        // Indexes the first team directly, so the response must contain at least one team.
        BackupNewestTeamData(userLogin.UserTeams[0]);
        this.loginStatus = LoginStatus.Success;

        MasterDataHash = userLogin.MasterDataHash;
        OperationDataHash = userLogin.OperationDataHash;

        string hash;
        // These checks can only raise the flags; they never clear a flag that StartMasterData set
        // earlier.
        hash = Utility.GetFileHash(NetworkManager.Instance.MasterDataPath);
        if (MasterDataHash != hash)
        {
            NeedMasterDataUpdate = true;
        }
        hash = Utility.GetFileHash(NetworkManager.Instance.OperationDataPath);
        if (OperationDataHash != hash)
        {
            NeedOperationDataUpdate = true;
        }

        // F2：memo：SWRVE
        int appId = 0;
        string store = "google";
        string androidKey = "YOUR_SWRVE_API_KEY";

        // A new GameObject is made on each successful login callback, and DontDestroyOnLoad keeps
        // it across scene loads.
        var go = new GameObject(typeof(SwrveComponent).Name);
        DontDestroyOnLoad(go);

        SwrveComponent component = go.AddComponent<SwrveComponent>();
        component.GameId = appId;
        component.ApiKey = androidKey;
        component.Config.UserId = NetworkManager.Instance.UserId.ToString();
        component.Config.AppVersion = NetworkDefine.RevisionNumber;

        component.Config.AppStore = store;
        component.Config.DefaultLanguage = "zh";
        component.Config.Orientation = Swrve.Messaging.SwrveOrientation.Landscape;
        component.Config.EventsServer = "https://" + appId + ".eu-api.swrve.com";
        component.Config.UseHttpsForEventsServer = true;
        component.Config.ContentServer = "https://" + appId + ".eu-content.swrve.com";
        component.Config.UseHttpsForContentServer = true;
        component.Config.SelectedStack = Swrve.Stack.EU;

        component.Config.PushNotificationEnabled = true;
        var pushNotificationEvents = new HashSet<string>();
        pushNotificationEvents.Add("Swrve.session.start");
        component.Config.PushNotificationEvents = pushNotificationEvents;

        // Swrve logging is switched off in release builds.
        if (!Debug.isDebugBuild)
        {
            SwrveLog.Level = SwrveLog.LogLevel.Disabled;
        }

        // F2: memo：Swrveの通知を制御できるListener
        SwrveComponent.Instance.SDK.GlobalMessageListener = new SwrveMessageListener();

        return true;
    }

    /// <summary>
    /// Maps a login failure to a status for StartMasterData. WRONG_UUID after a saved account
    /// transfer becomes DeviceChanged and returns true. Maintenance codes become Maintainance and
    /// everything else becomes Failed, both returning false.
    /// </summary>
    private bool CallbackErrorMessageLogin(Message message, ErrorType error, StatusCode status)
    {
        Debug.Log("<color=magenta># CallbackErrorMessageLogin #" + "   status = " + status + " SaveDataManager.Data.mispSaved = " + SaveDataManager.Data.mispSaved + "</color>");

        // F2: memo：他端末などからのアクセスなどのときの処理

        if (status == StatusCode.WRONG_UUID && SaveDataManager.Data.mispSaved == true)
        {
            this.loginStatus = LoginStatus.DeviceChanged;
            return true;
        }

        this.loginStatus = LoginStatus.Failed;

        if (status == StatusCode.MAINTENANCE_ALL || status == StatusCode.MAINTENANCE_ALL_EMERGENCY)
        {
            this.loginStatus = LoginStatus.Maintainance;
        }
        return false;
    }

    /// <summary>
    /// Starts the running session after login. Both timers restart, and prevTime is zeroed so that
    /// the first reading cannot look like time running backwards, while lastSecCheckTime starts at
    /// the current reading. UserDataSetup is hooked to User.OnSetup and run once now; ExitGame
    /// unhooks it.
    /// </summary>
    void StartGameLoginAfter()
    {
        secUpdateFlag = true;
        updateTimer.Reset();
        updateTimer.Start();	// タイマーを開始する。
        updateDataTimer.Reset();
        updateDataTimer.Start();
        prevTime = new TimeSpan(0);
        timeError = false;
        UpdateFrameTime();
        lastSecCheckTime = nowTime;
        User.OnSetup += UserDataSetup;
        UserDataSetup(User.Value);

        // コピー
        List<Network.ItemData> list = UserItemStacks.Value;
        // Each item stack from the server is handed to the item master manager.
        int num = list.Count;
        for (int i = 0; i < num; ++i)
        {
            Network.ItemData itemData = list[i];
            ManagerBase<Items, DataBase.ItemData>.Instance.SetItemData(ref itemData);
        }

        StartGameEtc();

        // makeUserData is written to save data only the first time.
        if (!SaveDataManager.Data.makeUserData)
        {
            SaveDataManager.Data.makeUserData = true;
            SaveDataManager.Instance.Save();
        }

        // With force false, StartGameSendReceipt finishes startup at once.
        StartGameSendReceipt(false);
    }

    private void StartGameEtc()
    {
        SoundManager.Instance.Setup();
        GameDecisions.GameDecision.Clear();
    }

    #region Receipt

    /// <summary>
    /// Finishes startup directly unless force is set and QueryInventryAfter marks a purchase as
    /// waiting. In that case it builds the shop request from the purchase fields kept in save data
    /// and asks the player before sending it.
    /// </summary>
    private void StartGameSendReceipt(bool force)
    {
        receiptForceRetry = force;

        if (!receiptForceRetry || !QueryInventryAfter) {
            QueryInventryAfter = false;
            StartGameGetCallbackNextFinish(true);
        }
        else {
            MessageShopAddIapPointAndroid req = new MessageShopAddIapPointAndroid(CallbackSuccessMessageShopAddIapPoint, CallbackErrorMessageShopAddIapPoint);
            req.OrderId = SaveDataManager.Data.shopOrderId;
            req.PackageName = SaveDataManager.Data.shopPackageName;
            req.ProductId = SaveDataManager.Data.shopProductId;
            req.PurchaseTime = SaveDataManager.Data.shopPurchaseTime;
            req.PurchaseState = SaveDataManager.Data.shopPurchaseState;
            req.PurchaseToken = SaveDataManager.Data.shopPurchaseToken;
            req.DeveloperPayload = SaveDataManager.Data.shopDeveloperPayload;
            req.Signature = SaveDataManager.Data.shopSignature;

            Debug.Log("receiptForceRetry1:" + receiptForceRetry);
            // 課金を通知する処理は、1回失敗したら抜けるような処置を行う
            if (receiptForceRetry)
            {
                // Retry-only dialog: the request is sent when the button is pressed, and startup
                // continues from the request's success or error handler.
                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
                    TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_LOGIN_MESSAGE"),
                    () =>
                    {
                        req.Send();
                        SimpleDialogManager.Instance.Exit();
                    },
                    null
                );
                SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_RETRY"));
            }
            else
            {
                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO,
                    TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_LOGIN_MESSAGE"),
                    () =>
                    {
                        req.Send();
                        SimpleDialogManager.Instance.Exit();
                    },
                    () =>
                    {
                        SimpleDialogManager.Instance.Exit();
                        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
                            TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_BUY_HELP_MESSAGE"),
                            () =>
                            {
                                SimpleDialogManager.Instance.Exit();
                                StartGameGetCallbackNextFinish(true);
                            },
                            null
                        );
                    }
                );
                SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACKBURNER"));
                SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_RETRY"));
            }
        }
    }

    /// <summary>
    /// The purchase resend succeeded. The result dialog's button finishes startup, the session's
    /// IapPoint takes the server's new balance, and the product is consumed through GoogleIAB.
    /// </summary>
    private bool CallbackSuccessMessageShopAddIapPoint(Message message)
    {
        string text;
        text = string.Format(TextDataManagerBase<TextResources>.Change("SHOP_BUY_RESULT_MESSAGE"), SaveDataManager.Data.shopProductName);
        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, text,
            () =>
            {
                SimpleDialogManager.Instance.Exit();
                StartGameGetCallbackNextFinish(true);
            },
            null
        );

        MessageShopAddIapPointAndroid res = message as MessageShopAddIapPointAndroid;
        IapPoint = res.IapPoint; // IapPointの数値のアップデートを入れておく、入れないと情報が古いままになり処理にエラーを起こす
        GoogleIAB.consumeProduct(res.ProductId);

        return true;
    }

    /// <summary>
    /// An already-registered purchase gets the same dialog and consume as a success. Other errors
    /// show the retry dialog again, with its buttons chosen by receiptForceRetry.
    /// </summary>
    private bool CallbackErrorMessageShopAddIapPoint(Message message, ErrorType error, StatusCode status)
    {
        // 購入情報が登録済みの場合は、成功時と同じ処理を行う
        if (status == StatusCode.PURCHASE_INFO_ALREADY_REGISTER)
        {
            string text;
            text = string.Format(TextDataManagerBase<TextResources>.Change("SHOP_BUY_RESULT_MESSAGE"), SaveDataManager.Data.shopProductName);
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, text,
                () =>
                {
                    SimpleDialogManager.Instance.Exit();
                    StartGameGetCallbackNextFinish(true);
                },
                null
            );

            MessageShopAddIapPointAndroid res = message as MessageShopAddIapPointAndroid;
            GoogleIAB.consumeProduct(res.ProductId);

            return true;
        }

        Debug.Log("receiptForceRetry2:" + receiptForceRetry);
        // 課金を通知する処理は、1回失敗したら抜けるような処置を行う
        if (receiptForceRetry)
        {
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
                TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_LOGIN_MESSAGE"),
                () =>
                {
                    // message is the request that failed, so pressing retry resends it with the
                    // same purchase fields and the same handlers.
                    message.Send();
                    SimpleDialogManager.Instance.Exit();
                },
                null
            );
            SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_RETRY"));
        }
        else
        {
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO,
                TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_LOGIN_MESSAGE"),
                () =>
                {
                    message.Send();
                    SimpleDialogManager.Instance.Exit();
                },
                () =>
                {
                    SimpleDialogManager.Instance.Exit();
                    SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE,
                        TextDataManagerBase<TextResources>.Change("SHOP_PURCHASE_ERROR_BUY_HELP_MESSAGE"),
                        () =>
                        {
                            SimpleDialogManager.Instance.Exit();
                            StartGameGetCallbackNextFinish(true);
                        },
                        null
                    );
                }
            );
            SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACKBURNER"));
            SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_RETRY"));
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Refetches teams and players. Only the players request continues to
    /// StartGameGetCallbackNextFinish, and both requests report errors through
    /// StartGameGetCallbackErrorDialog.
    /// </summary>
    private void StartGameGetCallbackNextTeam(bool isSuccessAll)
    {
        // F2: memo:全ての通信が成功したかどうかを調べる
        if (!isSuccessAll)
        {
            return;
        }

        UserTeams.GetServer(StartGameGetCallbackErrorDialog, null, true);
        UserPlayers.GetServer(StartGameGetCallbackErrorDialog, StartGameGetCallbackNextFinish, true);
    }

    /// <summary>
    /// Final step of the login, refresh and receipt paths. It removes the overlay, makes sure the
    /// model manager exists and sets execute. If the tutorial is unfinished and not skipped,
    /// TutorialManager.JumpScene takes over and the stored callback is not called.
    /// </summary>
    private void StartGameGetCallbackNextFinish(bool isSuccessAll)
    {
        if (!isSuccessAll)
        {
            return;
        }
        LoadingManager.mIgnoreDestroy = false;
        LoadingManager.Instance.DestroyObj();

        CT_ModelManager.GetInstance();
        execute = true;
        IsStartGaming = false;

        if (!IsFinishTutorial)
        {
            if (IsClickTutorialSkip)
            {
                if (callbackStartGameFinish != null)
                {
                    callbackStartGameFinish();
                }
                return;
            }
            TutorialManager.Instance.JumpScene();
            return;
        }

        if (callbackStartGameFinish != null)
        {
            callbackStartGameFinish();
        }
    }

    /// <summary>
    /// Connection errors end the game and return to the title, returning true; other errors return
    /// false.
    /// </summary>
    private bool StartGameGetCallbackErrorDialog(Message message, ErrorType error, StatusCode status)
    {
        if (error == ErrorType.Connect)
        {
            GotoTitle();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Clears the running session; without force it does nothing unless the game is executing. It
    /// stops both timers, drops the scene hook and delivery data, and unhooks UserDataSetup before
    /// clearing the five user data holders. It then ends the server time check and the network
    /// session.
    /// </summary>
    public void ExitGame(bool force = false)
    {
        if (!execute && !force)
        {
            return;
        }

        Debug.Log("GameStateManager#ExitGame");
        execute = false;
        updateTimer.Stop();
        updateDataTimer.Stop();

        OnChangeScene = null;
        SceneDeliveryData = null;
        nextDeliveryData = null;
        GameStateParamManager.ClearFinish();

        User.OnSetup -= UserDataSetup;
        User.ClearData();
        UserStats.ClearData();
        UserTeams.ClearData();
        UserPlayers.ClearData();
        UserItemStacks.ClearData();
        ExitGameEtc();

        NetworkManager.Instance.EndServerTimeCheck();
        NetworkManager.Instance.EndSession();
    }

    private void ExitGameEtc()
    {
    }
    #endregion

    #region 画面遷移
    // ********************************
    //  画面遷移
    // ********************************
    public void GotoTitle()
    {
        // ExitGame runs first, so the title scene loads with execute false and LoadLevelAndEffect
        // shows no scene-change overlay.
        ExitGame();
        scene = GameScene.Title;
        LoadLevelAndEffect(GameScene.Title.GetLabel());
    }

    /// <summary>
    /// Same as GotoTitle, but for the Top scene. With execute now false, LoadLevelAndEffect draws
    /// the title data loading overlay.
    /// </summary>
    public void GotoLogin()
    {
        ExitGame();
        scene = GameScene.Top;
        LoadLevelAndEffect(GameScene.Top.GetLabel());
    }


    #region Scene情報
    /// <summary>
    /// 現在いるScene情報のプロパティ
    /// </summary>
    public GameScene Scene { get { return scene; } }
    
    /// <summary>
    /// 一つ前のScene情報のプロパティ
    /// </summary>
    public GameScene PrevScene { get { return prevScene; } }
    #endregion
    
    #region GotoScene
    /// <summary>
    /// 次のシーン情報をプロパティで指定して、シーンを遷移する
    /// </summary>
    /// <param name="next">次のシーンをGameScreenEnumで指定するための引数</param>
    /// <param name="force">同じシーンでも、強制的に引数に指定されたシーンに遷移するための引数</param>
    /// <returns></returns>
    public bool GotoScene(GameScene next, bool force = false)
    {
        // 期間限定ボス戦が起動していない
        if ((next == GameScene.Quest) && IsQuestClosed)
        {
            // スペシャルボスにLockSceneする
            next = GameScene.SpecialMatch;
        }

        // A change happens when next differs from the current scene or when force is set. Example:
        // in Team, GotoScene(Team) returns false and loads nothing, while GotoScene(Team, true)
        // reloads Team and sets prevScene to Team as well. A Quest request is turned into
        // SpecialMatch while IsQuestClosed holds.
        bool changed = (scene != next || force);
        if (changed)
        {
            prevScene = scene;
            scene = next;
            GotoScene();
        }
        return changed;
    }
    
    /// <summary>
    /// GameSceneとボタン押下で画面を変更するときの処理
    /// </summary>
    public bool GotoSceneFromMenu(GameScene next, bool force = false)
    {
        // Same as GotoScene, except that prevScene becomes Top instead of the scene being left, so
        // a later GotoPrevScene leads to Top.
        if ((next == GameScene.Quest) && IsQuestClosed)
        {
            next = GameScene.SpecialMatch;
        }

        bool changed = (scene != next || force);
        if (changed)
        {
            prevScene = GameScene.Top;
            scene = next;
            GotoScene();
        }
        return changed;
    }

    /// <summary>
    /// Closed only when the QUEST_END preference is 1 and the QUEST_END_AT constant holds a time
    /// that has already passed. A null constant or the value 0 counts as open. If that time is
    /// still ahead, the preference is reset to 0 and the quest is open. DateTime.Parse throws when
    /// the constant is not a date.
    /// </summary>
    private bool IsQuestClosed
    {
        get
        {
            bool isClosed = PlayerPrefs.HasKey("QUEST_END") ? (PlayerPrefs.GetInt("QUEST_END") == 1) : false;
            if (!isClosed)
            {
                return false;
            }

            GameConstantData data = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("QUEST_END_AT");
            var endStr = (data != null) ? data.stringValue : "0";
            if (endStr == "0")
            {
                return false;
            }

            // 有効にする
            if (DateTime.Now < DateTime.Parse(endStr))
            {
                PlayerPrefs.SetInt("QUEST_END", 0);
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// トレード有効期限かのチェック
    /// </summary>
    static public bool IsTradeClosed
    {
        // Same time test as IsQuestClosed but without the stored preference: closed once the
        // TRADE_SYSTEM_END_AT time has passed, open when the constant is null or 0.
        get
        {
            GameConstantData data = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("TRADE_SYSTEM_END_AT");
            var endStr = (data != null) ? data.stringValue : "0";
            if (endStr == "0")
            {
                return false;
            }

            // 有効にする
            if (DateTime.Now < DateTime.Parse(endStr))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// シーンのロードを行う
    /// </summary>
    private void GotoScene()
    {
        // Clears the scene hook and both delivery fields before loading, which is why
        // GotoNextScene saves nextDeliveryData first. A scene whose label is empty changes the
        // state fields but loads nothing.
        UpdateNowScene();

        OnChangeScene = null;
        SceneDeliveryData = null;
        nextDeliveryData = null;

        // Sceneのロード
        string path = scene.GetLabel();
        if (!string.IsNullOrEmpty(path))
        {
            LoadLevelAndEffect(path);
        }
    }
    
    /// <summary>
    /// 画面遷移時間計測用
    /// </summary>
    void UpdateNowScene()
    {
        int id = -1;
        if ((int)scene < 26) { id = (int)scene; }
    }

    public void GotoPrevScene()
    {
        // prevScene is updated along the way, so two calls in a row go back and forth. Example:
        // after moving from Team to Shop, GotoPrevScene loads Team and prevScene becomes Shop.
        GotoScene(prevScene);
    }

    public void GotoNextScene()
    {
        // SceneDeliveryData is set only when the scene actually changed.
        var backupData = nextDeliveryData;
        if (GotoScene(nextScene))
        {
            SceneDeliveryData = backupData;
        }
    }
    #endregion
    #endregion

    #region LoadScene を使うための情報
    /// <summary>
    /// LoadScene用のメソッド
    /// </summary>
    /// <param name="name">読み込むシーン名</param>
    public void LoadLevelAndEffect(string name)
    {
        // Starts a scene load. It marks loading unfinished, pauses asset bundle downloads, stops
        // network processes, stops BGM for the title, forces the scene to Top for the Top label
        // and picks a loading overlay. The load itself runs as a coroutine on the singleton
        // returned by CreateInstance.
        IsFinishSceneLoad = false;

        PauseAssetBundleDownloader();
        NetworkManager.Instance.StopAllProcesses();

        if (string.Compare(name, GameScene.Title.GetLabel()) == 0)
        {
            // BGMを完全に止める
            SoundManager.Instance.StopBgm();
        }

        if (string.Compare(name, GameScene.Top.GetLabel()) == 0)
        {
            scene = GameScene.Top;
        }

        // Outside the game, only the Top scene gets the title loading overlay, and other loads
        // draw none. Inside the game, every load gets the scene-change overlay.
        if (!IsInGame && name == GameScene.Top.GetLabel()) {
            LoadingManager.Instance.TitleDataLoadDraw();
        }
        else if (IsInGame) {
            LoadingManager.Instance.SceneChangeLoadingDraw();
        }

        Resources.UnloadUnusedAssets();
        GameStateManager component = Singleton<GameStateManager>.CreateInstance();
        component.StartCoroutine(component.LoadLevelAndEffectProcess(name));
    }

    /// <summary>
    /// 直前のシーンが PlayByPlay か Match かどうか
    /// </summary>
    public bool IsNowGame()
    {
        // Checks the previous scene, not the current one.
        return (PrevScene == GameScene.PlayByPlay || PrevScene == GameScene.Match);
    }

    /// <summary>
    /// シーンロードの実処理
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private IEnumerator LoadLevelAndEffectProcess(string name)
    {
        // Downloads resume as soon as this coroutine starts, so the pause in LoadLevelAndEffect
        // covers only the gap until then.
        ResumeAssetBundleDownloader();

        // Waits for running network processes to reach zero, then a further half second, before
        // loading; with none running it loads at once.
        if (NetworkManager.Instance.ProcessCount > 0)
        {
            while (NetworkManager.Instance.ProcessCount > 0)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(0.5f);
        }

        // Uses asynchronous loading when the license allows it; otherwise it uses the blocking
        // load followed by one frame.
        if (Application.HasProLicense())
        {
            AsyncOperation async = Application.LoadLevelAsync(name);
            yield return async;
        }
        else
        {
            Application.LoadLevel(name);
            yield return 0;
        }

        // The grand menu is shown unless the current scene carries DontDisplayGrandMenuAttribute
        // or the stored user id is negative.
        DontDisplayGrandMenuAttribute[] attrs = Scene.GetCustomAttributes<DontDisplayGrandMenuAttribute>(false);
        GrandMenuManager.Instance.SetTopInfo();
        GrandMenuManager.Instance.SetAllActive((attrs == null || attrs.Length == 0) && NetworkManager.Instance.UserId >= 0);
        GrandMenuManager.Instance.Refresh();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        LoadingManager.Instance.DestroyObj();
        yield return 0;
        // Set only after one more frame, so the back key stays ignored through the first frame of
        // the new scene.
        IsFinishSceneLoad = true;
    }
    #endregion

    #region 情報返却(主にFragment)
    /// <summary>
    /// ユーザーデータを設定に利用する
    /// </summary>
    /// <param name="userData">設定するユーザーデータ</param>
    void UserDataSetup(UserData userData)
    {
        // Handler for User.OnSetup, which ignores null. Otherwise it reloads both recovery
        // intervals, sets the user's maximum training and match points from the team level table
        // for the user's level, and recalculates both points once with secUpdateFlag raised.
        if (userData == null) return;
        //持っている回復時間情報を代入する
        recoveryTimeTraiingPoint = ManagerBase<GameConstants, GameConstantData>.Get("RECOVERY_TIME_TRAINING_POINT").intValue;
        recoveryTimeMatchPoint = ManagerBase<GameConstants, GameConstantData>.Get("RECOVERY_TIME_MATCH_POINT").intValue;

        TeamLevelData data = ManagerBase<TeamLevels, TeamLevelData>.Get(userData.level);
        userData.max_training_point = data.max_training_point;
        userData.max_match_point = data.max_match_point;

        secUpdateFlag = true;
        CalcPoint(recoveryTimeTraiingPoint, userData.training_point_recovers_at, userData.max_training_point, ref userData.training_point, ref remainingTimeTrainingPoint);
        CalcPoint(recoveryTimeMatchPoint, userData.match_point_recovers_at, userData.max_match_point, ref userData.match_point, ref remainingTimeMatchPoint);
        secUpdateFlag = false;
    }
    #endregion

    #region DEVコメントアウト
    #region GetWaitForStart
    /// <summary>
    /// Logs each system info entry as key=value, one line per entry.
    /// </summary>
    public static void DumpSysInfo()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("operatingSystem", SystemInfo.operatingSystem);
        dic.Add("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
        dic.Add("deviceModel", SystemInfo.deviceModel);
        dic.Add("deviceName", SystemInfo.deviceName);
        dic.Add("graphicsDeviceName", SystemInfo.graphicsDeviceName);
        dic.Add("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
        dic.Add("processorType", SystemInfo.processorType);
        dic.Add("graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString());
        dic.Add("systemMemorySize", SystemInfo.systemMemorySize.ToString());
        foreach (string key in dic.Keys)
        {
            Debug.Log(key + "=" + dic[key]);
        }
    }

    /// <summary>
    /// Creates the backup object once and copies the given team into it on every call.
    /// </summary>
    public void BackupNewestTeamData(UserTeamData teamData)
    {
        if (NewestUserTeam == null)
        {
            NewestUserTeam = new UserTeamData();
        }
        NewestUserTeam.CopyFrom(teamData);
    }

    /// <summary>
    /// Copies the backup over the first user team. BackupNewestTeamData must have run, and
    /// UserTeams must hold at least one team.
    /// </summary>
    public void ResetCurrentTeamData()
    {
        UserTeams.Value[0].CopyFrom(NewestUserTeam);
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }
    #endregion

    #region Assetbundle
    /// <summary>
    //  AssetBundle通信停止
    /// </summary>
    public void PauseAssetBundleDownloader()
    {
        // The RequireComponent attribute on the class guarantees the downloader component exists.
        AssetBundleDownloader downloader = this.gameObject.GetComponent<AssetBundleDownloader>();
        downloader.Pause();
    }
    /// <summary>
    //  AssetBundle通信再開
    /// </summary>
    public void ResumeAssetBundleDownloader()
    {
        AssetBundleDownloader downloader = this.gameObject.GetComponent<AssetBundleDownloader>();
        downloader.Resume();
    }
    #endregion

    #region localデータ読み込み
    //  ローカルリソース用のデータ呼び出し
    private void UpdateMasterDataFile()
    {
    }
    private void UpdateOperationDataFile()
    {
    }

    private void UpdateDataFile(string archivePath, string[] includeFileList)
    {
    }
    #endregion

    #region IsUseFlag
    /// <summary>
    /// Both flags always return false.
    /// </summary>
    public static bool IsUseLocalAssetbundles()
    {
        return false;
    }

    public static bool IsUseLocalResources()
    {
        return false;
    }
    #endregion
    #endregion

    #region 時間計算


    /// <summary>
    /// Records the start of an ad hoc wall-clock measurement read by StopTimer.
    /// </summary>
    public void StartTimer()
    {
        lastTime = DateTime.Now;
    }

    /// <summary>
    /// Returns the milliseconds since the last StartTimer. Example: a start at 10:00:00.000 and a
    /// stop at 10:00:01.250 return 1250. Without a prior StartTimer, the span is measured from
    /// DateTime's default.
    /// </summary>
    public double StopTimer()
    {
        return (DateTime.Now - lastTime).TotalMilliseconds;
    }
    #endregion
}
