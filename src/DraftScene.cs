/*
 * Runs the draft screen as a step machine over eDraftState: a main menu of draft banners, a
 * preparation view where the selected draft's players are browsed as 3D models, a production
 * sequence, single or multi results, and a history view. Server replies from MessageDraftGet and
 * MessageDraftPlay fill m_draftDataList, which is kept sorted by position_id, along with the
 * drawn-player lists that later steps read. StepChange records the new step, tells each UI group
 * about it and then does that step's work; BackDraftStep maps each step to the one it returns to.
 * Shared flags gate input during model tweens, lock the back key while a play request is in
 * flight, and make sure the bonus dialog and result setup each run once per draw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Network;
using ItemData = Network.ItemData;
using DataBase;

/*----------------------------------------------------------------*/
/// <summary>
/// ドラフトシーン
/// </summary>
/*----------------------------------------------------------------*/
public class DraftScene : MonoBehaviour
{
    // ドラフト状態のステップ定義列挙
    public enum eDraftState
    {
        DRAFT_MainMenu,
        DRAFT_Preparation,
        DRAFT_Production,
        DRAFT_Result,
        /// <summary>
        /// Only entered from the DRAFT_Result branch of StepChange, when more than one player was
        /// drawn.
        /// </summary>
        DRAFT_Multy_Result,
        DRAFT_History
    };

    // ドラフト演出結果パターン列挙
    private enum eDraftResultState
    {
        /// <summary>
        /// The numeric values line up with the integer DraftResult sent by the server, which is
        /// cast straight to this enum in CallbackMessageDraftPlay.
        /// </summary>
        NOT_STATE = -1,
        INSIDE = 0,         // 演出内でカードを引き表示するパターン
        FOR_DELIVERYBOX,    // プレイヤー獲得ダイアログで演出を行わないパターン
    }

    // 生成するモデルの種類
    private enum ModelDrawTypes
    {
        /// <summary>
        /// Names which of the two model slots, m_playerModel or m_nextPlayerModel, a newly created
        /// model goes into.
        /// </summary>
        None = 0,
        PlayerModel = 1,
        NextPlayerModel = 2,
    }

    /// <summary>
    /// Counters from every banner, concatenated in banner order, so element i belongs to the draft
    /// whose position_id is i + 1; CalcTeamPoint relies on that mapping.
    /// </summary>
    private DraftCountAccess[] DraftCountAcessArray;

    /// <summary>
    /// One play-count badge on a banner, wired in the Inspector; Active toggles the sprite's
    /// GameObject, which also hides the label only if the label sits beneath it.
    /// </summary>
    [System.Serializable]
    public class DraftCountAccess
    {
        [SerializeField] private UISprite m_countSprite;
        [SerializeField] private UILabel m_countLabel;

        public bool Active
        {
            get { return m_countSprite.gameObject.activeSelf; }
            set { m_countSprite.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Write-only; counts above 10 show "10+", counts 1 to 10 show the number, and zero or
        /// negative values leave the label text unchanged.
        /// </summary>
        public int PlayCount
        {
            set
            {
                if (value > 10)
                {
                    m_countLabel.text = "10+";
                }
                else if (value > 0 && value <= 10)
                {
                    m_countLabel.text = value.ToString();
                }
            }
        }
    }

    [Header("---ドラフトトップ表示用")]
    [SerializeField]
    private DraftMainMenuGroup m_draftMainMenuGroup = null;

    [Header("---ドラフト履歴表示用")]
    [SerializeField]
    private DraftHistoryGroup HistoryGroupObj = null;

    [SerializeField]
    [Header("---ガチャ詳細画面表示用")]
    private DraftPreparationGroup m_draftPreparationGroup = null;

    [Header("---演出表示用")]
    [SerializeField]
    private DraftProductionGroup m_draftProductionGroup = null;

    [Header("---結果表示用")]
    [SerializeField]
    private DraftResultGroup m_draftResultGroup = null;

    [Header("---選手詳細プレハブ")]
    [SerializeField]
    private GameObject PlayerDetailsPrefab = null;
    private GameObject PlayerDetailsObj = null;
    private TweenPosition TwPlayerDetailPos = null;

    [Header("---選手詳細表示時の横幅取得用")]
    [SerializeField]
    private UIPanel ResultPanel = null;

    [SerializeField]
    [Header("ガチャ結果(複数)表示用のクラス")]
    private DraftResultList m_draftResultList = null;

    /// <summary>
    /// Set by StepChange, and directly to DRAFT_Multy_Result when a multi-player result opens;
    /// Update and the back handling both branch on it.
    /// </summary>
    private eDraftState m_eDraftState = eDraftState.DRAFT_MainMenu;         // 現在のドラフトステップ

    #region Private Value

    //ドラフトガチャのデータ
    private List<DraftData> m_draftDataList = new List<DraftData>();

    /// <summary>
    /// Item stacks owned by the user; GetUseDraftPoint reads ticket counts from here and StepChange
    /// passes it to the preparation group.
    /// </summary>
    private List<ItemData> m_draftUseItemList = new List<ItemData>();

    //モデルの移動に使うフォーマット用オブジェクト
    private GameObject m_playerModel = null;
    /// <summary>
    /// The two slots alternate: the preparation step fills m_playerModel, each arrow move creates
    /// the other slot's model and destroys the outgoing one, leaving exactly one slot filled
    /// between moves.
    /// </summary>
    private GameObject m_nextPlayerModel = null;

    //最初のロードが終わったか
    private bool m_isLoadEnd = false;

    //選ばれしドラフトガチャのライステイブルID
    private int m_playDraftIndex = -1;

    //表示している選手IDリスト
    private List<int> m_draftViewPlayersList = new List<int>();

    //モデルが移動中かのフラグ
    private bool m_isMoveFinish = true;

    //呼び出されるpissionの登録用(1回呼ばれているとスルー)
    private bool m_isArrowButtonPush = false;
    /// <summary>
    /// Incremented when a model move starts and reset to 0 by ModelMoveEnd, StepChange and the
    /// early exits; zero together with m_isMoveFinish true means no move is in progress.
    /// </summary>
    private int m_isAimationEnd = 0;

    //排出された選手のリスト
    private List<LeveledPlayerData> m_getPlayerIndexList = new List<LeveledPlayerData>();

    //新規選手獲得のリスト
    private List<bool> m_getNewPlayerFlagList = new List<bool>();

    //モデル切り替え用のカーソルコントローラー
    private CCursolController m_modelCursolIndex = new CCursolController();

    // ドラフト結果の動画再生条件
    private eDraftResultState m_getPlayerPattern = eDraftResultState.NOT_STATE;

    /// <summary>
    /// Name of the button that triggered the play; DraftPlay reads the number after the first
    /// underscore to decide what kind of play it is.
    /// </summary>
    private string m_draftButtonName = string.Empty;

    /// <summary>
    /// True only when the step change came from the device back key, so the production step can ask
    /// the production group to finish before moving to results.
    /// </summary>
    private bool m_isAndroidBackKey = false;

    //上部のドラフトタイトル表示用
    private List<DraftBanners> bannersList = new List<DraftBanners>();

    /// <summary>
    /// Set once the main menu buttons have been built; menu and history clicks are ignored until
    /// then.
    /// </summary>
    private bool m_isReadEnd = false;
    /// <summary>
    /// Set when the tutorial draw path starts and cleared once a real draft play is attempted.
    /// </summary>
    private bool m_isTutorialCheck = false;

    /// <summary>
    /// Bonus items granted by the last play, shown in the item bonus dialog by OnResultTap.
    /// </summary>
    private List<DraftAddBonus> m_getItemIndexList = new List<DraftAddBonus>();

    /// <summary>
    /// True while a bonus dialog is still owed for the last play; it diverts result taps to the
    /// dialog and is cleared by OnClickItemDropWindow.
    /// </summary>
    private bool isPopupItemBonusWindow {get;set;}

    [Header("---アイテムドロップポップアップウィンドウ")]
    [SerializeField] private ItemBonusDialog mDraftBonusDialog;
    #endregion

    [SerializeField] private CameraAspect mUICameraAspect;

    /// <summary>
    /// Starts as a fixed default and is replaced by the matching GameConstants value in
    /// SetupDraftNewsButton.
    /// </summary>
    private string draft_news_url;

    /// <summary>
    /// Position and step of the draft just played, recorded before the list is refreshed so the
    /// bonus dialog can describe the step that was completed.
    /// </summary>
    private int lastDraftPlayPositionId = -1;
    private int lastDraftPlayStep = 0;

    [SerializeField, Header("バナーグループ")] private DraftBanners bannersTemplate;

    [Header("---webViewを表示するためのボタン")]
    [SerializeField] private UIButton WebViewButton;

    /// <summary>
    /// Placement and scale of the news button; the STEPUP pair applies when the selected draft is a
    /// step-up draft.
    /// </summary>
    private static readonly Vector3 DRAFT_NEWS_BUTTON_POS_NORMAL = new Vector3(-580, 140, 0);
    private static readonly Vector3 DRAFT_NEWS_BUTTON_POS_STEPUP = new Vector3(-38, 187, 0);
    private static readonly Vector3 DRAFT_NEWS_BUTTON_SCALE_NORMAL = Vector3.one;
    private static readonly Vector3 DRAFT_NEWS_BUTTON_SCALE_STEPUP = new Vector3(0.75f, 0.75f, 1);

    /// <summary>
    /// Set when a draft start is pressed and cleared by both play callbacks, so the back key cannot
    /// leave the screen while a play request is pending.
    /// </summary>
    private bool isLockedBackKey = false;

    /// <summary>
    /// When the selected draft is hidden from the list, the back key goes straight to the top scene
    /// instead of stepping back.
    /// </summary>
    private bool isHideOnDraftList = false;

    /// <summary>
    /// Cleared before each play request and set once the result detail or list has been prepared,
    /// so re-entering DRAFT_Result does not build it twice.
    /// </summary>
    private bool isReadyResultDialog = false;

    /// <summary>Start</summary>
    private IEnumerator Start()
    {
        //ドラフト滞在時間計測開始
        SwrveComponent.Instance.SDK.NamedEvent("draft.view");

        // 画面をブラックアウトさせておく
        Singleton<FadeManager>.Instance.FadeOut(0.0f);

        // Yields one frame at a time until the game state manager reports the scene load as
        // finished.
        while (Singleton<GameStateManager>.Instance.IsFinishSceneLoad == false)
        {
            // Mecanimのアニメーション データが変わるまで待つ
            yield return true;
        }

        // ローディング開始
        LoadingManager.Instance.SceneChangeLoadingDraw();

        // The remaining setup runs inside the StartGame callback, which may fire after the
        // UIRootInit calls below have already run.
        Singleton<GameStateManager>.Instance.StartGame(() =>
        {
            // Enables the tap checks in Update; until this is set no preparation input is read.
            m_isLoadEnd = true;
            LoadingManager.mIgnoreDestroy = true;

            // Only a user past the tutorial gets the draft list; its reply drives the rest of the
            // setup through CallbackMessageDraftGet.
            if (Singleton<GameStateManager>.Instance.IsFinishTutorial == true)
            {
                //ドラフト演出BGM
                SoundManager.instance.PlayBgm(1,true);

                MessageDraftGet _Message = new MessageDraftGet(CallbackMessageDraftGet, null);
                _Message.Send();
            }

            //未チュートリアルならそのまま演出開始
            if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false && m_isTutorialCheck == false) OnTutorialCheck();
        });

        Debug.Log("<color=lime>DraftScene Start</color>");


        //アイテムドロップポップアップウィンドウ非表示
        mDraftBonusDialog.gameObject.SetActive(false);


        //init root
        m_draftPreparationGroup.UIRootInit();
        // These initialise the groups right after StartGame is requested, without waiting for its
        // callback.
        m_draftProductionGroup.UIRootInit();
        m_draftResultGroup.UIRootInit();
    }
    /// <summary>
    /// Callers' fields still hold the reference after this returns; checks such as m_playerModel ==
    /// null elsewhere depend on Unity reporting a destroyed object as null.
    /// </summary>
    private void DestroyObject( GameObject in_destroyTarget )
    {
        if( in_destroyTarget != null )
        {
            Destroy( in_destroyTarget );
            in_destroyTarget = null;
        }
    }

    /// <summary>
    /// Removes the models and the detail panel created at runtime, because they are instantiated
    /// separately rather than serialized into the scene.
    /// </summary>
    void OnDestroy()
    {
        DestroyObject( m_playerModel );
        DestroyObject( m_nextPlayerModel );
        DestroyObject( PlayerDetailsObj );
    }

    /// <summary>
    /// Refreshes every banner's play-count badge and, when given a draft group id greater than 0,
    /// returns that group's count capped at 10; with the default 0 it only refreshes the badges and
    /// returns 0.
    /// </summary>
    int CalcTeamPoint( int in_playDraftGroup = 0 )
    {
        int _DraftDataCount = m_draftDataList.Count;
        int _TeamPoint = 0;
        int _TeamPointToPlay = 1;

        int _ApplyDataId = 0;
        // Each badge slot is matched to the draft with position_id equal to slot index + 1; slots
        // with no matching draft, or with a draft not paid in team points, are hidden.
        for( int _DataIndex = 0; _DataIndex < DraftCountAcessArray.Length; _DataIndex++ )
        {
            DraftData _Data = null;

            for( int _i = 0; _i < _DraftDataCount; _i++ )
            {
                if( _DataIndex + 1 == m_draftDataList[ _i ].position_id )
                {
                    _Data = m_draftDataList[ _i ];

                    _ApplyDataId = _i;

                    break;
                }
            }

            if( _Data == null )
            {
                DraftCountAcessArray[ _DataIndex ].Active = false;

                continue;
            }

            if( _Data.payment_type != DraftPaymentType.TeamPoint )
            {
                DraftCountAcessArray[ _DataIndex ].Active = false;

                continue;
            }
            else
            {
                // The count comes from DraftUtility for the matched draft's index in
                // m_draftDataList; the badge is shown only when it is above 0.
                _TeamPoint = DraftUtility.CalcTeamPoint(m_draftDataList, _ApplyDataId);

                DraftCountAcessArray[ _DataIndex ].Active = _TeamPoint > 0;

                if( _TeamPoint > 0 )
                {
                    DraftCountAcessArray[ _DataIndex ].PlayCount = _TeamPoint;
                }

                // Example: a requested group whose count comes back as 23 yields 10 here, while
                // its badge shows "10+"; a count of 4 yields 4.
                if( m_draftDataList[ _ApplyDataId ].draft_group_id == in_playDraftGroup )
                {
                    _TeamPointToPlay = _TeamPoint > 10 ? 10 : _TeamPoint;
                }
            }
        }

        // If no team-point slot matches the requested group, the initial value of 1 is returned.
        return ( in_playDraftGroup > 0 ? _TeamPointToPlay : 0 );
    }

    /// <summary>
    /// Tap input is polled only after loading finishes and only on the preparation step, where the
    /// player models are browsed.
    /// </summary>
    void Update()
    {
        if( m_isLoadEnd && m_eDraftState == eDraftState.DRAFT_Preparation )
        {
            HitCheck();
        }
    }

    //--------------------------------------------------------------
    /* テュートリアルで初GACHAを引くとき */
    //--------------------------------------------------------------
    public void OnTutorialCheck()
    {
        // Marks the tutorial path as started so the Start callback does not start it a second
        // time.
        m_isTutorialCheck = true;

        if( m_getPlayerIndexList == null ) m_getPlayerIndexList = new List<LeveledPlayerData>();
        m_getPlayerIndexList.Clear();


        // This branch runs when DraftPlay falls back here with no draft selected: six identical
        // entries with player_id 1 and level 1 make up the drawn list.
        if( Singleton<GameStateManager>.Instance.IsFinishTutorial == true )
        {
            LeveledPlayerData _Data = new LeveledPlayerData();

            _Data.player_id = 1;
            _Data.level = 1;

            //数合わせ用に固定の選手を追加
            m_getPlayerIndexList.Add(_Data);
            m_getPlayerIndexList.Add(_Data);
            m_getPlayerIndexList.Add(_Data);
            m_getPlayerIndexList.Add(_Data);
            m_getPlayerIndexList.Add(_Data);
            m_getPlayerIndexList.Add(_Data);
        }
        else
        {
            // Sorts the shared UserPlayers list in place, so the rarity order persists outside
            // this scene.
            List<UserPlayerData> _List = Singleton<GameStateManager>.Instance.UserPlayers.Value;

            //レアリティで降順に並び変える
            _List.Sort
            (
                ( UserPlayerData a, UserPlayerData b ) =>
                {
                    // Descending rarity: with a at 2 and b at 5 the result is 3, so a sorts after
                    // b.
                    return Rarities.Get( b.rarity_id ).rarity - Rarities.Get( a.rarity_id ).rarity;
                }
            );

            //ユーザープレイヤーデータ
            foreach( var data in _List )
            {
                LeveledPlayerData _Data = new LeveledPlayerData();

                _Data.player_id = data.player_id;

                _Data.level = data.level;

                m_getPlayerIndexList.Add( _Data );
            }
        }

        //ステップで分岐
        StepChange( eDraftState.DRAFT_Production, true );

        // The global menu is hidden for the whole production sequence.
        Singleton<GrandMenuManager>.Instance.SetAllActive( false );
    }

    //--------------------------------------------------------------
    /** タップ入力(ドラフトトップで左右にタップ入力可) */
    //--------------------------------------------------------------
    void HitCheck()
    {
        // Skips even the tap-down check while an arrow-driven move is running.
        if( m_isMoveFinish == false && m_isArrowButtonPush == true )
        {
            return;
        }

        m_draftPreparationGroup.CheckTapDown();

        // A release is not processed while any move is still running or an arrow press is pending.
        if( m_isMoveFinish == false || m_isArrowButtonPush == true )
        {
            return;
        }

        int _moveDir = 0;

        // CheckTapUp may move the cursor and report a direction, which then selects the side the
        // models slide toward.
        if( m_draftPreparationGroup.CheckTapUp( ref m_modelCursolIndex , ref _moveDir ) == true )
        {
            StartCoroutine( ModelCreateAndMove( _moveDir ) );
        }
    }

    //--------------------------------------------------------------
    /** 左選手サーチボタン */
    //--------------------------------------------------------------
    public void OnClickLeftArrowButton()
    {
        // Ignored while a move is running, so rapid presses cannot start overlapping tweens.
        if( m_isMoveFinish == false || m_isArrowButtonPush == true )
        {
            return;
        }

        // Set before asking the group to move the cursor, so the tap check and the other arrow
        // stay blocked during the move.
        m_isArrowButtonPush = true;

        //前のモデルを初期位置へ
        bool _rol = m_draftPreparationGroup.LeftButtonClick( ref m_modelCursolIndex );

        if( _rol == true )
        {
            StartCoroutine( ModelCreateAndMove(-1) );
        }
        else
        {
            // The group refused to move the cursor, so the button is released at once.
            m_isArrowButtonPush = false;
        }
    }

    //--------------------------------------------------------------
    /** 右選手サーチボタン */
    //--------------------------------------------------------------
    public void OnClickRightArrowButton()
    {
        if( m_isMoveFinish == false || m_isArrowButtonPush == true )
        {
            return;
        }

        m_isArrowButtonPush = true;

        bool _rol = m_draftPreparationGroup.RightButtonClick( ref m_modelCursolIndex );

        if( _rol == true )
        {
            StartCoroutine( ModelCreateAndMove( 1 ) );
        }
        else
        {
            m_isArrowButtonPush = false;
        }
    }

    //--------------------------------------------------------------
    /** left/right double buttons action */
    //--------------------------------------------------------------
    private IEnumerator ModelCreateAndMove(int in_moveDir)
    {
        //前を削除するのに間に合わない
        if( m_isAimationEnd != 0 && m_isMoveFinish == false )
        {
            // A request that arrives while a previous move is still running is dropped.
            yield break;
        }

        //演出が終了したかを到達したかのカウントを取る
        ++m_isAimationEnd;

        m_isMoveFinish = false;

        ModelDrawTypes _drawTypes = ModelDrawTypes.None;

        // The slot to fill is whichever one is empty; if both are empty nothing can be tweened and
        // the flags are reset, and if both are full the request is abandoned further down.
        if( m_playerModel == null )
        {
            _drawTypes = ModelDrawTypes.PlayerModel;
        }
        if( m_nextPlayerModel == null )
        {
            _drawTypes = ModelDrawTypes.NextPlayerModel;
        }

        //モデル作成準備
        if( m_playerModel == null && m_nextPlayerModel == null )
        {
            m_isMoveFinish  = true;
            m_isArrowButtonPush = false;
            m_isAimationEnd = 0;
            yield break;
        }

        // The model and the panel text both follow the player at the cursor position, which the
        // arrow handler or CheckTapUp has already moved.
        PlayerData _player = Players.Get(m_draftViewPlayersList[m_modelCursolIndex.Index]);

        //データが存在するかをチェック
        if( _drawTypes != ModelDrawTypes.None )
        {
            //モデル作成
            yield return StartCoroutine( CreatePlayer(
                m_draftViewPlayersList[m_modelCursolIndex.Index],
                _player.uniform_number,
                _player.original_team_id,
                _drawTypes,
                in_moveDir
            ) );
        }
        else
        {
            // Both slots still hold a model, usually because the previous outgoing model has not
            // yet been destroyed, so the input flags are released without moving.
            m_isMoveFinish = true;
            m_isArrowButtonPush = false;
            Debug.LogWarning( "Not Data Miss!!" );
            yield break;
        }

        m_draftPreparationGroup.SetPlayerData( _player );

        // Local x targets for the tweens: the incoming model ends at moveCenter, and the outgoing
        // one leaves toward the side opposite to where the new one came from.
        float moveLeft = 1240;
        float moveRight = -1355;
        float moveCenter = -300;
        //演出
        if( m_playerModel != null && m_nextPlayerModel != null )
        {
            TweenPosition twPosPlayerModel = null;
            TweenPosition twPosNextPlayerModel = null;

            if( ( twPosPlayerModel = m_playerModel.GetComponent<TweenPosition>() ) == null )
            {
                twPosPlayerModel = m_playerModel.AddComponent<TweenPosition>();
            }

            if( ( twPosNextPlayerModel = m_nextPlayerModel.GetComponent<TweenPosition>() ) == null )
            {
                twPosNextPlayerModel = m_nextPlayerModel.AddComponent<TweenPosition>();
            }

            twPosPlayerModel.duration = twPosNextPlayerModel.duration = 0.5f;
            twPosPlayerModel.worldSpace = twPosNextPlayerModel.worldSpace = false;

            Vector3 from = new Vector3(0.0f, 0.0f, 0.0f);
            Vector3 to = new Vector3(0.0f, 0.0f, 0.0f);
            Vector3 nextFrom = new Vector3(0.0f, 0.0f, 0.0f);
            Vector3 nextTo = new Vector3(0.0f, 0.0f, 0.0f);

            // Example with in_moveDir 1 filling m_playerModel: the new model tweens from x 1240 to
            // -300 while the old one tweens to -1355; with -1 the sides are swapped.
            if (_drawTypes == ModelDrawTypes.PlayerModel)
            {
                from = m_playerModel.transform.localPosition;
                from.x = ( in_moveDir < 0 ? moveRight : moveLeft );

                to = m_playerModel.transform.localPosition;
                to.x = moveCenter;

                nextFrom = m_nextPlayerModel.transform.localPosition;

                nextTo = m_nextPlayerModel.transform.localPosition;
                nextTo.x = ( in_moveDir > 0 ? moveRight : moveLeft );

                // The incoming model only loses its tween component; the outgoing model's tween
                // finish calls ModelMoveEnd, which destroys it and releases the input flags.
                EventDelegate.Add( twPosPlayerModel.onFinished,
                    () =>
                    {
                        Destroy( twPosPlayerModel );
                    }
                , true );

                EventDelegate.Add( twPosNextPlayerModel.onFinished,
                    () =>
                    {
                        ModelMoveEnd( m_nextPlayerModel );
                    }
                , true );
            }
            else if( _drawTypes == ModelDrawTypes.NextPlayerModel )
            {
                // Mirror of the branch above with the roles of the two slots swapped.
                from = m_playerModel.transform.localPosition;

                to = m_playerModel.transform.localPosition;
                to.x = ( in_moveDir > 0 ? moveRight : moveLeft );

                nextFrom = m_nextPlayerModel.transform.localPosition;
                nextFrom.x = ( in_moveDir < 0 ? moveRight : moveLeft );

                nextTo = m_nextPlayerModel.transform.localPosition;
                nextTo.x = moveCenter;

                EventDelegate.Add( twPosPlayerModel.onFinished,
                    () =>
                    {
                        ModelMoveEnd( m_playerModel );
                    }
                , true );

                EventDelegate.Add( twPosNextPlayerModel.onFinished,
                    () =>
                    {
                        Destroy( twPosNextPlayerModel );
                    }
                , true );
            }

            // Both tweens share the 0.5 second duration set above, so the two models finish
            // together.
            twPosPlayerModel.from = from;
            twPosPlayerModel.to = to;

            twPosNextPlayerModel.from = nextFrom;
            twPosNextPlayerModel.to = nextTo;

            twPosPlayerModel.PlayForward();
            twPosNextPlayerModel.PlayForward();
        }
    }

    //--------------------------------------------------------------
    /** 前のオブジェクトの削除とカウントとりを終了する */
    //--------------------------------------------------------------
    private void ModelMoveEnd( GameObject in_destroyObject )
    {
        // Clearing the three move flags here lets the next arrow press or tap start a new move.
        m_isMoveFinish  = true;
        m_isArrowButtonPush = false;

        m_isAimationEnd = 0;

        DestroyObject(in_destroyObject);
    }

    //--------------------------------------------------------------
    /** メッセージ通信成功時のコールバック関数 */
    //--------------------------------------------------------------
    public bool CallbackMessageDraftGet( Message in_msg )
    {
        // Builds the banners and the sorted draft list from the reply, then updates the shared
        // user and point display and starts building the main menu.
        if( in_msg != null )
        {
            MessageDraftGet _DraftGetMsg = in_msg as MessageDraftGet;

            if (in_msg != null)
            {
                if( _DraftGetMsg.Drafts != null )
                {
                    // The template itself is the first banner; its counters start the combined
                    // badge array.
                    bannersList.Add( bannersTemplate );

                    DraftCountAcessArray = bannersTemplate.Counts;

                    // Extra banners needed for the highest position_id: with a highest position_id
                    // of 7 and a template Length of 3, (7 - 1) / 3 = 2 copies are added.
                    int bannerNum = ( _DraftGetMsg.Drafts.Select( ( DraftData data ) => data.position_id ).Max() - 1 ) / bannersTemplate.Length;

                    for( int _i = 0; _i < bannerNum; ++_i )
                    {
                        GameObject _banner = Instantiate( bannersTemplate.gameObject ) as GameObject;

                        DraftBanners _DraftBanner = _banner.GetComponent<DraftBanners>();

                        _banner.transform.parent = bannersTemplate.transform.parent;

                        _banner.transform.localPosition = Vector3.zero;
                        _banner.transform.localScale = Vector3.one;
                        _banner.transform.localRotation = Quaternion.identity;

                        bannersList.Add( _DraftBanner );

                        // Appending each copy's counters keeps badge index i matched to
                        // position_id i + 1.
                        DraftCountAcessArray = DraftCountAcessArray.Concat( _DraftBanner.Counts ).ToArray();
                    }

                    m_draftDataList.Clear();

                    m_draftDataList.AddRange( _DraftGetMsg.Drafts.ToArray() );

                    // Ascending by position_id, for example 3 against 7 gives -4; m_playDraftIndex
                    // and the badge mapping both depend on this order.
                    m_draftDataList.Sort( ( DraftData in_a, DraftData in_b ) =>
                        {
                            return in_a.position_id - in_b.position_id;
                        }
                    );

                    if( _DraftGetMsg.UserItemStacks != null )
                    {
                        //持ってるアイテム
                        m_draftUseItemList.AddRange( _DraftGetMsg.UserItemStacks.ToArray() );
                    }

                    Debug.Log( "<color=lime>Read End : CallbackMessageDraftGet</color>" );

                    // Called with the default group 0 only to refresh the badges.
                    CalcTeamPoint();
                }

                //CT‐ポイント
                Singleton<GrandMenuManager>.Instance.UpdateCtPoint( _DraftGetMsg.IapPoint );

                //Userの値を更新
                Singleton<GameStateManager>.Instance.User.UpdateData( _DraftGetMsg.User );

                Singleton<GrandMenuManager>.Instance.SetCostPointInfo();

                //トップタイトルテキスト
                Singleton<GrandMenuManager>.Instance.TopTitleText = TextDataManagerBase<TextResources>.Change( "DRAFT_TITLE_TOP" );

                // The main menu is built as a coroutine; m_isReadEnd stays false until it
                // completes.
                StartCoroutine( SetupMainMenu() );
            }
        }

        // The screen is faded in and the back key hooked even when no message arrived.
        Singleton<FadeManager>.Instance.FadeIn( 0.5f );

        // Routes the shared menu's back button through OnBackKey, so the same lock and loading
        // checks apply.
        Singleton<GrandMenuManager>.Instance.BackCallback = () =>
        {
            OnBackKey();
        };

        return true;
    }

    //--------------------------------------------------------------
    /** 端末ボタン(物理バック戻るボタン)の動き */
    //--------------------------------------------------------------
    private void OnBackKey()
    {
        // Ignored while a loading indicator is drawn or a play request is pending.
        if( !LoadingManager.IsDrawing && !isLockedBackKey )
        {
            if( isHideOnDraftList )
            {
                Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top );
            }
            else
            {
                // Marks this step change as coming from the back key so BackDraftStep can let the
                // production finish first.
                m_isAndroidBackKey = true;
                BackDraftStep();
            }
        }
    }

    //--------------------------------------------------------------
    /** メインメニュー設定 */
    //--------------------------------------------------------------
    private IEnumerator SetupMainMenu()
    {
        // The menu buttons must exist before clicks are allowed, so m_isReadEnd is set only after
        // this finishes.
        yield return StartCoroutine(m_draftMainMenuGroup.SetupMainMenuButton(m_draftDataList, bannersList));

        // ドラフトメインメニューのセットアップが終わったらボタンを有効可
        m_isReadEnd = true;

        //最後にマラソンミッションでプレイしたドラフトをメインメニューに持ってくる
        if( Singleton<GameStateManager>.Instance.initDraftId > 0 )
        {
            var initDraftId = Singleton<GameStateManager>.Instance.initDraftId;
            // Looks up the draft by draft_group_id and keeps its position in the sorted list,
            // since m_playDraftIndex is that index.
            var initDraftData = m_draftDataList.Select((data, index) => new { index, data }).FirstOrDefault(n => n.data.draft_group_id == Singleton<GameStateManager>.Instance.initDraftId);

            //一応初期化
            Singleton<GameStateManager>.Instance.initDraftId = 0;

            // initDraftId has already been reset to 0 above, so a missing draft or an empty player
            // list is reported once and not retried.
            if (initDraftData == null)
            {
                Debug.LogWarning("ドラフトが存在しません : " + initDraftId);

                yield break;
            }
            if (initDraftData.data.players == null)
            {
                Debug.LogWarning("排出選手が存在しません : " + initDraftId);

                yield break;
            }

            // The same setup as a menu click: select the draft, load its players, reset the cursor
            // and news button, then open preparation.
            m_playDraftIndex = initDraftData.index;

            var drafData = m_draftDataList[m_playDraftIndex];
            isHideOnDraftList = drafData.IsHideOnDraftList();

            m_draftViewPlayersList.AddRange(drafData.players);

            m_draftPreparationGroup.Init();

            // The cursor starts at 0 and ranges over the loaded player ids.
            m_modelCursolIndex.SetCursol(0, 0, m_draftViewPlayersList.Count, false);

            SetupDraftNewsButton();

            //ステップで分岐
            StepChange(eDraftState.DRAFT_Preparation);
        }
    }

    //--------------------------------------------------------------
    /** メッセージ通信成功時のコールバック関数 */
    //--------------------------------------------------------------
    public bool CallbackMessageDraftPlay( Message in_msg )
    {
        // Released first, so the back key works again even if no message arrived.
        isLockedBackKey = false;

        if( in_msg != null )
        {
            MessageDraftPlay _Msg = in_msg as MessageDraftPlay;

            if( _Msg != null )
            {
                m_getPlayerIndexList.Clear();
                m_getNewPlayerFlagList.Clear();

                // Drawn players are copied in order, and a parallel new flag is built for each
                // one.
                for( int _i = 0; _i < _Msg.LeveledPlayers.Count; _i++ )
                {
                    m_getPlayerIndexList.Add( _Msg.LeveledPlayers[_i] );

                    PlayerData _playerData = Players.Get( m_getPlayerIndexList[_i].player_id );

                    //新規獲得だったらフラグ
                    bool _isNew = true;
                    // A drawn player counts as new unless an owned player has the same
                    // same_player_id and rarity_id; this must run before UserPlayers is replaced
                    // below, or every drawn player would appear owned.
                    foreach( var playerData in Singleton<GameStateManager>.Instance.UserPlayers.Value )
                    {
                        var data = Players.Get( playerData.player_id );
                        if( _playerData.same_player_id == data.same_player_id && _playerData.rarity_id == data.rarity_id )
                        {
                            _isNew = false;
                            break;
                        }
                    }
                    m_getNewPlayerFlagList.Add( _isNew );
                }

                //靴のデータをセットしておく
                foreach(var getUserPlayer in _Msg.UserPlayers)
                {
                    // Each incoming player entry takes its shoes_data from the stored entry with
                    // the same user_player_id, before the stored list is replaced.
                    var updateData = getUserPlayer;
                    foreach(var exitsUserPlayer in Singleton<GameStateManager>.Instance.UserPlayers.Value)
                    {
                        if( updateData.user_player_id != exitsUserPlayer.user_player_id ) continue;

                        updateData.shoes_data = exitsUserPlayer.shoes_data;
                    }
                }

                // The stored player list is replaced wholesale by the server's list.
                Singleton<GameStateManager>.Instance.UserPlayers.Value.Clear();

                Singleton<GameStateManager>.Instance.UserPlayers.Value.AddRange( _Msg.UserPlayers.ToArray() );

                // Checked against the draft list from before this reply, since the list is
                // replaced only further down.
                if( m_draftDataList[m_playDraftIndex].payment_type == DraftPaymentType.IapPoint )
                {
                    //課金
                    FB.AppEvents.LogEvent("Spent Credit",
                                null,
                                new Dictionary<string, object>(){
                                    { "Draft Group ID", m_draftDataList[m_playDraftIndex].draft_group_id },
                                });

                    Singleton<GrandMenuManager>.Instance.UpdateCtPoint( _Msg.IapPoint );
                }

                //Userの値を更新
                Singleton<GameStateManager>.Instance.User.UpdateData( _Msg.User );

                Singleton<GrandMenuManager>.Instance.SetCostPointInfo();

                m_draftDataList.Clear();

                m_draftDataList.AddRange( _Msg.Drafts.ToArray() );

                m_draftDataList.Sort( ( DraftData in_a, DraftData in_b ) =>
                    {
                        return in_a.position_id - in_b.position_id;
                    }
                );

                // m_playDraftIndex, chosen before the request, is applied to the refreshed list,
                // which is sorted the same way as when it was chosen.
                DraftData _PlayData = m_draftDataList[m_playDraftIndex];

                m_draftViewPlayersList.Clear();

                m_draftViewPlayersList.AddRange( _PlayData.players );

                m_draftUseItemList.Clear();

                if( _Msg.UserItemStacks != null )
                {
                    m_draftUseItemList.AddRange( _Msg.UserItemStacks.ToArray() );
                }

                m_getItemIndexList.Clear();

                // Any bonus items raise the flag that makes the result step show the bonus dialog
                // before anything else.
                if( _Msg.Add_bonuses != null && _Msg.Add_bonuses.Count > 0 )   //ステップアップ用だけど日替わりでも使えるよ
                {
                    for( int _i = 0; _i < _Msg.Add_bonuses.Count; _i++ )
                    {
                        m_getItemIndexList.Add( _Msg.Add_bonuses[_i] );
                    }

                    isPopupItemBonusWindow = true;
                }

                Debug.Log( "<color=lime>CTPoint = " + _Msg.IapPoint + "</color>" );

                // The server value 0 maps to INSIDE, 1 to FOR_DELIVERYBOX and -1 to NOT_STATE.
                m_getPlayerPattern = ( eDraftResultState)_Msg.DraftResult;

                // Refreshes the badges so the counts reflect the play just made.
                CalcTeamPoint();

                // The menu buttons are rebuilt in the background while the production starts.
                StartCoroutine( m_draftMainMenuGroup.SetupMainMenuButton( m_draftDataList, bannersList ) );

                //ステップで分岐
                StepChange( eDraftState.DRAFT_Production );
            }
        }

        return true;
    }

    //--------------------------------------------------------------
    /** エラー */
    //--------------------------------------------------------------
    public bool CallbackMessageDraftPlayError( Message in_msg, ErrorType in_errorType, StatusCode in_statusCode )
    {
        isLockedBackKey = false;

        // Codes that show a dialog return true; UNKOWN_PAYMENT_TYPE, INVALID_REQUEST_PLAY_CNT and
        // any unlisted code fall through to return false.
        switch ( in_statusCode )
        {
        case StatusCode.INVALID_DRAFT_GROUP:
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "COMMON_DIALOG_ERROR" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_LIMITED_SOLDOUT_MESSAGE_TIME" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                         Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top );
                                     },
                                     null
                                     );
            return true;

        case StatusCode.INVALID_REQUEST_PRICE:
            //値段が変更されてる
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_ERROR_PRICECHANGE_SUBJECT" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_ERROR_PRICECHANGE_MESSAGE" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                     },
                                     null
                                     );
            return true;

        // No dialog is shown here; the method returns false.
        case StatusCode.UNKOWN_PAYMENT_TYPE:
            break;

        //ポイント不足/チケット不足
        case StatusCode.NOT_ENOUGH_POINT:
            NotEnoughPoint();
            return true;
        case StatusCode.INVALID_REQUEST_PLAY_CNT:
            //複数プレイの数がオーバーしてる
            break;

        case StatusCode.INVALID_REQUEST_STEP:
            //ステップアップしてたのに巻き戻し？？
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "COMMON_DIALOG_ERROR" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_STEPUP_ERROR_RESET" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                         Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top );
                                     },
                                     null
                                     );

            return true;
        case StatusCode.LIMIT_LOCAL_DRAFT_COUNT:
            //回数制限で引けない
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "COMMON_DIALOG_ERROR" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_LIMITED_CANT_MORE_DRAFT" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                     },
                                     null
                                     );
            return true;
        case StatusCode.INVALID_NEWCOMER_USER:
            //期間無制限なのに新規じゃない
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "COMMON_DIALOG_ERROR" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_LIMITED_SOLDOUT_MESSAGE_TIME" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                         Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top );
                                     },
                                     null
                                     );
            return true;
        case StatusCode.LIMIT_GLOBAL_DRAFT_COUNT:
            //回数制限で、回数付き限定ガチャで引けない
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "COMMON_DIALOG_ERROR" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_LIMITED_SOLDOUT_MESSAGE_COUNT" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                         Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top );
                                     },
                                     null
                                     );
            return true;
        case StatusCode.INVALID_DRAFT_LIMIT_TYPE:
            //限定条件が変わって誰も引けない
            DialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          DialogParam.WINDOW_ANIM.ALL,
                                          TextDataManagerBase<TextResources>.Change( "COMMON_DIALOG_ERROR" ),
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_LIMITED_CONDITION_CHANGE_MESSAGE" ),
                                     () =>
                                     {
                                         DialogManager.Instance.Exit();
                                         Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top );
                                     },
                                     null
                                     );
            return true;
        }

        // Reached for codes this handler does not show a dialog for.
        return false;
    }
    //ポイントが足りないときに呼ぶ
    private void NotEnoughPoint()
    {
        // Records an insufficient-balance analytics event before the dialog appears.
        SwrveComponent.Instance.SDK.NamedEvent("draft.insufficient");

        // Paid currency gets a two-button dialog whose right button opens the shop; team points
        // and tickets get a single OK button; any other payment type shows nothing.
        switch ( m_draftDataList[m_playDraftIndex].payment_type )
        {
        case DraftPaymentType.IapPoint:
            SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_ERROR_MESSAGE_NONE_CT_POINT" ),
                                     () =>
                                     {
                                         SimpleDialogManager.Instance.Exit();
                                         Singleton<GameStateManager>.Instance.GotoScene( GameScene.Shop );
                                     },
                                     () =>
                                     {
                                         SimpleDialogManager.Instance.Exit();
                                     }
                                     );
            SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change( "COMMON_BUTTON_BUY" ) );
            SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.LEFT, TextDataManagerBase<TextResources>.Change( "COMMON_BUTTON_CANCEL" ) );
            break;

        // The button text is set after PopUp, so it overrides whatever default text the dialog
        // shows.
        case DraftPaymentType.TeamPoint:
            SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                          TextDataManagerBase<TextResources>.Change( "DRAFT_ERROR_MESSAGE_NONE_TEAM_POINT" ),
                                     () =>
                                     {
                                         SimpleDialogManager.Instance.Exit();
                                     }, null
                                     );
            SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change( "COMMON_BUTTON_OK" ) );
            break;
        case DraftPaymentType.Ticket:
            SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                                TextDataManagerBase<TextResources>.Change( "DRAFT_ERROR_MESSAGE_NONE_TICKET" ),
                                          () =>
                                          {
                                              SimpleDialogManager.Instance.Exit();
                                          }, null
                                          );
            SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change( "COMMON_BUTTON_OK" ) );
            break;
        }
    }

    // メインメニュー選択コールバック
    #region 

    /******************************************************************/
    /// <summary>メインメニュのグループ内「ボタン」クリック</summary>
    /******************************************************************/
    public void OnClickMainMenuGroupButton()
    {
        //まだ読み込み完了していなければスキップ
        if( m_isReadEnd == false ) return;


        // Cleared first because ClickMainMenuGroupButton appends the chosen draft's players into
        // this list.
        m_draftViewPlayersList.Clear();
        // Sets m_playDraftIndex through ref; -1 means no usable draft was chosen and the click is
        // dropped.
        m_draftMainMenuGroup.ClickMainMenuGroupButton(m_draftDataList, ref m_playDraftIndex, m_draftViewPlayersList);

        //異常値で返却
        if ( m_playDraftIndex == -1 )
        {
            return;
        }

        //削除
        m_draftPreparationGroup.Init();

        //カーソル初期化
        m_modelCursolIndex.SetCursol( 0, 0, m_draftViewPlayersList.Count, false );

        SetupDraftNewsButton();

        //ステップで分岐
        StepChange( eDraftState.DRAFT_Preparation );
    }

    /// <summary>
    /// Looks up GameConstants under the draft's name_key followed by "_URL"; the button shows only
    /// when that constant exists and its value is not "0".
    /// </summary>
    private void SetupDraftNewsButton()
    {
        var drawData = m_draftDataList[m_playDraftIndex];
        draft_news_url = "xxx";

        var urlData = GameConstants.Get(drawData.name_key + "_URL");
        if(urlData != null)
        {
            draft_news_url = urlData.stringValue;
        }

        WebViewButton.gameObject.SetActive(urlData != null && draft_news_url != "0");


        // Step-up drafts move the button and shrink it to 0.75 scale.
        if(drawData.IsStepUpDraft())
        {
            WebViewButton.transform.localPosition = DRAFT_NEWS_BUTTON_POS_STEPUP;
            WebViewButton.transform.localScale = DRAFT_NEWS_BUTTON_SCALE_STEPUP;
        }
        else
        {
            WebViewButton.transform.localPosition = DRAFT_NEWS_BUTTON_POS_NORMAL;
            WebViewButton.transform.localScale = DRAFT_NEWS_BUTTON_SCALE_NORMAL;
        }

        Debug.Log("draft_news_url:" + draft_news_url);
    }

    #endregion

    /// <summary>課金タイプにより異なるポイント取得</summary>
    private int GetUseDraftPoint(int in_useItemId)
    {
        // Returns the balance that pays for the selected draft: paid points, team points, or the
        // owned count of the ticket item; an unmatched ticket id, an id of 0 or any other payment
        // type gives 0.
        switch (m_draftDataList[m_playDraftIndex].payment_type)
        {
        case DraftPaymentType.IapPoint:
            return Singleton<GameStateManager>.Instance.IapPoint;

        case DraftPaymentType.TeamPoint:
            return Singleton<GameStateManager>.Instance.User.Value.team_point;

        case DraftPaymentType.Ticket:
            if (in_useItemId != 0)
            {
                for (int _i = 0; _i < m_draftUseItemList.Count; _i++)
                {
                    Debug.Log("<color=lime>" + m_draftUseItemList[ _i ].cnt + "</color>");

                    if (in_useItemId == m_draftUseItemList[_i].item_id)
                    {
                        Debug.Log("<color=lime>" + m_draftUseItemList[ _i ].cnt + "</color>");

                        return m_draftUseItemList[_i].cnt;
                    }
                }
            }
            break;
        }

        return 0;
    }

    /******************************************************************/
    /// <summary>ドラフトプレイ</summary>
    /******************************************************************/
    private void DraftPlay()
    {
        // Cleared so the production step ends normally unless the back key is pressed again.
        m_isAndroidBackKey = false;

        string _BtnName = m_draftButtonName;

        // The play kind is the number after the first underscore in the button name; for example a
        // name of "Play_1" yields 1.
        int _ButtonNo = int.Parse( _BtnName.Split( '_' )[1] );

        bool _IsPlay = false;

        if( _ButtonNo == 0 )
        {
            //１回
            _IsPlay = true;
        }
        else if( _ButtonNo == 1 )
        {
            //10回
            _IsPlay = true;
        }

        // Button numbers 0, 1 and 99 request a play; any other number still passes the balance
        // check below but sends nothing.
        if( _ButtonNo == 99 )
        {
            //トップメニュ
            _IsPlay = true;
        }

        // No draft selected: the tutorial path is re-entered if it was active, otherwise nothing
        // happens.
        if( m_playDraftIndex <= -1 )
        {
            //なんかの事故でドラフトガチャを選択してない場合
            if(  m_isTutorialCheck ==  true ) OnTutorialCheck();
            return;
        }

        // A real play is being attempted, so the tutorial path is no longer in effect.
        m_isTutorialCheck = false;

        //チェック
        int _UseDraftPoint = GetUseDraftPoint(
            m_draftDataList[m_playDraftIndex].payment_type == DraftPaymentType.Ticket ?
            m_draftDataList[m_playDraftIndex].payment_item_id : 0
        );

        int _DraftPrice = m_draftDataList[m_playDraftIndex].price;

        //ポイント不足
        if( _UseDraftPoint < _DraftPrice && m_draftDataList[ m_playDraftIndex ].campaign_status != CampaignStatus.DayOnceFree )
        {
            // The balance is compared with a single play's price; a draft whose campaign status is
            // DayOnceFree skips this check.
            NotEnoughPoint();
            _IsPlay = false;
            return;
        }



        if( _IsPlay == true )
        {
            // A detail panel left open from an earlier result is reset and hidden before the new
            // draw.
            if( PlayerDetailsObj != null && PlayerDetailsObj.activeSelf == true )
            {
                PlayerDetailsObj.GetComponent<PlayerDetail>().Reset();
                PlayerDetailsObj.SetActive( false );
            }

            //遊んだドラフト回数を増やす
            SaveDataManager.Data.draftCount++;
            // The local play count is saved before the request is sent, so it counts attempts
            // rather than successful plays.
            SaveDataManager.Instance.Save();

            //排出された選手の人数の領域を確保しておく
            m_getPlayerIndexList.Clear();

            MessageDraftPlay _Message = new MessageDraftPlay(
                CallbackMessageDraftPlay,
                CallbackMessageDraftPlayError
                );

            _Message.DraftGroupId = m_draftDataList[m_playDraftIndex].draft_group_id;

            //課金タイプ
            _Message.PaymentType = m_draftDataList[m_playDraftIndex].payment_type;

            //使用するアイテムID
            if(m_draftDataList[m_playDraftIndex].payment_type == DraftPaymentType.Ticket)
            {
                _Message.UseItemId = m_draftDataList[m_playDraftIndex].payment_item_id;
            }
            else
            {
                //こっちは0でおｋ
                _Message.UseItemId = 0;
            }

            //回数
            if ( m_draftDataList[ m_playDraftIndex ].payment_type == DraftPaymentType.TeamPoint && _ButtonNo == 1 )  //チームポイント付き
            {
                // Team-point drafts pressed with button 1 play several times: if CalcTeamPoint
                // returns 4 for this group and price is 100, PlayCnt is 4 and Price is 400; the
                // count is capped at 10.
                var _TempPlayCount = CalcTeamPoint( m_draftDataList[ m_playDraftIndex ].draft_group_id );

                _TempPlayCount = _TempPlayCount <= 10 ? _TempPlayCount : 10;

                _Message.PlayCnt = _TempPlayCount;

                _Message.Price = m_draftDataList[ m_playDraftIndex ].price * _TempPlayCount;
            }
            else
            {
                _Message.PlayCnt = 1;

                _Message.Price = m_draftDataList[ m_playDraftIndex ].price;
            }

            //ステップ数
            _Message.Step = m_draftDataList[m_playDraftIndex].step;

            //限定条件タイプ
            _Message.LimitType = (int)m_draftDataList[ m_playDraftIndex ].limit_type;
            // Stored for the bonus dialog, which needs the step that was just played after the
            // draft list has been refreshed.
            lastDraftPlayPositionId = m_draftDataList[ m_playDraftIndex ].position_id;
            lastDraftPlayStep = m_draftDataList[ m_playDraftIndex ].step;

            // Lets the coming result step build its detail or list once more.
            isReadyResultDialog = false;
            _Message.Send();
        }
    }

    /// <summary>
    /// Blocked while a model move is running so a play cannot start mid-tween.
    /// </summary>
    public void OnClickDraftPlay()
    {
        if( m_isMoveFinish == false || m_isArrowButtonPush == true )
        {
            return;
        }

        // UIButton.current is only meaningful during a button's click callback, so the name is
        // captured immediately.
        m_draftButtonName = UIButton.current.name;

        if (m_draftResultList != null)
        {
            m_draftResultList.Reset();
            m_draftResultList.Active = false;
        }

        DraftPlay();
    }

    public void OnClickFund()
    {
        CTWebView.Instance.LoadUrl( Network.NetworkDefine.UrlFms );
        CTWebView.Instance.Show();
    }

    public void OnClickHistory()
    {
        if ( m_isReadEnd == false )
        {
            return;
        }

        //ステップで分岐
        StepChange( eDraftState.DRAFT_History );
    }

    /// <summary>
    /// Advances from a result screen: it shows a pending bonus dialog first, otherwise fades back
    /// to the preparation step.
    /// </summary>
    public void OnResultTap()
    {
        if (m_eDraftState != eDraftState.DRAFT_Result && m_eDraftState != eDraftState.DRAFT_Multy_Result)
        {
            return;
        }

        // In the multi result, taps count only while the list is visible, not while a single
        // player's detail is open.
        if (m_eDraftState == eDraftState.DRAFT_Multy_Result && m_draftResultList.Active == false)
        {
            return;
        }

        Debug.Log( "<color=cyan>OnResultTap!!!</color>" );

        // Converts each bonus into the dialog's item data; the dialog's close action clears the
        // flag through OnClickItemDropWindow.
        if( isPopupItemBonusWindow == true )
        {
            List<BonusItemData> _BuffItemList = new List<BonusItemData>();

            for( int _i = 0; _i < m_getItemIndexList.Count; _i++ )
            {
                BonusItemData _TempItemData = new BonusItemData ( m_getItemIndexList[ _i ].item_id, m_getItemIndexList[ _i ].player_id, m_getItemIndexList[ _i ].cnt );

                _BuffItemList.Add( _TempItemData );
            }

            string _DialogTitle = string.Empty;
            string _DialogMessege = string.Empty;

            // A step-up play builds its text from the recorded step; other plays use the generic
            // bonus title and message.
            if (lastDraftPlayStep > 0)
            {
                _DialogTitle = TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_MAIN_TITLE");
                _DialogMessege += string.Format( TextDataManagerBase<TextResources>.Change( "DRAFT_STEPUP_END_OF_STEP" ), lastDraftPlayStep );
                _DialogMessege += "\n";

                if( _BuffItemList != null && _BuffItemList.Count > 0 )
                {
                    _DialogMessege += TextDataManagerBase<TextResources>.Change( "DRAFT_STEPUP_STEP_BONUS" );
                    _DialogMessege += "\n";
                }

                // The entry is found by the recorded position in the refreshed list, so its step
                // already reflects the play.
                var findData = m_draftDataList.FirstOrDefault(n => n.position_id == this.lastDraftPlayPositionId);
                if (findData != null && findData.IsStepUpDraft())
                {
                    _DialogMessege += "\n";
                    // Example: after playing step 2, a refreshed step of 3 gives the NEXT_STEP
                    // text formatted with 3, a refreshed step of 1 gives FINAL_STEP, and a
                    // refreshed step equal to the played one gives LOOP_STEP.
                    if (findData.step == 1)
                    {
                        _DialogMessege += TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_FINAL_STEP");
                    }
                    else if (lastDraftPlayStep == findData.step)
                    {
                        _DialogMessege += string.Format(TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_LOOP_STEP"), findData.step);
                    }
                    else
                    {
                        _DialogMessege += string.Format(TextDataManagerBase<TextResources>.Change("DRAFT_STEPUP_NEXT_STEP"), findData.step);
                    }
                }
            }
            else
            {
                _DialogTitle = TextDataManagerBase<TextResources>.Change( "DRAFT_BONUS_TITLE" );
                _DialogMessege = TextDataManagerBase<TextResources>.Change( "DRAFT_BONUS_MESSAGE" );

            }

            // The dialog opens with a scale tween, and the method returns so no step change
            // happens while it is shown.
            mDraftBonusDialog.gameObject.SetActive( true );
            mDraftBonusDialog.SetGridSorting( UIGrid.Sorting.Alphabetic );
            mDraftBonusDialog.Initial( _BuffItemList, _DialogTitle, _DialogMessege, () =>
                {
                    OnClickItemDropWindow();
                }
            );
            mDraftBonusDialog.PlayForwardScale();
            
            return;
        }

        //ダイアログ演出へ戻る
        Singleton<FadeManager>.Instance.FadeOut( 0.35f, () =>
        {
            // The cursor is put back on the first player before the preparation step rebuilds its
            // model.
            m_modelCursolIndex.Index = 0;

            StepChange( eDraftState.DRAFT_Preparation );

            Singleton<FadeManager>.Instance.FadeIn( 0.35f );
        }, false );
    }

#region ステップ遷移

    /******************************************************************/
    /// <summary>演出を終えて結果画面へとステップ遷移する</summary>
    /******************************************************************/
    private void StepChange( eDraftState in_eDraftStep, bool in_isInit = true )
    {
        // The step and the title change even when in_isInit is false; in that case models and
        // groups are left untouched.
        m_eDraftState = in_eDraftStep;

        Singleton<GrandMenuManager>.Instance.TopTitleText = TextDataManagerBase<TextResources>.Change( "DRAFT_TITLE_TOP" );

        if ( in_isInit == false )
        {
            return;
        }

        // Any browsing models are removed on every full step change; the preparation step
        // recreates one if needed.
        DestroyObject( m_playerModel );
        DestroyObject( m_nextPlayerModel );

        m_draftMainMenuGroup.StepChange( in_eDraftStep, m_draftDataList );
        // With no draft selected the price passed is 0, so m_draftDataList is not indexed with -1.
        m_draftPreparationGroup.StepChange( in_eDraftStep
                                            , m_playDraftIndex
                                            , ( m_playDraftIndex != -1 ? m_draftDataList[m_playDraftIndex].price : 0 )
                                            , m_draftDataList
                                            , m_draftUseItemList
                                            , m_modelCursolIndex);
        m_draftProductionGroup.StepChange( in_eDraftStep );
        m_draftResultGroup.StepChange( in_eDraftStep );

        PlayerData _player = null;

        switch ( in_eDraftStep )
        {
        case eDraftState.DRAFT_MainMenu:
            HistoryGroupObj.gameObject.SetActive( false );
            break;

        case eDraftState.DRAFT_Preparation:
            // Step-up drafts show no browsing model; other drafts create one for the player at the
            // cursor.
            if (m_draftDataList[m_playDraftIndex].IsStepUpDraft() == false)
            {
                LoadingManager.Instance.ShortLoadingDraw();

                // The cursor index must be within m_draftViewPlayersList, which is why callers set
                // the cursor over that list before switching here.
                int _PlayerId = m_draftViewPlayersList[ m_modelCursolIndex.Index ];

                _player = Players.Get( _PlayerId );

                if( _player == null )
                {
                    Debug.LogError( "選手 : " + _PlayerId + "がいません");
                    return;
                }

                //モデルを作成
                StartCoroutine( CreatePlayer(
                    m_draftViewPlayersList[m_modelCursolIndex.Index],
                    _player.uniform_number,
                    _player.original_team_id
                ) );

                m_draftPreparationGroup.SetPlayerData( _player );
            }

            m_draftPreparationGroup.ChangeText( m_draftDataList, m_playDraftIndex );

            //ドラフト履歴
            HistoryGroupObj.gameObject.SetActive( false );
            break;

        case eDraftState.DRAFT_Production:
            // Clears any move state left over from browsing, so input is not stuck once the
            // production ends.
            m_isMoveFinish = true;
            m_isArrowButtonPush = false;
            m_isAimationEnd = 0;

            HistoryGroupObj.gameObject.SetActive( false );

            // Resolves each drawn entry to its player data, in draw order, for the production.
            PlayerData[] _PlayerList = new PlayerData[m_getPlayerIndexList.Count];

            for( int _i = 0; _i < m_getPlayerIndexList.Count; _i++ )
            {
                _PlayerList[_i] = Players.Get( m_getPlayerIndexList[_i].player_id );
            }

            m_draftPreparationGroup.PreparationCameraOff();

            //演出生成
            StartCoroutine( m_draftProductionGroup.Initial(this,
                                                           _PlayerList,
                                                           IsChargePointDraftType()
                                                          ) );
            // The production group is given this scene and calls back into it; whether it is a
            // paid-point draw is decided by IsChargePointDraftType.
            break;

        case eDraftState.DRAFT_Result:
            // The rating prompt appears at most once: only when not yet asked, both constants
            // exist, the rating constant is positive and some drawn player's rarity is at least
            // DRAFT_PLAYER_HIGH_RARITY.
            if (Singleton<GameStateManager>.Instance.AskedForRating == false
                && GameConstants.ContainsId("ASK_FOR_RATING_ANDROID")
                && GameConstants.Get("ASK_FOR_RATING_ANDROID").intValue > 0
                && GameConstants.ContainsId("DRAFT_PLAYER_HIGH_RARITY")
                )
            {
                var highRarity = GameConstants.Get("DRAFT_PLAYER_HIGH_RARITY").intValue;

                foreach (var player in m_getPlayerIndexList)
                {
                    var data = Players.Get(player.player_id);
                    if (highRarity <= Rarities.Get(data.rarity_id).rarity)
                    {
                        // Set before the dialog opens and on the first qualifying player, so the
                        // prompt shows once even when several players qualify.
                        Singleton<GameStateManager>.Instance.AskedForRating = true;

                        //高レアリティを引いたらレート誘導ダイアログ表示
                        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO,
                            TextDataManagerBase<TextResources>.Change("DRAFT_DIALOG_ASK_FOR_RATING"),
                            () =>
                            {
                                SimpleDialogManager.Instance.Exit();
                                Application.OpenURL(Network.NetworkDefine.UrlStore);
                            },
                            () =>
                            {
                                SimpleDialogManager.Instance.Exit();
                            }
                        );
                        break;
                    }
                }
            }

            //結果BGM
            SoundManager.instance.PlayBgm( 1, true );

            // A single draw shows one detail panel directly; larger draws show the list.
            if (m_getPlayerIndexList.Count == 1)
            {
                // One-shot handler, so each entry into this step adds exactly one tap listener.
                EventDelegate.Add( m_draftResultGroup.EventOnClick, OnResultTap, true );
                _player = Players.Get(m_getPlayerIndexList[0].player_id);

                //ドラフト履歴
                HistoryGroupObj.gameObject.SetActive( false );

                PlayerDetail detail = null;

                // The detail panel is instantiated once under the result group and reused by later
                // draws.
                if( PlayerDetailsObj == null )
                {
                    PlayerDetailsObj = Instantiate( PlayerDetailsPrefab ) as GameObject;
                    PlayerDetailsObj.transform.parent = m_draftResultGroup.gameObject.transform;
                    PlayerDetailsObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

                    detail = PlayerDetailsObj.GetComponent<PlayerDetail>();
                }

                // The slide-in and detail setup run only the first time this step is entered for a
                // draw.
                if( PlayerDetailsObj != null && isReadyResultDialog == false )
                {
                    PlayerDetailsObj.SetActive( true );

                    if( detail == null )
                    {
                        detail = PlayerDetailsObj.GetComponent<PlayerDetail>();
                    }

                    //新規獲得アイコン
                    detail.NewIconActive = m_getNewPlayerFlagList[0];

                    // The tween is created once; its start is the panel's view width on x, so the
                    // detail slides in from that offset to x 0.
                    if( TwPlayerDetailPos == null )
                    {
                        TwPlayerDetailPos = PlayerDetailsObj.AddComponent<TweenPosition>();

                        TwPlayerDetailPos.from = new Vector3( 0.0f, 190, 0.0f );
                        TwPlayerDetailPos.enabled = false;
                        TwPlayerDetailPos.from = new Vector3( ResultPanel.GetViewSize().x, 0, 0 );
                        TwPlayerDetailPos.to = new Vector3(0, transform.localPosition.y);
                        TwPlayerDetailPos.duration = 0.3f;
                        TwPlayerDetailPos.style = UITweener.Style.Once;
                    }

                    //Tween再生後の演出へ
                    EventDelegate.Add( TwPlayerDetailPos.onFinished, () =>
                        {
                            // A fresh user-player record with the drawn level and zero experience
                            // is passed to the detail panel, so the shown values are those of the
                            // draw.
                            UserPlayerData _Data = new UserPlayerData();

                            _Data.CopyFrom(_player);
                            _Data.level = m_getPlayerIndexList[0].level;

                            _Data.exp = 0;

                            //演出開始
                            StartCoroutine( detail.Init(
                                (int)ResultPanel.GetViewSize().x,
                                null,
                                _Data,
                                true,
                                true,
                                0,
                                null,
                                null
                            ) );
                        }
                    , true );

                    TwPlayerDetailPos.PlayForward();
                    // Marks this draw's result as prepared so a later re-entry skips the slide.
                    isReadyResultDialog = true;
                }
            }
            else
            {
                // Switching to the multi state here means later taps and back presses use the list
                // rules.
                m_draftResultList.Active = true;

                m_eDraftState = eDraftState.DRAFT_Multy_Result;

                m_draftResultList.Open(m_draftDataList[m_playDraftIndex].name_key);

                // For FOR_DELIVERYBOX results the list is told to draw its popup.
                if( m_getPlayerPattern == eDraftResultState.FOR_DELIVERYBOX )
                {
                    m_draftResultList.IsDrawPopup = true;
                }

                //ドロップボーナスが存在する場合は画面タップ無効
                if (isPopupItemBonusWindow == true)
                {
                    // With a bonus pending, the bonus dialog is shown before the list is filled;
                    // closing it re-enters this step through OnTweenFinished with the flag clear,
                    // and that pass fills the list.
                    OnResultTap();
                    return;
                }

                // Filled only once per draw; returning from a detail re-enters this step and
                // reuses the same list.
                if( isReadyResultDialog == false )
                {
                    m_draftResultList.Reset();

                    //リストにデータを入れる
                    m_draftResultList.SetupData(m_getPlayerIndexList.ToArray(), ( int index ) =>
                    {

                        //リストタップ時に呼ばれるコールバック
                        _player = Players.Get( m_getPlayerIndexList[index].player_id );

                        //ドラフト履歴
                        HistoryGroupObj.gameObject.SetActive( false );

                        PlayerDetail detail = null;

                        if( PlayerDetailsObj == null )
                        {
                            PlayerDetailsObj = Instantiate( PlayerDetailsPrefab ) as GameObject;
                            PlayerDetailsObj.transform.parent = m_draftResultGroup.gameObject.transform;
                            PlayerDetailsObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

                            detail = PlayerDetailsObj.GetComponent<PlayerDetail>();
                        }

                        if( PlayerDetailsObj != null )
                        {
                            PlayerDetailsObj.SetActive( true );

                            if( detail == null )
                            {
                                detail = PlayerDetailsObj.GetComponent<PlayerDetail>();
                            }

                            //新規獲得アイコン
                            detail.NewIconActive = m_getNewPlayerFlagList[index];

                            if ( TwPlayerDetailPos == null )
                            {
                                TwPlayerDetailPos = PlayerDetailsObj.AddComponent<TweenPosition>();

                                TwPlayerDetailPos.from = new Vector3(0.0f, 190, 0.0f);

                                TwPlayerDetailPos.enabled = false;
                                TwPlayerDetailPos.from = new Vector3(ResultPanel.GetViewSize().x, 0, 0);
                                TwPlayerDetailPos.to = new Vector3(0, transform.localPosition.y);
                                TwPlayerDetailPos.duration = 0.35f;
                                TwPlayerDetailPos.style = UITweener.Style.Once;
                            }
                            else
                            {
                                // When reused, the tween is rewound so it plays again from its
                                // starting position.
                                TwPlayerDetailPos.ResetToBeginning();
                            }

                            TwPlayerDetailPos.PlayForward();

                            // One-shot listener registered after PlayForward, run when the slide
                            // finishes to hide the accent and start the detail for the tapped
                            // player.
                            EventDelegate.Add( TwPlayerDetailPos.onFinished, () =>
                                {
                                    m_draftResultGroup._AccentSprite.gameObject.SetActive(false);

                                    //演出用は値をリセットする必要がある
                                    UserPlayerData _Data = new UserPlayerData();

                                    _Data.CopyFrom(_player);
                                    _Data.level = m_getPlayerIndexList[index].level;

                                    _Data.exp = 0;


                                    //演出開始
                                    StartCoroutine( detail.Init(
                                        (int)ResultPanel.GetViewSize().x,
                                        null,
                                        _Data,
                                        true,
                                        true,
                                        0,
                                        null,
                                        null
                                    ) );
                                }
                            , true );
                        }

                        // Hiding the list also makes OnResultTap ignore taps until the list is
                        // shown again.
                        m_draftResultList.Active = false;
                    }
                    , ( OnResultTap ) );

                    isReadyResultDialog = true;
                }

                //テスト
                for( int _i = 0; _i < m_getNewPlayerFlagList.Count; _i++ )
                {
                    Debug.Log( "<color=lime> new = " + m_getNewPlayerFlagList[_i] + "</color>" );
                }
            }

            // Reached by a single draw with bonus items; multi draws have already returned above
            // in that case.
            if ( isPopupItemBonusWindow == true )
            {
                OnResultTap();
                return;
            }

            //ドラフト演出シーンからドラフト結果シーンにステップ遷移したタイミングでダイアログ演出を開始する
            PopupDraftResultDialog();

            break;

        // The history group is shown and filled on each entry.
        case eDraftState.DRAFT_History:
            HistoryGroupObj.gameObject.gameObject.SetActive( true );
            HistoryGroupObj.SetupHistory();
            break;
        }
    }

    /******************************************************************/
    /// <summary>１つ前のステップに戻るボタンを押下時の処理</summary>
    /******************************************************************/
    public void OnBackStep()
    {
        BackDraftStep();
    }

    /******************************************************************/
    /// <summary>１つ前のステップに戻る</summary>
    /******************************************************************/
    public void BackDraftStep()
    {
        // Returns when a loading indicator is drawn or a play request is pending.
        if (LoadingManager.IsDrawing || isLockedBackKey)
        {
            Debug.LogError("Backキーロック中なのにおかしい");
            return;
        }

        // Models are removed only when no move is running, so a finishing tween never targets a
        // destroyed model.
        if (m_isMoveFinish == true && m_isArrowButtonPush == false && m_isAimationEnd == 0)
        {
            DestroyObject(m_playerModel);
            DestroyObject(m_nextPlayerModel);
        }

        switch (m_eDraftState)
        {
        //------ 遷移しません　ドラフト終了なのでトップへ
        case eDraftState.DRAFT_MainMenu:
            // The main menu has no previous step, so back leaves the draft scene.
            Singleton<GameStateManager>.Instance.GotoScene( GameScene.Top, true );
            break;

        //------ メインメニューへ戻る
        case eDraftState.DRAFT_Preparation:
            // Back is ignored while the models are moving.
            if (m_isMoveFinish == true && m_isArrowButtonPush == false && m_isAimationEnd == 0)
            {
                StepChange(eDraftState.DRAFT_MainMenu);
            }
            break;

        //------ 選手の撮影・画像・演出再生中
        case eDraftState.DRAFT_Production:
            // From the back key the production group is asked to finish first, and results open in
            // its callback; the on-screen button switches to results at once.
            if (m_isAndroidBackKey)
            {
                m_draftProductionGroup.OnBackStepFinish(() =>
                {
                    StepChange(eDraftState.DRAFT_Result);
                });
            }
            else
            {
                StepChange(eDraftState.DRAFT_Result);
            }

            // Restores the UI camera's aspect, which is reset after the production.
            CameraSetAspect(false);
            break;

        //------ 演出画面から演出省略で遷移してきた場合は、カード詳細を戻す
        case eDraftState.DRAFT_Result:
            // Back first closes the bonus dialog, then a result dialog, then an open detail panel;
            // anything else is treated as a result tap.
            if(mDraftBonusDialog.gameObject.activeSelf)
            {
                OnClickItemDropWindow();
                break;
            }

            // ドラフト（ガチャダイアログ演出）
            if (m_draftResultGroup.IsActive)
            {
                m_draftResultGroup.CallCloseDialog();
                break;
            }

            // ガチャー演出　（ガイダンスダイアログ演出）
            {
            // A fully built detail with no bonus pending is reset and faded out, returning to the
            // main menu.
            if (PlayerDetailsObj != null && PlayerDetailsObj.activeSelf == true
                && PlayerDetailsObj.GetComponent<PlayerDetail>().IsCreateEnd && isPopupItemBonusWindow == false)
            {
                PlayerDetailsObj.GetComponent<PlayerDetail>().Reset();
                Singleton<FadeManager>.Instance.FadeOut( 0.3f, () =>
                    {
                        PlayerDetailsObj.SetActive( false );

                        StepChange( eDraftState.DRAFT_MainMenu );

                        Singleton<FadeManager>.Instance.FadeIn( 0.3f );
                    }
                    , false );

            }
            else
            {
                OnResultTap();
            }
            }
            break;

        //------ 演出画面から演出省略で遷移してきた場合は、カード詳細を戻す
        case eDraftState.DRAFT_Multy_Result:
            if(mDraftBonusDialog.gameObject.activeSelf)
            {
                OnClickItemDropWindow();
                return;
            }

            // ドラフト１０連（ガチャダイアログ演出）
            if (m_draftResultGroup.IsActive)
            {
                //１０連専用リストのダイアログ演出を省略させる
                m_draftResultGroup.CallCloseDialog(m_draftResultList.ListNotAnimation);
            }
            else
            {
                // ガチャー演出　（ガイダンスダイアログ演出）
                if (PlayerDetailsObj != null && PlayerDetailsObj.activeSelf == true
                    && PlayerDetailsObj.GetComponent<PlayerDetail>().IsCreateEnd)
                {
                    // Closing a detail in the multi result goes back to DRAFT_Result, which
                    // reopens the list without refilling it because isReadyResultDialog is already
                    // true.
                    PlayerDetailsObj.GetComponent<PlayerDetail>().Reset();

                    Singleton<FadeManager>.Instance.FadeOut( 0.3f, () =>
                        {
                            PlayerDetailsObj.SetActive( false );

                            StepChange( eDraftState.DRAFT_Result );

                            Singleton<FadeManager>.Instance.FadeIn( 0.3f );
                        }
                        , false );
                }
                else
                {
                    OnResultTap();
                }
            }

            break;

        //------ ドラフト履歴
        case eDraftState.DRAFT_History:
            //ボタン　クリック終了関数
            HistoryGroupObj.Kill( () =>
            {
                // The main menu opens only after the history group has finished closing.
                StepChange( eDraftState.DRAFT_MainMenu );
            }
            );
            break;
        }
    }

#endregion

    //--------------------------------------------------------------
    /** 選手の作成（ドラフトの1体） */
    //--------------------------------------------------------------
    private IEnumerator CreatePlayer( int in_playerId, string in_jerseyNumber, int in_uniformNumber, ModelDrawTypes in_modelType = ModelDrawTypes.PlayerModel, int in_moveDir = 0 )
    {
        // None names no slot, so nothing is created.
        if( in_modelType == ModelDrawTypes.None )
        {
            Debug.LogError("不正な in_modelType です : " + in_modelType);
            yield break;
        }

        // The loading indicator stays up until the model is created, then DestroyObj removes it at
        // the end.
        LoadingManager.Instance.ShortLoadingDraw();

        // モデルIDを用意する
        yield return StartCoroutine( CT_ModelManager.Instance.CheckModelDataPlayer( in_playerId, in_uniformNumber ) );

        // モデル生成
        GameObject _Obj = CT_ModelManager.GeneratePlayer( in_playerId, in_uniformNumber, in_jerseyNumber, true );

        // 子供のレイヤーを変更してカメラに映るようにする
        TeamUtility.ChangeLayersChildlen( _Obj, "Model" );


        // The callers pass the player's uniform_number as in_jerseyNumber and original_team_id as
        // in_uniformNumber; only the preparation step parents the model to the viewport with a
        // fixed position, rotation and scale.
        switch( m_eDraftState )
        {
        //アイテム使用で選手一覧集を見てる
        case eDraftState.DRAFT_Preparation:

            //モデル情報
            _Obj.transform.parent = m_draftPreparationGroup.PreparationViewPortObj.transform;

            _Obj.transform.localPosition = new Vector3( -300, -1450, -160 );

            _Obj.transform.localEulerAngles = new Vector3( 0, 155, 0 );

            _Obj.transform.localScale = new Vector3( 900, 900, 900 );

            break;
        }

        //idle_02
        Transform _ts = _Obj.transform.GetChild( 0 );
        // The first child of the generated object is the one that receives the idle animation.
        AnimationControll.ChangeAnim( _ts.gameObject, "idle_02", -Mathf.Infinity, -1, ANI_PLAY_MODE.PLAY );

        // For arrow moves the model's x is set to a side start value; ModelCreateAndMove then sets
        // its tween's from and to x.
        if( in_moveDir != 0 )
        {
            //ボタン位置から生成
            float moveLeft = 240;
            float moveRight = -355;
            _Obj.transform.localPosition = new Vector3( in_moveDir < 0 ? moveRight : moveLeft, _Obj.transform.localPosition.y, _Obj.transform.localPosition.z );
        }

        // Assigning the slot here is what makes the slot checks in ModelCreateAndMove see the new
        // model.
        if( in_modelType == ModelDrawTypes.PlayerModel )
        {
            m_playerModel = _Obj;
        }
        else
        {
            m_nextPlayerModel = _Obj;
        }

        LoadingManager.Instance.DestroyObj();
    }

    //--------------------------------------------------------------
    /** チャージポイントドラフトかどうか */
    //--------------------------------------------------------------
    private bool IsChargePointDraftType()
    {
        // The tutorial check comes first, so m_playDraftIndex is not used while no draft is
        // selected.
        if ( Singleton<GameStateManager>.Instance.IsFinishTutorial == false )
        {
            return false;
        }

        return ( m_draftDataList[ m_playDraftIndex ].payment_type == DraftPaymentType.IapPoint );
    }

    //--------------------
    /* ダイアログ演出開始 */
    //--------------------
    private void PopupDraftResultDialog()
    {
        // The dialog is raised from CheckSNS's callback, and only for FOR_DELIVERYBOX results.
        m_draftResultGroup.CheckSNS( m_getPlayerIndexList, () =>
            {
                // Multi draws pass the list's ListNotAnimation so the list appears after the
                // dialog closes.
                if (m_getPlayerPattern == eDraftResultState.FOR_DELIVERYBOX)
                {
                    if (m_getPlayerIndexList.Count > 1)
                    {
                        Debug.Log("m_draftResultGroup.CallDraftDialog");
                        //10連ドラフトリストはダイアログが終わったら表示させること
                        m_draftResultGroup.CallDraftDialog(m_draftResultList.ListNotAnimation);
                    }
                    else
                    {
                        m_draftResultGroup.CallDraftDialog();
                    }
                    // Reset so the dialog plays once per draw even when this step is re-entered.
                    m_getPlayerPattern = eDraftResultState.NOT_STATE;
                }
            }
        );
    }

    /// <summary>
    /// True applies the camera aspect, false resets it.
    /// </summary>
    public void CameraSetAspect(bool enable)
    {
        if(enable)
        {
            mUICameraAspect.SetAspect();
        }
        else
        {
            mUICameraAspect.Reset();
        }
    }

    /// <summary>
    /// The stored news value is turned into a full address by NetworkDefine before the web view
    /// opens.
    /// </summary>
    public void OnClickWebViewButton()
    {
        var webViewUrl = Network.NetworkDefine.DraftNews_url(draft_news_url);
        CTWebView.Instance.LoadUrl(webViewUrl);
        CTWebView.Instance.Show();
    }

    /// <summary>
    /// Clearing the flag first means that when OnTweenFinished runs afterwards, it hides the dialog
    /// and re-enters the result step.
    /// </summary>
    public void OnClickItemDropWindow()
    {
        isPopupItemBonusWindow = false;
        mDraftBonusDialog.PlayReverseScale();
    }

    /// <summary>
    /// While a bonus is still pending nothing happens; otherwise the dialog is hidden and
    /// DRAFT_Result runs again, this time without the bonus diversion.
    /// </summary>
    public void OnTweenFinished()
    {
        if(isPopupItemBonusWindow == false)
        {
            mDraftBonusDialog.gameObject.SetActive(false);
            StepChange(eDraftState.DRAFT_Result);
        }
    }

    /// <summary>
    /// Locks the back key until CallbackMessageDraftPlay or CallbackMessageDraftPlayError clears
    /// it.
    /// </summary>
    public void OnClickDraftStart()
    {
        isLockedBackKey = true;
    }
}
