/*
 * Drives the game's shared top and bottom menu bars: the title and point labels with their gauges,
 * the bottom navigation buttons, the team sub-menu with its stadium view, and the shortcut menu.
 * Start waits for user data and then assigns each button its array index and handler. Update
 * refreshes the cost labels about once a second and resizes the bottom bar when the panel width
 * changes. Taps lead to GotoScene, and each transition ends in RefreshForSceneTransition, which
 * maps the current scene back to a BottomMenuId to highlight one button. m_OnButton,
 * m_TeamSubMenuActive and m_CurrentBottomMenuId are the state shared across all these paths.
 */
using RENLEZA.Championship;
using CT.GrandMenu;
using RENLEZA.UserMatch;
using DataBase;
using Network;
using System;
using System.Collections;
using Training;
using UnityEngine;

// グランドメニュー
[RequireComponent(typeof(UIRoot))]
[RequireComponent(typeof(UIRootScale))]
[RequireComponent(typeof(UIPanel))]
public partial class GrandMenuManager : Singleton<GrandMenuManager>
{
    /// <summary>
    /// Full width of the match, training and experience gauges, reached when the current value
    /// equals the maximum.
    /// </summary>
    private const float MAX_GAUGE_WIDTH = 122f;

    public GameObject m_GrandMenu;
    private UIRootScale m_rootScale = null;
    private UIPanel m_panel = null;

    //!< ボタンが押されているかのフラグ初期値
    [Header("ボタンが押されているか")]
    [SerializeField]
    private bool m_OnButton = false;

    //!< コスト更新時間
    [Header("コスト表記更新頻度")]
    [SerializeField, Range(0f, 1f)]
    private float m_UpdateTime = 0f;

    /// <summary>
    /// Looks up the component on first use and caches it; RequireComponent ensures the component
    /// exists on this object.
    /// </summary>
    public UIRootScale RootScale
    {
        get
        {
            if (m_rootScale == null)
            {
                m_rootScale = GetComponent<UIRootScale>();
            }
            return m_rootScale;
        }
    }

    public UIPanel Panel
    {
        get
        {
            if (m_panel == null)
            {
                m_panel = GetComponent<UIPanel>();
            }
            return m_panel;
        }
    }
    #region Fields CommonArea
    [Header("--------------箇所ごとのセット--------------")]
    [SerializeField]
    private GameObject m_TopSet;
    public GameObject TopSet { get { return m_TopSet; } }

    [SerializeField]
    private GameObject m_ButtomSet;
    public GameObject BottomSet { get { return m_ButtomSet; } }
    #endregion

    #region Fields TopArea
    [Header("--------------ポイント関連--------------")]
    [SerializeField]
    private UILabel m_TopTitle = null;
    [SerializeField]
    private UILabel m_MatchCost = null;
    [SerializeField]
    private UILabel m_TrainingCost = null;
    [SerializeField]
    private UILabel m_MatchCostAt = null;
    [SerializeField]
    private UILabel m_TrainingCostAt = null;
    [SerializeField]
    private UILabel m_Level = null;
    public int IapPoint
    {
        get;
        private set;
    }
    private ParameterIntLabel IapPointLabel { get { return m_iapPointLabel; } }
    [SerializeField]
    private ParameterIntLabel m_iapPointLabel;

    private ParameterIntLabel TeamPointLabel { get { return m_teamPointLabel; } }
    [SerializeField]
    private ParameterIntLabel m_teamPointLabel;

    [SerializeField]
    [Header("--- ゲージ ---")]
    private UISprite m_MatchGauge = null;
    [SerializeField]
    private UISprite m_TrainingGauge = null;
    [SerializeField]
    private UISprite m_ExpGauge = null;
    [SerializeField]
    [Header("----タイトルロゴ---")]
    private UISprite m_Logo = null;

    /// <summary>
    /// Closes the innermost open menu and reports whether it did anything. The shortcut menu is
    /// checked before the team menu, and nothing happens while the bottom bar is hidden. For the
    /// team menu, the refresh with the Team id marks the Team button as pressed.
    /// </summary>
    public bool BackOneStep()
    {
        if (!BottomSet.activeSelf)
        {
            Log("BackOneStep: Nothing to do.");
            return false;
        }
        else if (IsShortcutMenuActive)
        {
            Log("OnClickMenuBackButton");
            OnClickMenuBackButton();
        }
        else if (m_TeamMenu.activeSelf)
        {
            Log("SwitchDisplayTeamMenu");
            SwitchDisplayTeamMenu();
            OnGrandMenusButton((int)BottomMenuId.Team);
        }
        else
        {
            Log("BackOneStep: Nothing to do.");
            return false;
        }

        Log("BackOneStep: Performed.");
        return true;
    }

    public void OnClickBackButton()
    {
        if (m_OnButton)
        {
            return;
        }

        m_OnButton = true;

        // A false result means no menu was open, so the back action goes to the screen's own
        // callback instead.
        bool performed = BackOneStep();
        if (!performed)
        {
            OnBack();
        }

        // The refresh runs in both cases, so the highlight matches whatever scene is current after
        // the back step.
        RefreshForSceneTransition();

        m_OnButton = false;
    }

    public System.Action BackCallback
    {
        get
        {
            return m_backCallback;
        }
        set
        {
            m_backCallback = value;
            // The same action is also handed to GameStateManager's CallBackAndroidKey, so both
            // stay in step whenever this property is assigned.
            Singleton<GameStateManager>.Instance.CallBackAndroidKey = value;
        }
    }

    public void OnClickTopButton()
    {
        if (m_OnButton)
        {
            return;
        }

        // Updates the title from the current scene and refreshes the point label before the
        // transition.
        SetTopInfo();

        m_OnButton = true;

        HideAllMenu();
        SetStadiumActive(GameScene.Top);
        // true skips the transition and its refresh when Top is already the current scene.
        GotoScene(GameScene.Top, true);

        m_OnButton = false;

        SwrveComponent.Instance.SDK.NamedEvent("main.menu.home");
    }

    public void OnClickQuestButton()
    {
        if (m_OnButton)
        {
            return;
        }
        SetTopInfo();

        m_OnButton = true;

        HideAllMenu();
        SetStadiumActive(GameScene.Quest);
        GotoScene(GameScene.Quest, true);

        m_OnButton = false;
    }

    public void OnClickChampionshipButton()
    {
        if (m_OnButton)
        {
            return;
        }

        SetTopInfo();

        m_OnButton = true;

        HideAllMenu();
        // Set before the transition so that the championship scene opens on its competition-select
        // view.
        ChampionshipScene.InitialViewType = RENLEZA.Championship.Views.ViewType.CompetitionSelect;
        SetStadiumActive(GameScene.PlayOff);
        GotoScene(GameScene.PlayOff, true);

        m_OnButton = false;
    }

    public void OnClickTrainingButton()
    {
        if (m_OnButton)
        {
            return;
        }
        m_OnButton = true;
        if (m_TeamSubMenuActive)
        {
            SetTeamMenuActive(false);       //モデルが残ってしまうため
        }
        HideAllMenu();

        SetStadiumActive(GameScene.Training);
        GotoScene(GameScene.Training, true);

        m_OnButton = false;

        SwrveComponent.Instance.SDK.NamedEvent("main.menu.training");
    }

    public void OnClickTeamButton()
    {
        if (m_OnButton)
        {
            return;
        }
        m_OnButton = true;
        // Toggles the team sub-menu in place; no scene change happens here.
        SwitchDisplayTeamMenu();
        m_OnButton = false;
    }

    public void OnClickDraftButton()
    {
        if (m_OnButton)
        {
            return;
        }
        SetTopInfo();

        m_OnButton = true;

        HideAllMenu();
        SetStadiumActive(GameScene.Draft);
        GotoScene(GameScene.Draft, true);

        m_OnButton = false;
    }

    public void OnClickShopButton()
    {
        if (m_OnButton)
        {
            return;
        }
        SetTopInfo();

        m_OnButton = true;

        HideAllMenu();
        SetStadiumActive(GameScene.Shop);
        GotoScene(GameScene.Shop, true);

        m_OnButton = false;
    }

    #region Fields BackArea
    [Header("----各種ボタン---")]
    [SerializeField]
    private GameObject m_BackButton;
    /// <summary>
    /// Title shown before the team sub-menu replaced it; ResetTitleText puts it back and empties
    /// it.
    /// </summary>
    private string m_backingTitleText;
    #endregion

    #region Fields NextArea
    private System.Action m_backCallback;

    public NextCallback nextCallback;

    /// <summary>
    /// Panel width used by the last layout; FitToSize only redoes the layout when the width differs
    /// from it.
    /// </summary>
    private float m_previousPanelWidth = 0;
    #endregion

    #region Fields BottomArea
    [SerializeField]
    private GameObject[] m_GrandButtons;

    [SerializeField]
    private GameObject m_NextButton;

    [SerializeField]
    private UILabel m_NextLabel;

    [SerializeField]
    private GameObject m_LongSpace;
    [SerializeField]
    private GameObject m_ShortCutSpace;
    #endregion

    #region Fields TeamMenu
    [Header("--------------チームメニュー--------------")]
    [SerializeField]
    private GameObject m_TeamMenu;
    /// <summary>
    /// Tracks whether the team sub-menu and its stadium are active. SetTeamMenuActive changes it
    /// and returns early when the value would not change; HideAllMenu clears it without touching
    /// the stadium.
    /// </summary>
    private bool m_TeamSubMenuActive;
    [SerializeField]
    private GameObject[] m_TeamMenuButtons;

    /// <summary>
    /// Indexed by team-menu button position, so m_TeamMenuButtons must be in this same order.
    /// </summary>
    private GameScene[] m_TeamMenuScenes = new GameScene[]
    {
        GameScene.Team,
        GameScene.Breakthrough,
        GameScene.Transfer,
        GameScene.Inventory,
        GameScene.AccessoryEnhance,
    };
    #endregion

    #region Fields ShortCutMenu
    /// <summary>
    /// The order of the values must match m_ShortCutButtons, since the button index is cast
    /// straight to this type. Each value's attribute names the scene to open, and some attributes
    /// also carry a training method or match type; News and Help have none and are handled by
    /// OnMenusButton itself.
    /// </summary>
    internal enum ShortcutMenuType
    {
        [Transition(GameScene.Quest)]
        Quest,

        [Transition(GameScene.PlayOff)]
        Championship,

        [TransitionUserMatchScene(UserMatchType.FriendlyMatch)]
        FriendlyMatch,

        [TransitionUserMatchScene(UserMatchType.UnFriendlyMatch)]
        UnfriendlyMatch,

        [Transition(GameScene.Mission)]
        Mission,

        [Transition(GameScene.Draft)]
        Draft,

        [Transition(GameScene.Owner)]
        Owner,

        [Transition(GameScene.Option)]
        Options,

        [Transition(GameScene.Team)]
        Team,

        [TransitionTrainingScene(Training.Method.SpecialTraining)]
        SpecialTraining,

        [TransitionTrainingScene(Training.Method.NormalTraining)]
        NormalTraining,

        [Transition(GameScene.Breakthrough)]
        Breakthrough,

        [Transition(GameScene.Transfer)]
        Transfer,

        News,

        Help,

        [Transition(GameScene.Other)]
        Others,

        [Transition(GameScene.DeliveryBox)]
        DeliveryBox,

        // 「倉庫」
        [Transition(GameScene.Item)]
        ItemBox,

        [Transition(GameScene.Inventory)]
        Inventory,

        [Transition(GameScene.AccessoryEnhance)]
        AccessoryEnhance,

        [Transition(GameScene.Shop)]
        Shop,

        [Transition(GameScene.Friend)]
        Friend,

        [Transition(GameScene.Trade)]
        Trade,

        [Transition(GameScene.Title)]
        GotoTitle,
    }

    /// <summary>
    /// Values 0 to 6 match the indices of m_GrandButtons, which RefreshForSceneTransition relies
    /// on. The GameScene attributes list every scene that should light that button; for example,
    /// both Inventory and Breakthrough map to Team.
    /// </summary>
    public enum BottomMenuId
    {
        Unknown = -1,

        [Transition(GameScene.Top)]
        Top = 0,

        [GameScene(GameScene.Quest)]
        [GameScene(GameScene.SpecialMatch)]
        Quest = 1,

        [Transition(GameScene.PlayOff)]
        Championship = 2,

        [GameScene(GameScene.Training)]
        [GameScene(GameScene.FriendlyMatch)]
        Training = 3,

        [GameScene(GameScene.Team)]
        [GameScene(GameScene.Inventory)]
        [GameScene(GameScene.AccessoryEnhance)]
        [GameScene(GameScene.Transfer)]
        [GameScene(GameScene.Breakthrough)]
        Team = 4,

        [Transition(GameScene.Draft)]
        Draft = 5,

        [Transition(GameScene.Shop)]
        Item = 6,

        /// <summary>
        /// NOTE: 配置には使われていない区分。ショートカットメニューは、単にMenu直ボタンから表示するので。
        /// </summary>
        ShortcutMenu,

        /// <summary>
        /// Means that no button is selected or pressed; it is the default of the pressed and
        /// current ids.
        /// </summary>
        Non,
    }
    /// <summary>
    /// Only set to a real id for the length of one refresh in OnGrandMenusButton; at all other
    /// times it is Non.
    /// </summary>
    private BottomMenuId m_pressedBottomMenuId = BottomMenuId.Non;
    #endregion
    [Header("--------------ショートカットメニュー--------------")]
    [SerializeField]
    private GameObject m_Menu;
    [SerializeField]
    private GameObject[] m_ShortCutButtons;
    [SerializeField]
    private GameObject m_TradeObject;
    [SerializeField]
    private UIWidget m_FriendTitleBar;
    [SerializeField]
    private UIGrid m_BottomGrid;
    [SerializeField]
    private GameObject m_PastRankingObject;

    #region Fields DisableArea
    /// <summary>
    /// ボタン押し後、ボタンからの反応を返さない状態にする黒いエリア
    /// </summary>
    [Header("--- 非タッチエリア ---")]
    [SerializeField]
    private GameObject m_DisabledArea;

    [Header("--- 非同期処理中非タッチエリア ---")]
    [SerializeField]
    private GameObject AsyncDisabledArea;
    #endregion

    [SerializeField]
    [Header("現在の選択メニュー")]
    private BottomMenuId m_CurrentBottomMenuId = BottomMenuId.Non;

    [SerializeField]
    private BoxCollider m_BoxCollider;

    #region Properties
    public bool IsShortcutMenuActive { get { return m_Menu.activeSelf; } }
    /// <summary>
    /// OnClickNextButton uses this to block the next action while either menu covers the screen.
    /// </summary>
    public bool IsAnyMenuActive { get { return m_Menu.activeSelf || m_TeamMenu.activeSelf; } }
    public string TopTitleText
    {
        // Returns null and ignores writes when no label is assigned; each write is also logged.
        get { return m_TopTitle != null ? m_TopTitle.text : null; }
        set
        {
            if (m_TopTitle != null)
            {
                m_TopTitle.text = value;
                Log(value);
            }
        }
    }

    #endregion
    #region Debug
    public static void Log(object log)
    {
        Debug.Log("<color=teal><b>[GrandMenu]</b> " + log + "</color>");
    }
    #endregion

    #region MonoBehaviour実装
    void Awake()
    {
        // The first refresh at Awake sets the bottom-bar highlight from the current scene before
        // any tap arrives.
        RefreshForSceneTransition();
        SetEnableTouchScreen(false);
        AsyncDisabledArea.SetActive(false);
    }

    IEnumerator Start()
    {
        Log("Start()");
        // Everything below needs user data, so Start waits here and the labels and button handlers
        // are only set up once that data exists.
        yield return StartCoroutine(WaitingForUserData());

        SetTopInfo();
        SetCostPointInfo();

        // Each button's id is its array index, and that index is what its handler receives, e.g.
        // the fourth grand button sends 3, which is Training.
        for (int i = 0; i < m_GrandButtons.Length; ++i)
        {
            var state = m_GrandButtons[i].GetComponent<ButtonState>();
            state.mId = i;
            state.mName = i.ToString();
            state.callbackSimple = OnGrandMenusButton;
        }

        for (int i = 0; i < m_TeamMenuButtons.Length; ++i)
        {
            var state = m_TeamMenuButtons[i].GetComponent<ButtonState>();
            state.mId = i;
            state.mName = i.ToString();
            state.callbackSimple = OnTeamMenusButton;
        }

        for (int i = 0; i < m_ShortCutButtons.Length; ++i)
        {
            var state = m_ShortCutButtons[i].GetComponent<ButtonState>();
            Log(state.gameObject.name);
            state.mId = i;
            state.mName = i.ToString();
            state.callbackSimple = OnMenusButton;
        }

        FitToSize();
    }

    void Update()
    {
        m_UpdateTime += Time.deltaTime;
        // The timer passes 1 second after about that much play time, and then the cost labels
        // redraw from the current user data.
        if (1f < m_UpdateTime)
        {
            SetCostPointInfo();
            m_UpdateTime = 0f;
        }
        // FitToSize runs every frame, but it only does work when the panel width has changed.
        FitToSize();
    }

    [ContextMenu("メニューバーを画面サイズに合わせる")]
    private void FitToSize()
    {
        // 画面サイズに合わせてメニューバーの大きさを調整する。
        var panelCash = Panel;
        var panelSize = panelCash.GetViewSize();
        // Example: with a panel width of 800 and eight buttons (the back button plus seven grand
        // buttons), each button is 100 wide. The position starts at -400 and moves by half a width
        // before and after each button, so the centres are -350, -250, ..., 350.
        if (m_previousPanelWidth != panelSize.x)
        {
            Log("メニューバーを画面サイズに合わせる");
            var buttonParents = new System.Collections.Generic.List<GameObject>(m_GrandButtons);
            // The back button goes first, so it takes the leftmost slot and is counted in the
            // division.
            buttonParents.Insert(0, m_BackButton);
            var panelWidth = panelSize.x;
            var halfPanelWidth = panelWidth / -2f;
            var buttonWidth = panelWidth / buttonParents.Count;
            foreach (var buttonParent in buttonParents)
            {
                var bottomButton = buttonParent.GetComponent<RENLEZA.GrandMenu.BottomButton>();
                Vector2 localSize = bottomButton.BackgroundSprite.localSize;
                // Only the width changes; the sprite's height and the collider's height stay as
                // they were.
                bottomButton.BackgroundSprite.SetDimensions((int)buttonWidth, (int)localSize.y);
                bottomButton.GetComponent<BoxCollider>().size = new Vector3(buttonWidth, localSize.y, 0f);
                halfPanelWidth += buttonWidth * 0.5f;
                var buttonPosition = bottomButton.gameObject.transform.localPosition;
                buttonPosition.x = halfPanelWidth;
                bottomButton.gameObject.transform.localPosition = buttonPosition;
                halfPanelWidth += buttonWidth * 0.5f;
            }
            m_previousPanelWidth = panelWidth;
        }
    }
    #endregion

    /// <summary>
    /// シーン遷移します
    /// Refreshも実行するので、基本的に必ず呼ぶこと
    /// </summary>
    /// <param name="nextScene"></param>
    /// <param name="checkSameScene"></param>
    private void GotoScene(GameScene nextScene, bool checkSameScene)
    {
        var currentScene = Singleton<GameStateManager>.Instance.Scene;
        // When checkSameScene is true and the target is already the current scene, neither the
        // transition nor the refresh happens.
        if (checkSameScene == false || currentScene != nextScene)
        {
            Singleton<GameStateManager>.Instance.GotoSceneFromMenu(nextScene, true);
            RefreshForSceneTransition();
        }
    }

    /// <summary>
    /// 各シーンへの遷移で呼ばれる
    /// </summary>
    private void RefreshForSceneTransition()
    {
        // The current scene is turned into a button id, e.g. SpecialMatch gives Quest and a scene
        // with no match gives Non.
        var scene = GetBottomMenuIdFromGameScene(Singleton<GameStateManager>.Instance.Scene);
        var subMenu = m_TeamSubMenuActive;
        // This branch applies when the team sub-menu is open and the press was not for the scene's
        // own button, which includes the case with no press at all. Only the Team button is lit,
        // all buttons stay tappable, and m_CurrentBottomMenuId keeps its value.
        if (subMenu && m_pressedBottomMenuId != scene)
        {
            // 押された下メニューとは違うシーンに切り替わる場合は
            // 下メニューのアクティブ状態をいじらない
            var id = BottomMenuId.Non;
            if (m_TeamSubMenuActive)
            {
                id = BottomMenuId.Team;
            }
            for (int i = 0; i < m_GrandButtons.Length; i++)
            {
                var b = m_GrandButtons[i].GetComponent<RENLEZA.GrandMenu.BottomButton>();
                b.IsFixLighting = (i == (int)id);
                b.IsEnabled = true;
            }
        }
        else
        {
            bool isOn = false;
            // The button whose index equals the scene's id is lit and disabled, so tapping it
            // again does nothing; the others are unlit and enabled. Example: in Quest, button 1 is
            // lit, and m_CurrentBottomMenuId becomes Quest.
            for (int i = 0; i < m_GrandButtons.Length; i++)
            {
                var id = (BottomMenuId)i;
                bool flag = scene == id;
                var button = m_GrandButtons[i].GetComponent<RENLEZA.GrandMenu.BottomButton>();
                button.IsFixLighting = flag;
                button.IsEnabled = !flag;
                if (flag)
                {
                    m_CurrentBottomMenuId = id;
                    isOn = true;
                }
            }
            // With no matching button, for example while showing a scene that has no bottom
            // button, the current id goes back to Non.
            if (!isOn)
            {
                m_CurrentBottomMenuId = BottomMenuId.Non;
            }
        }
    }

    public void Refresh()
    {
        RefreshForSceneTransition();
    }

    /// <summary>
    /// ユーザーデータが得られるまで停める
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitingForUserData()
    {
        // Polls once per frame until GameStateManager holds a user; the wait never ends if the
        // user is never set.
        while (Singleton<GameStateManager>.Instance.User.Value == null)
        {
            yield return null;
        }
        yield return true;
    }

    public void SetBackButtonEnabled(bool enabled)
    {
        // Does nothing when the back button has no BottomButton component.
        var b = m_BackButton.GetComponent<RENLEZA.GrandMenu.BottomButton>();
        if (b != null)
        {
            b.IsEnabled = enabled;
        }
    }

    private void SwitchDisplayTeamMenu()
    {
        // The shortcut menu always closes, even on the early return below.
        SetShortcutMenuActive(false);
        if (m_CurrentBottomMenuId == BottomMenuId.Team
                && m_TeamSubMenuActive == false)  // チームメニューから開いたチームはモデルがあるから消さない
        {
            // すでにチーム状態で、さらにこのチームメニューから開いたわけではない場合
            return;
        }
        // Flips the sub-menu state; the open menu object is only shown later, in the stadium
        // coroutine's callback.
        SetTeamMenuActive(!m_TeamMenu.activeSelf);
        SwrveComponent.Instance.SDK.NamedEvent("team.view");
    }

    [Obsolete("This method will be discontinued.")]
    public void ClearNextButton()
    {
        m_NextButton.GetComponent<UIButton>().enabled = false;
        m_NextButton.gameObject.SetActive(false);
        m_NextLabel.text = string.Empty;
        nextCallback = null;
    }

    [Obsolete("This method will be discontinued.")]
    public void ChangeButtonSet(bool _flg = true, string _text = "", NextCallback _callback = null)
    {
        m_NextButton.GetComponent<UIButton>().enabled = true;
        m_NextButton.gameObject.SetActive(true);
        // The text gets a fixed suffix on a new line added after it.
        m_NextLabel.text = _text + "\n（仮ボタン）";
        nextCallback = _callback;

        //下のグランドメニューを非表示
        if (_flg == false)
        {
            m_LongSpace.SetActive(true);
            m_ShortCutSpace.SetActive(true);

            for (int i = 0; i < m_GrandButtons.Length; ++i)
            {
                m_GrandButtons[i].SetActive(false);
            }
        }
    }

    public void OnClickNextButton()
    {
        if (m_OnButton)
        {
            return;
        }

        m_OnButton = true;

        if (!IsAnyMenuActive)
        {
            OnNext();
        }

        m_OnButton = false;
    }

    public void SetCostPointInfo()
    {
        UserData user = Singleton<GameStateManager>.Instance.User.Value;
        if (user == null)
        {
            return;
        }

        SetMatchCostInfo(user);

        SetTrainingCostInfo(user);

        SetExpGaugeInfo(user);

        // The label counts up from its shown value to team_point over 0.1 seconds, and the
        // callback sets the final value when the count ends.
        TeamPointLabel.SetValueToCountup(user.team_point, 0.1f,
            (from, to) =>
            {
                TeamPointLabel.Value = to;
            });
    }


    public void UpdateCtPoint(int _point)
    {
        // The value is stored both on GameStateManager and locally, so that SetTopInfo can later
        // redisplay it from GameStateManager.
        Singleton<GameStateManager>.Instance.IapPoint = _point;
        IapPoint = _point;

        Log("ポイント表示更新" + _point);

        IapPointLabel.SetValueToCountup(IapPoint, 0.1f,
            (from, to) =>
            {
                IapPointLabel.Value = to;
            });
    }

    private void SetMatchCostInfo(UserData _user)
    {
        m_MatchCost.text = _user.match_point.ToString() + "/" + _user.max_match_point.ToString();
        m_MatchCostAt.text = Singleton<GameStateManager>.Instance.remainingTimeMatchPoint.ToString();

        // At zero or below the gauge is hidden instead of being drawn with a width of zero or
        // less.
        if (_user.match_point <= 0)
        {
            m_MatchGauge.gameObject.SetActive(false);
        }
        else
        {
            m_MatchGauge.gameObject.SetActive(true);
            // Example: 3 of 5 points gives 122 - 122*2/5 = 73.2, shown as 73 wide.
            m_MatchGauge.width = GaugeWidthCalc(_user.max_match_point, _user.match_point);
        }
    }

    private void SetTrainingCostInfo(UserData _user)
    {
        m_TrainingCost.text = _user.training_point.ToString() + "/" + _user.max_training_point.ToString();
        m_TrainingCostAt.text = Singleton<GameStateManager>.Instance.remainingTimeTrainingPoint.ToString();

        if (_user.training_point <= 0)
        {
            m_TrainingGauge.gameObject.SetActive(false);
        }
        else
        {
            m_TrainingGauge.gameObject.SetActive(true);
            m_TrainingGauge.width = GaugeWidthCalc(_user.max_training_point, _user.training_point);
        }
    }

    private void SetExpGaugeInfo(UserData _user)
    {
        m_Level.text = _user.level.ToString();
        if (_user.exp <= 0)
        {
            m_ExpGauge.gameObject.SetActive(false);
        }
        else
        {
            m_ExpGauge.gameObject.SetActive(true);
            // The maximum comes from the level table entry for the user's level; if there is no
            // entry, the gauge stays visible with its previous width.
            var team_level = ManagerBase<TeamLevels, TeamLevelData>.Get(_user.level);
            if (team_level != null)
            {
                m_ExpGauge.width = GaugeWidthCalc(team_level.exp, _user.exp);
            }
        }
    }


    public int GaugeWidthCalc(int _max, int _now)
    {
        // Works in float because of the constant, then truncates. Example: max 100, now 25 gives
        // 122 - 9150/100 = 30.5, which becomes 30. A value equal to the maximum gives the full
        // 122.
        return (int)(MAX_GAUGE_WIDTH - MAX_GAUGE_WIDTH * (_max - _now) / _max);
    }

    public void SetTopInfo()
    {
        var scene = Singleton<GameStateManager>.Instance.Scene;
        var resourceKey = scene.GetTextResourceKey();
        // When the scene has no text key, the current title is kept.
        if (!string.IsNullOrEmpty(resourceKey))
        {
            TopTitleText = TextDataManagerBase<TextResources>.Change(resourceKey);
        }
        UpdateCtPoint(Singleton<GameStateManager>.Instance.IapPoint);
    }

    private void BackupTitleText()
    {
        // Each call overwrites the stored title, so only the latest backup can be restored.
        m_backingTitleText = TopTitleText;
        Log("BackupTitleText: " + m_backingTitleText);
    }

    private void ResetTitleText()
    {
        // Emptying the stored title after a restore makes a second call do nothing.
        if (!string.IsNullOrEmpty(m_backingTitleText))
        {
            Log("ResetTitleText: " + m_backingTitleText);
            TopTitleText = m_backingTitleText;
            m_backingTitleText = string.Empty;
        }
    }

    private void SetTeamMenuActive(bool _active)
    {
        // Repeated calls with the same value are ignored, so the title backup and the stadium
        // setup run only on a real change.
        if (m_TeamSubMenuActive == _active)
        {
            return;
        }
        m_TeamSubMenuActive = _active;

        //大きいタイトルのバー
        if (_active)
        {
            // The current title is saved before the team title replaces it, so it can be restored
            // when the sub-menu closes.
            BackupTitleText();
            TopTitleText = TextDataManagerBase<TextResources>.Change("COMMON_TEAM");
        }
        else
        {
            // SetTopInfo first sets the title from the scene's key; ResetTitleText then puts back
            // the saved title if there is one.
            this.SetTopInfo();
            this.ResetTitleText();
        }

        //スタジアムを準備
        var stadium = Singleton<StadiumManager>.Instance.GetComponent<StadiumManager>();
        // Touch is blocked while the stadium loads; on opening, the team menu object only appears
        // once loading finishes.
        AsyncDisabledArea.SetActive(true);
        StartCoroutine(InitStadium(stadium, _active, () =>
        {
            if (_active)
            {
                stadium.SetCameraFullScreen();
                stadium.SetCameraDepth(5);
                stadium.SetAllActive(true);
                m_TeamMenu.SetActive(true);
            }

            AsyncDisabledArea.SetActive(false);
        }));

        //戻るとき
        if (_active == false)
        {
            var scene = Singleton<GameStateManager>.Instance.Scene;
            if (GameScene.Top == scene)
            {
                stadium.SetCameraTopScreen();
                stadium.SetCameraDepth(0);
            }
            else
            {
                stadium.SetAllActive(false);
            }
            m_TeamMenu.SetActive(false);
        }
    }

    private IEnumerator InitStadium(StadiumManager _stadium, bool _active, Action _callback)
    {
        if (_active)
        {
            // On opening, the screen fades out at once and fades back in over 0.7 seconds after
            // loading; on closing there is no fade.
            Singleton<FadeManager>.Instance.FadeOut(0f);
        }

        var ownTeamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;
        // The first entry of UserTeams is the team that gets loaded into the stadium.
        var players = Singleton<GameStateManager>.Instance.UserTeams.Value[0];
        var ctTeamId = 101; //チーム変更する場合はここを変える

        yield return StartCoroutine(_stadium.Initial(ownTeamId, players, ctTeamId));
        if (_active)
        {
            Singleton<FadeManager>.Instance.FadeIn(0.7f);
        }
        // The callback runs only after Initial has finished, so the camera and menu setup in
        // SetTeamMenuActive see a loaded stadium.
        _callback();
    }

    private void SetShortcutMenuActive(bool _active)
    {
        m_Menu.SetActive(_active);
    }

    /// <summary>
    /// スタジアムの有無に関わらず、無条件ですべてのメニューを閉じる。
    /// </summary>
    public void HideAllMenu()
    {
        // The flag is cleared directly, without going through SetTeamMenuActive, so no stadium or
        // title handling runs here.
        m_TeamSubMenuActive = false;
        m_TeamMenu.SetActive(false);
        m_Menu.SetActive(false);
        m_DisabledArea.SetActive(false);
    }

    /// <summary>
    /// シーンに合わせてスタジアムの表示内容を切り替える
    /// </summary>
    /// <param name="nextScene">シーン識別子</param>
    private void SetStadiumActive(GameScene nextScene)
    {
        // Top keeps the stadium and switches to its top-screen camera at depth 0; any other scene
        // turns the stadium off.
        if (nextScene == GameScene.Top)
        {
            Singleton<StadiumManager>.Instance.SetCameraTopScreen();
            Singleton<StadiumManager>.Instance.SetCameraDepth(0);
        }
        else
        {
            Singleton<StadiumManager>.Instance.SetAllActive(false);
        }
    }

    public void SetAllActive(bool _active)
    {
        TopSet.SetActive(_active);
        BottomSet.SetActive(_active);
    }

    private static BottomMenuId GetBottomMenuIdFromGameScene(GameScene scene)
    {
        // Goes through ids 0 to 5 in order and returns the first one whose GameScene attributes
        // name the scene, e.g. Inventory gives Team. ShortcutMenu is used as the upper bound.
        for (int i = 0; i < (int)BottomMenuId.ShortcutMenu; i++)
        {
            var id = (BottomMenuId)i;
            var attrs = id.GetAttributes<GameSceneAttribute>();
            if (attrs == null)
            {
                continue;
            }
            foreach (var item in attrs)
            {
                if (scene == item.GameScene)
                {
                    return id;
                }
            }
        }
        return BottomMenuId.Non;
    }

    public delegate void NextCallback();

    public void SetEnableTouchScreen(bool enableTouch)
    {
        m_BoxCollider.enabled = enableTouch;
    }

    /// <summary>
    /// 設定によってショートカットメニューの各ボタンの位置関係を変化させる。
    /// </summary>
    private void UpdateShortcutButtonsOrder()
    {
        // The positions and widths below size the friend title bar to match whether the trade
        // button is shown.
        bool tradeOpened = !GameStateManager.IsTradeClosed;

        // トレードボタンの表示非表示の切り替え
        if (tradeOpened)
        {
            m_TradeObject.SetActive(true);
            m_FriendTitleBar.transform.localPosition = new Vector3(241, 62, 0);
            m_FriendTitleBar.width = 225;
        }
        else
        {
            // トレードが閉まっていた場合に、移動
            m_TradeObject.SetActive(false);
            m_FriendTitleBar.transform.localPosition = new Vector3(180, 62, 0);
            m_FriendTitleBar.width = 104;
        }

        //GameConstantによる表示・非表示設定
        if (!GameConstants.IsExistInstance)
        {
            // A missing GameConstants instance only logs a warning; the lookup below still runs.
            Debug.LogWarning("GameConstants が存在しない。ロード前か？");
        }
        var gameConstant = GameConstants.Get("PAST_RANKING_URL");
        // The past-ranking entry is hidden when the constant is missing or its value is "0".
        bool showPastRanking = gameConstant != null && gameConstant.stringValue != "0";
        m_PastRankingObject.SetActive(showPastRanking);

        // The grid is laid out again after the visibility changes above.
        m_BottomGrid.Reposition();
    }
    #endregion                  

    #region Shortcut Buttons
    public void OnShortcutNews()
    {
        // The page is loaded into the shared web view and then shown.
        CTWebView.Instance.LoadUrl(NetworkDefine.UrlNews);
        CTWebView.Instance.Show();
    }

    public void OnShortcutSns()
    {
        // The localized invite text gets three arguments: the number 1, the localized team-point
        // label, and the share bonus taken from the game constants.
        string msg = string.Format(TextDataManagerBase<TextResources>.Change("SNS_INVITE_POP"), 1, TextDataManagerBase<TextResources>.Change("DELIVERYBOX_NARROWING_TEAMPOINT"), GameConstants.Get("SNS_SHARE_BONUS_TEAM_POINT").intValue);
        SNSLinkManager.ForceOpen(msg, string.Empty, NetworkDefine.UrlOfficial);
    }

    public void OnShortcutHelp()
    {
        CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelp);
        CTWebView.Instance.Show();
    }

    private void OnShortcutPastRanking()
    {
        CTWebView.Instance.LoadUrl(NetworkDefine.UrlPastRanking);
        CTWebView.Instance.Show();
    }
    #endregion
}
