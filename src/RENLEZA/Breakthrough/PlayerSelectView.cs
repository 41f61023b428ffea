/*
 * Drives the limit-break player selection screen: the user first picks a base player from a pooled
 * list, then a partner player or an item as material. The screen then previews the resulting
 * player and enables the execute button. Setup waits for the player analyzer's communication
 * callback, which restores selections already held in the Model, builds the list pool and sets the
 * first step. Assigning CurrentStep is the central switch: it scales the partner window in or out
 * and rebuilds the list for the new step, which in turn refreshes the search, item and execute
 * buttons. Selections themselves live in the Model, while the selected row index of each list is
 * kept here in m_selectionInfos.
 */
namespace RENLEZA.Breakthrough
{
    using System.Collections.Generic;
    using UnityEngine;
    using DataBase;
    using Network;

    /// <summary>
    /// View bound to ViewType.PlayerSelect. List taps arrive through OnSelectPlayer and popup
    /// results through ItemPopupClosed and SceneSearchPopupClosed. Model changes arrive through the
    /// handlers registered in OnInitialize and removed in OnUninitialize.
    /// </summary>
    public sealed class PlayerSelectView : AbstractView
    {
        /// <summary>強化選手ウィンドウの切り替えアニメーションの長さ.</summary>
        private const float PlayerWindowChangeDuration = 0.1f;

        /// <summary>リストタイプにより格納できる要素数.</summary>
        private const int MaxListType = 3;

        /// <summary>選手一覧.</summary>
        private PlayerListPool m_playerList;

        /// <summary>各リストの選択情報.</summary>
        [Header("★ パラメータ")]
        private ListSelectionInfo[] m_selectionInfos = new ListSelectionInfo[MaxListType];

        /// <summary>選手一覧のタイトルラベルを指定してください。</summary>
        [Header("★ UI")]
        [SerializeField]
        private UILabel m_titleLabel;

        /// <summary>選手一覧のタイトルラベルの背景オブジェクトを指定してください。</summary>
        [SerializeField]
        private UISprite m_titleBackgroundSprite;

        /// <summary>【必須】選手リストのプールを指定してください。</summary>
        [Tooltip("【必須】選手リストのプールを指定してください。")]
        [SerializeField]
        private CListPoolCreator m_memberList;

        /// <summary>選択選手を表示する領域のスクロールビューを指定してください。</summary>
        [Tooltip("選択選手を表示する領域のスクロールビューを指定してください。")]
        [SerializeField]
        private UIScrollView m_informationScrollView;

        /// <summary>【必須】リミットブレイク実行ボタンを指定してください。</summary>
        [Tooltip("【必須】リミットブレイク実行ボタンを指定してください。")]
        [SerializeField]
        private UIButton m_decideButton;

        /// <summary>【必須】強化選手の情報を表示するウィンドウを指定してください。</summary>
        [Header("強化選手")]
        [Tooltip("【必須】強化選手の情報を表示するウィンドウを指定してください。")]
        [SerializeField]
        private PlayerIndicator m_basePlayerIndicator;

        /// <summary>【必須】選手検索ボタンを指定してください。</summary>
        [Tooltip("【必須】選手検索ボタンを指定してください。")]
        [SerializeField]
        private UIButton m_searchButton;

        /// <summary>【必須】強化選手が選択されていない時に表示するオブジェクトを指定してください。</summary>
        [SerializeField]
        [Tooltip("【必須】強化選手が選択されていない時に表示するオブジェクトを指定してください。")]
        private GameObject m_basePlayerNot;

        /// <summary>【必須】パートナー選手の情報を表示するウィンドウを指定してください。</summary>
        [Tooltip("【必須】パートナー選手の情報を表示するウィンドウを指定してください。")]
        [SerializeField]
        [Header("パートナー選手")]
        private PlayerIndicator m_materialPlayerIndicator;

        /// <summary>【必須】素材アイテムの情報を表示するウィンドウを指定してください。</summary>
        [Tooltip("【必須】素材アイテムの情報を表示するウィンドウを指定してください。")]
        [SerializeField]
        private ItemWindow m_materialItemWindow;

        /// <summary>【必須】アイテム使用ボタンを指定してください。</summary>
        [Tooltip("【必須】アイテム使用ボタンを指定してください。")]
        [SerializeField]
        private UIButton m_usingItemButton;

        /// <summary>アイテムが選択されているかどうかを表すマークを指定してください。</summary>
        [SerializeField]
        [Tooltip("アイテムが選択されているかどうかを表すマークを指定してください。")]
        private GameObject m_usingItemMark;

        /// <summary>【必須】パートナー選手が選択されていない時に表示するオブジェクトを指定してください。</summary>
        [Tooltip("【必須】パートナー選手が選択されていない時に表示するオブジェクトを指定してください。")]
        [SerializeField]
        private GameObject m_materialPlayerNot;

        /// <summary>【必須】リミットブレイク結果の選手の情報を表示するウィンドウを指定してください。</summary>
        [Tooltip("【必須】リミットブレイク結果の選手の情報を表示するウィンドウを指定してください。")]
        [SerializeField]
        [Header("リミットブレイク結果")]
        private PlayerIndicator m_brokenPlayerIndicator;

        /// <summary>
        /// Shows the team points the selected base player needs; TeamPointValue writes to it either
        /// directly or through a ParameterCountup found on the same object.
        /// </summary>
        [SerializeField]
        private NumberToLabel m_teamPointLabel;

        /// <summary>
        /// Looked up lazily on the first TeamPointValue assignment; it stays null when the label
        /// has no ParameterCountup, so each later assignment repeats the lookup and writes the
        /// number directly.
        /// </summary>
        private ParameterCountup m_teamPointCountup;

        /// <summary>【必須】選手一覧に項目がひとつも無い時に表示するラベルを指定してください。</summary>
        [Tooltip("【必須】選手一覧に項目がひとつも無い時に表示するラベルを指定してください。")]
        [SerializeField]
        private UILabel m_noPlayerLabel;

        /// <summary>
        /// Optional arrow that RefreshStartButton shows once a partner or item is chosen, dimming
        /// it and stopping its tweens while execution is not possible.
        /// </summary>
        [SerializeField]
        private GameObject m_animArrow;


        /// <summary>画面の現在の状態.</summary>
        [SerializeField]
        private Step m_step = Step.None;

        /// <summary>
        /// Remembers the title label's local position, captured on the first animated title change
        /// while this is still Vector3.zero.
        /// </summary>
        private Vector3 m_titleLabelPos = Vector3.zero;

        /// <summary>
        /// Mirrors whether the partner window is currently shown, so ShowMaterialWindow can skip a
        /// tween when the requested state is already on screen; Awake overwrites the default with
        /// the indicator's real state.
        /// </summary>
        private bool m_isMaterialShowing = true;

        /// <summary>
        /// Start colour of the ping-pong tint that RefreshBrokenUserPlayer applies to result-window
        /// values that differ from the base player.
        /// </summary>
        [Header("リミットブレイク実行結果のアニメーション")]
        [Tooltip("実行結果のパラメータ上昇を表すための点滅色（点滅前）")]
        [SerializeField]
        private Color PlayerParameterPositiveBeforeColor = Color.white;

        /// <summary>
        /// End colour of that ping-pong tint; the label swings between the two colours over 0.4
        /// seconds each way.
        /// </summary>
        [Tooltip("実行結果のパラメータ上昇を表すための点滅色（点滅後）")]
        [SerializeField]
        private Color PlayerParameterPositiveAfterColor = new Color32(255, 176, 0, 255);


        /// <summary>現在表示している選手一覧での選択されている項目のインデックス.</summary>
        public int SelectedPlayerIndexInCurrentList
        {
            // ListType values double as indices into m_selectionInfos, so BaseSelect reads slot 1
            // and MaterialSelect reads slot 2.
            get { return m_selectionInfos[(int)GetListTypeFrom(CurrentStep)].SelectedIndex; }
            // ListSelectionInfo is a struct, but assigning through the array element updates the
            // stored entry in place rather than a copy.
            set { m_selectionInfos[(int)GetListTypeFrom(CurrentStep)].SelectedIndex = value; }
        }

        /// <summary>画面の状態を取得、設定します.</summary>
        public Step CurrentStep
        {
            get { return m_step; }
            set
            {
                // Assigning the current step again does nothing, so the list is not rebuilt and
                // the partner window does not re-animate.
                if (m_step != value)
                {
                    m_step = value;
                    // The partner window is shown only during MaterialSelect; BaseSelect and Done
                    // scale it away.
                    ShowMaterialWindow(m_step == Step.MaterialSelect, true);
                    // Runs after m_step is stored, because SwitchPlayerList and the refresh
                    // methods it triggers all read the new step.
                    SwitchPlayerList();
                }
            }
        }

        /// <summary>
        /// Sets the title text and background colour. When animated, the background tints over 0.5
        /// seconds and the label fades in from transparent over PlayerWindowChangeDuration, while
        /// the new text is assigned immediately.
        /// </summary>
        private void SetTitleLabel(string text, Color color, bool animated = false)
        {
            if (!animated)
            {
                m_titleLabel.text = text;
                m_titleBackgroundSprite.color = color;
            }
            else
            {
                // 初回だけ
                if (m_titleLabelPos == Vector3.zero)
                {
                    m_titleLabelPos = m_titleLabel.transform.localPosition;
                }
                TweenUtils.TintTo(m_titleBackgroundSprite, color, 0.5f, UITweener.Method.Linear, null);
                TweenUtils.FadeTo(m_titleLabel, 0.0f, 1.0f, PlayerWindowChangeDuration, UITweener.Method.Linear, null);
                m_titleLabel.text = text;
            }
        }

        public int TeamPointValue
        {
            get { return m_teamPointLabel.Number; }
            set
            {
                // The handler below is attached only when the countup is first found, so a single
                // subscription copies each counted value into the label.
                if (m_teamPointCountup == null)
                {
                    m_teamPointCountup = m_teamPointLabel.GetComponent<ParameterCountup>();
                    if (m_teamPointCountup != null)
                    {
                        m_teamPointCountup.OnChangeCurrentValue += (int from, int to) =>
                        {
                            m_teamPointLabel.Number = to;
                        };
                    }
                    else
                    {
                        // Without a countup component the number is written at once and no
                        // animation runs.
                        m_teamPointLabel.Number = value;
                        return;
                    }
                }

                // A zero cost shows localized text instead of a number when the label carries a
                // CTLocalize component; without one, zero falls through to the normal count-up
                // below.
                if (value == 0)
                {
                    CTLocalize ctLocalise = m_teamPointLabel.GetComponent<CTLocalize>();

                    if (ctLocalise != null)
                    {
                        // The number label is disabled so the localized text set next stays on
                        // screen, and the count-up still runs with zero duration to settle its
                        // value at 0.
                        m_teamPointLabel.enabled = false;
                        m_teamPointLabel.Number = value;

                        ctLocalise.Label.text = TextDataManager.Change(ctLocalise.Key);

                        // A running count-up is finished first so its pending updates do not
                        // overwrite the new target.
                        if (m_teamPointCountup.IsRunning)
                        {
                            m_teamPointCountup.ForcedFinish();
                        }

                        m_teamPointCountup.Run(0.0f, value);
                        return;
                    }
                }

                {
                    // Re-enables the number label in case an earlier zero value disabled it, then
                    // counts to the new value over 0.2 seconds.
                    m_teamPointLabel.enabled = true;

                    if (m_teamPointCountup.IsRunning)
                    {
                        m_teamPointCountup.ForcedFinish();
                    }

                    m_teamPointCountup.Run(0.2f, value);
                }
            }
        }

        public override ViewType ViewType
        {
            get { return ViewType.PlayerSelect; }
        }

        void Awake()
        {
            // Seeds the flag from the indicator's actual state, false when it is unassigned or
            // inactive, so the first ShowMaterialWindow call compares against what is really on
            // screen.
            m_isMaterialShowing = m_materialPlayerIndicator != null && m_materialPlayerIndicator.gameObject.activeSelf;
        }

        protected override void OnInitialize()
        {
            Debug.Log("PlayerSelectView.OnInitialize()");

            // Every list starts with no selected row, marked by -1.
            for (int i = 0; i < m_selectionInfos.Length; i++)
            {
                m_selectionInfos[i].SelectedIndex = -1;
            }

            this.RegisterModelHandlers();

            // Subscribes before sending the request so a callback raised during the request is not
            // missed; the remaining setup happens in PlayerAnalyzer_Communicated.
            this.Model.PlayerAnalyzer.Communicated += PlayerAnalyzer_Communicated;
            this.Model.PlayerAnalyzer.CommunicateToGetEntryTeam();
        }

        protected override void OnUninitialize()
        {
            Debug.Log("PlayerSelectView.OnUninitialize()");

            // The pool only exists after the analyzer callback has run, so it may still be null
            // here.
            if (m_playerList != null)
            {
                m_playerList.Destroy();
            }

            // Unsubscribes the popup and detail handlers added in the callback, then the analyzer
            // and Model handlers added in OnInitialize.
            this.Model.Scene.ItemPopup.OnClose -= ItemPopupClosed;
            this.DeregisterPlayerDetailHandlers();

            this.Model.PlayerAnalyzer.Communicated -= PlayerAnalyzer_Communicated;
            this.DeregisterModelHandlers();
        }

        /// <summary>
        /// Returns true when the back action was consumed by stepping from partner selection to
        /// base selection; returns false during base selection or after execution, leaving the
        /// caller to handle it.
        /// </summary>
        public override bool OnBack()
        {
            return BackStepForMaterialSelect();
        }

        private void PlayerAnalyzer_Communicated(UserPlayerStatusAnalyzer sender)
        {
            // Restores the Model's existing selections first, so a screen reopened with a base and
            // partner already chosen shows them before the list is built.
            this.ShowMaterialWindow(Model.IsMaterialPlayerSelected, true);

            SelectBasePlayer(this.Model.BaseUserPlayer);
            SelectMaterialPlayer(this.Model.MaterialUserPlayer);
            // The result preview stays empty until a partner is selected.
            RefreshBrokenUserPlayer(!Model.IsMaterialPlayerSelected);

            // The pool has to exist before CurrentStep is assigned, because the step change
            // rebuilds the list through ReplacePlayerListTo.
            m_playerList = new PlayerListPool(m_memberList, OnSelectPlayer);

            // とりあえず次のステップに進む
            if (this.Model.IsBasePlayerSelected)
            {
                // With a base player already chosen, the screen opens directly on partner
                // selection; m_step starts as None, so the first assignment after startup triggers
                // the rebuild.
                this.CurrentStep = Step.MaterialSelect;
            }
            else
            {
                this.CurrentStep = Step.BaseSelect;
            }

            this.Model.Scene.ItemPopup.OnClose += ItemPopupClosed;
            this.RegisterPlayerDetailHandlers();

            this.RefreshSearchButton();
            this.RefreshUsingItemButton();
            this.RefreshStartButton();

            // Set once, by the first completed analyzer callback.
            if (!this.HasInitialized)
            {
                HasInitialized = true;
            }
        }

        private bool BackStepForMaterialSelect()
        {
            // The scroll view is reset whether or not a step is popped.
            this.ResetScrollPosition();

            bool popped = false;
            if (this.CurrentStep == Step.MaterialSelect)
            {
                // Changing the step first rebuilds the base list, which also clears the partner
                // and the item id; the base player is cleared afterwards, resetting its subject
                // and team-point display.
                this.CurrentStep = Step.BaseSelect;
                this.SelectBasePlayer(null);
                popped = true;
            }
            Debug.Log("<color=gray>強化選手選択に戻る: " + popped + "</color>");
            return popped;
        }

        private static ListType GetListTypeFrom(Step step)
        {
            // Done and None map to Unknown, which ReplacePlayerListTo treats as no list at all.
            switch (step)
            {
                case Step.BaseSelect:
                    return ListType.BasePlayer;

                case Step.MaterialSelect:
                    return ListType.MaterialPlayer;

                default:
                    return ListType.Unknown;
            }
        }

        private void RefreshStartButton()
        {
            // Execution needs a base player plus either a partner or an item. For example, a base
            // with only an item gives true, while a base with nothing else gives false.
            bool enabled = true;
            enabled &= this.Model.IsBasePlayerSelected;
            enabled &= this.Model.IsMaterialPlayerSelected || this.Model.IsMaterialItemSelected;

            // With a partner as material, the analyzer must also report that partner as usable, so
            // a listed but ineligible partner keeps the button disabled.
            if (this.Model.ExecutionForm == ExecutionForm.WithPlayer && this.Model.IsMaterialPlayerSelected)
            {
                var status = this.Model.PlayerAnalyzer.GetStatus(this.Model.MaterialUserPlayer.user_player_id);

                enabled &= status.IsEnabledForMaterial();
            }

            m_decideButton.isEnabled = enabled;
            if (m_animArrow != null)
            {
                // The arrow appears as soon as any material is chosen, even when the button stays
                // disabled because of an ineligible partner.
                m_animArrow.SetActive(Model.IsMaterialPlayerSelected || Model.IsMaterialItemSelected);
                var sprite = m_animArrow.GetComponent<UISprite>();
                if (sprite != null)
                {
                    // Half alpha shows that execution is not possible yet.
                    sprite.alpha = enabled ? 1 : 0.5f;
                }

                foreach (var tweener in m_animArrow.GetComponents<UITweener>())
                {
                    // When enabled, every tween restarts from the beginning; when disabled, each
                    // tween stops where it is.
                    if (enabled)
                    {
                        tweener.ResetToBeginning();
                        tweener.Play(true);
                    }
                    else
                    {
                        tweener.enabled = false;
                    }
                }
            }
        }

        private void RefreshUsingItemButton()
        {
            // The item button is only shown during partner selection, and only clickable there
            // when the base player has breakthrough items.
            bool isStep = this.CurrentStep == Step.MaterialSelect;

            // Reads BaseUserPlayer, which may be null. This is called right after the step
            // changes, including back to BaseSelect after the base player has been cleared.
            var breakthroughItems = this.Model.BaseUserPlayer != null ? this.Model.BaseUserPlayer.GetBreakthroughItems() : null;
            bool hasItems = breakthroughItems != null && 0 < breakthroughItems.Count;
            Debug.Log("isStep: " + isStep + "\nhasItems: " + hasItems);

            m_usingItemButton.isEnabled = isStep && hasItems;
            m_usingItemButton.gameObject.SetActive(isStep);

            if (m_usingItemMark != null)
            {
                // The mark appears only during partner selection with an item chosen.
                m_usingItemMark.SetActive(isStep && this.Model.IsMaterialItemSelected);
            }
        }

        private void RefreshSearchButton()
        {
            // Searching applies only to the base list, so the button is hidden in other steps.
            bool isStep = this.CurrentStep == Step.BaseSelect;
            m_searchButton.isEnabled = isStep;
            m_searchButton.gameObject.SetActive(isStep);
        }

        private void RefreshNoPlayerLabel()
        {
            // Model_ExecutionFormChanged can call this before PlayerAnalyzer_Communicated has
            // created the pool.
            if (m_playerList == null)
            {
                return;
            }

            // アイテム選択時にパートナー選手が0人のときは、
            // 「アイテムを選んでください」と表示するので、先に評価しておく。
            bool dontHasPartner = (m_playerList.ListItemCount <= 0);

            // 「リストに項目が無い」を表すラベル
            m_noPlayerLabel.text = TextDataManager.Change("BREAKTHROUGH_NO_SUB_MESSAGE");
            // Shown whenever the current list is empty, in either step.
            m_noPlayerLabel.gameObject.SetActive(dontHasPartner);

            // 「パートナー選手が選ばれていないとき」を表すスクリーン
            bool notSelectedPartnerOrItem = (!Model.IsMaterialPlayerSelected && !Model.IsMaterialItemSelected);
            // The placeholder covers the partner area until a partner or an item is chosen.
            m_materialPlayerNot.SetActive(notSelectedPartnerOrItem);
            var label = m_materialPlayerNot.GetComponentInChildren<UILabel>();

            if (label != null)
            {
                var breakthroughItems = this.Model.BaseUserPlayer != null ? this.Model.BaseUserPlayer.GetBreakthroughItems() : null;
                bool hasPartner = 0 < m_playerList.ListItemCount;
                bool hasItems = breakthroughItems != null && 0 < breakthroughItems.Count;

                // Message priority in partner selection is: partners available, then items
                // available, then neither. For example, zero partners but two items asks the user
                // to pick an item.
                if (CurrentStep != Step.MaterialSelect)
                {
                    label.text = string.Empty;
                }
                else if (hasPartner)
                {
                    label.text = TextDataManager.Change("BREAKTHROUGH_SUB_SELECT_MESSAGE");
                }
                else if (hasItems)
                {
                    label.text = TextDataManager.Change("BREAKTHROUGH_ITEM_SELECT_MESSAGE");
                }
                else
                {
                    label.text = TextDataManager.Change("BREAKTHROUGH_NO_SUB_ITEM_MESSAGE");
                }
            }
        }

        private void RefreshBasePlayer()
        {
            var userPlayer = Model.BaseUserPlayer;

            bool has = userPlayer != null;
            // Skill rows are shown only when the subject is SkillLevelUp.
            bool hasLinearBonuses = has && this.Model.Subject == Subject.SkillLevelUp;
            // The window is made visible before Change or SetupToEmpty runs, and is only then set
            // to its final visibility, hidden when no base player is chosen.
            m_basePlayerIndicator.SetPlayerWindowVisible(true);
            if (has)
            {
                m_basePlayerIndicator.Change(userPlayer, PlayerWindowChangeDuration);
            }
            else
            {
                m_basePlayerIndicator.SetupToEmpty();
            }
            m_basePlayerIndicator.SetPlayerWindowVisible(has);
            m_basePlayerIndicator.SetSkillsVisible(hasLinearBonuses, true);

            m_basePlayerNot.SetActive(!has);

            if (has)
            {
                // The face is set up after the window content has been changed.
                m_basePlayerIndicator.PlayerWindow.SetupFace();
            }
        }

        /// <summary>
        /// Fills the result preview and pulses each value that the limit break would change;
        /// isUnknown forces an empty preview with all values tinted back to white.
        /// </summary>
        private void RefreshBrokenUserPlayer(bool isUnknown)
        {
            var userPlayer = Model.BaseUserPlayer;

            // Without a base player there is nothing to compare, so the tint pass is skipped as
            // well.
            if (userPlayer == null)
            {
                m_brokenPlayerIndicator.SetupToEmpty();
                return;
            }

            Network.UserPlayerData generatedBrokenUserPlayer = null;

            if (isUnknown)
            {
                m_brokenPlayerIndicator.SetupToEmpty();
            }
            else
            {
                generatedBrokenUserPlayer = Model.GenerateBrokenUserPlayer(Model.BaseUserPlayer, Model.MaterialUserPlayer);
                // The preview is shown only when generation succeeds and a partner or item is
                // actually chosen; otherwise it stays empty.
                if (generatedBrokenUserPlayer == null)
                {
                    m_brokenPlayerIndicator.SetupToEmpty();
                }
                else if (Model.IsMaterialPlayerSelected || Model.IsMaterialItemSelected)
                {
                    m_brokenPlayerIndicator.Change(generatedBrokenUserPlayer, PlayerWindowChangeDuration);
                }
                else
                {
                    m_brokenPlayerIndicator.SetupToEmpty();
                }
            }

            // Falling back to a clone of the base player makes every comparison below equal, so
            // all four values return to white.
            if (generatedBrokenUserPlayer == null)
            {
                generatedBrokenUserPlayer = userPlayer.Clone() as Network.UserPlayerData;
            }

            var tweenInfo =
                new TweenInfoAdvanced<Color>
                {
                    From = PlayerParameterPositiveBeforeColor,
                    To = PlayerParameterPositiveAfterColor,
                    Duration = 0.4f,
                    Method = UITweener.Method.EaseInOut,
                    Style = UITweener.Style.PingPong
                };

            // A rarity id missing from Rarities counts as max level 0 for that side.
            int brokenMaxLevel = 0;
            var rarity = Rarities.Get(generatedBrokenUserPlayer.rarity_id);
            if (rarity != null)
            {
                brokenMaxLevel = rarity.max_level;
            }

            int playerMaxLevel = 0;
            rarity = Rarities.Get(userPlayer.rarity_id);
            if (rarity != null)
            {
                playerMaxLevel = rarity.max_level;
            }

            var window = m_brokenPlayerIndicator.PlayerWindow;
            // Each entry pairs a changed-value test with the result-window parameter it
            // highlights.
            var list = new[]
            {
                new { condition = generatedBrokenUserPlayer.level != userPlayer.level, parameter = window.CurrentLevel },
                new { condition = brokenMaxLevel != playerMaxLevel, parameter = window.MaxLevel },
                new { condition = generatedBrokenUserPlayer.exp_total != userPlayer.exp_total, parameter = window.CurrentExp },
                new { condition = generatedBrokenUserPlayer.TotalPower() != userPlayer.TotalPower(), parameter = window.TotalPower }
            };

            foreach (var item in list)
            {
                // Pulses only when the preview is known, the parameter itself is not marked
                // unknown and the value differs. For example, a base max level of 60 against a
                // result of 70 pulses MaxLevel, while an unchanged level returns to white.
                if (!isUnknown && !item.parameter.IsUnknown && item.condition)
                {
                    TweenUtils.TintTo(item.parameter.Label, tweenInfo);
                }
                else
                {
                    TweenUtils.TintTo(item.parameter.Label, Color.white, PlayerWindowChangeDuration);
                }
            }
        }

        private void SwitchPlayerList()
        {
            // Reads m_step directly; the index restore below is skipped for base selection.
            ReplacePlayerListTo(GetListTypeFrom(m_step));
            this.RefreshNoPlayerLabel();

            if (CurrentStep != Step.BaseSelect)
            {
                var type = GetListTypeFrom(CurrentStep);
                // Unknown is excluded because it has no slot in m_selectionInfos, and only a
                // recorded selection, an index of 0 or more, moves the list's start position.
                if (type != ListType.Unknown && 0 <= SelectedPlayerIndexInCurrentList)
                {
                    m_memberList.setStartIndex(SelectedPlayerIndexInCurrentList);
                }
            }
        }

        private void ReplacePlayerListTo(ListType toType)
        {
            Debug.Log("<color=gray>選手リストの置き換え: " + toType + "</color>");
            IEnumerable<Network.UserPlayerData> list = null;

            // Any other list type leaves the pool unchanged; only the buttons below are refreshed.
            switch (toType)
            {
                case ListType.BasePlayer:
                    list = Model.GetBasePlayerList();
                    // Re-entering base selection also clears the partner and sets the item id to
                    // -1.
                    m_playerList.Destroy();
                    m_playerList.Create(list);
                    this.SelectMaterialPlayer(null);
                    this.Model.UsingItemId = -1;
                    break;

                case ListType.MaterialPlayer:
                    list = Model.GetMaterialPlayerList();

                    Debug.Log("" + list.ToDebugString());

                    // The old rows are destroyed only when the pool currently holds rows and the
                    // empty-list label is hidden.
                    if (!m_noPlayerLabel.gameObject.activeSelf && 0 < m_playerList.ListItemCount)
                    {
                        m_playerList.Destroy();
                    }

                    // Partner selection starts with no row selected each time the list is rebuilt.
                    m_selectionInfos[(int)toType].SelectedIndex = -1;
                    m_playerList.Create(list);

                    // The preview stays empty unless a partner or item is already chosen, and the
                    // result window's values are then marked unknown.
                    RefreshBrokenUserPlayer(!Model.IsMaterialPlayerSelected && !Model.IsMaterialItemSelected);
                    m_brokenPlayerIndicator.PlayerWindow.SetUnknown(true);

                    break;
            }

            // Runs for every list type, including Unknown after execution, so the buttons match
            // the new step.
            this.RefreshSearchButton();
            this.RefreshUsingItemButton();
            this.RefreshStartButton();
        }

        public void OnClickDebugPreview()
        {
            // Opens the execute view in debug mode; nothing happens when the scene has no
            // ExecuteView.
            var view = Model.Scene.GetView<ExecuteView>();
            if (view != null)
            {
                view.IsDebug = true;
                Model.Scene.CurrentViewType = ViewType.Execute;
            }
        }

        private void OnSelectPlayer(int listItemIndex)
        {
            var type = GetListTypeFrom(this.CurrentStep);

            SetSelectedPlayer(listItemIndex);

            // Picking a base player immediately moves on to partner selection, which rebuilds the
            // list with partner candidates.
            if (type == ListType.BasePlayer)
            {
                this.CurrentStep = Step.MaterialSelect;
            }
        }

        private void SetSelectedPlayer(int listItemIndex)
        {
            // 同じ選手を選択しようとした
            if (CurrentStep == Step.MaterialSelect && SelectedPlayerIndexInCurrentList == listItemIndex)
            {
                // Only partner selection ignores a repeated tap on the same row; in base selection
                // the tap is processed again.
                return;
            }

            // Clears every row's highlight before the tapped row is highlighted, so at most one
            // row stays highlighted.
            SetAllListItemHighlight(false);

            // ハイライト描画
            var selectedItemTransform = m_memberList.getSelectObject();
            // When no selected object is returned, no row is highlighted but the selection still
            // proceeds.
            if (selectedItemTransform != null)
            {
                PlayerListItem item = selectedItemTransform.GetComponent<PlayerListItem>();
                item.IsHighlighted = true;
            }

            var type = GetListTypeFrom(this.CurrentStep);
            var userPlayer = m_playerList.Get(listItemIndex);
            switch (type)
            {
                case ListType.BasePlayer:
                    SelectBasePlayer(userPlayer);
                    break;

                case ListType.MaterialPlayer:
                    SelectMaterialPlayer(userPlayer);
                    break;
            }

            // Stored after the select call, in the slot chosen by the step at this moment.
            SelectedPlayerIndexInCurrentList = listItemIndex;

            RefreshStartButton();
        }

        private void ClearSelectedPlayer()
        {
            // Clears the selection for the current list and resets its stored index to -1.
            var type = GetListTypeFrom(this.CurrentStep);
            SetAllListItemHighlight(false);

            switch (type)
            {
                case ListType.BasePlayer:
                    SelectBasePlayer(null);
                    break;

                case ListType.MaterialPlayer:
                    SelectMaterialPlayer(null);
                    break;
            }

            SelectedPlayerIndexInCurrentList = -1;

            RefreshStartButton();
        }

        private void SetAllListItemHighlight(bool highlighted)
        {
            // Does nothing when the list creator is unassigned or has no pool.
            if (m_memberList != null && m_memberList.ItemPool != null)
            {
                foreach (var itemObject in m_memberList.ItemPool)
                {
                    PlayerListItem item = itemObject.GetComponent<PlayerListItem>();
                    item.IsHighlighted = highlighted;
                }
            }
        }

        private void SelectBasePlayer(Network.UserPlayerData userPlayer)
        {
            // The subject is derived from the new player, including null, before both are stored
            // on the Model.
            Subject subject = Model.GetSubjectFromBasePlayer(userPlayer);
            this.Model.BaseUserPlayer = userPlayer;
            this.Model.Subject = subject;

            RefreshBasePlayer();
            // The displayed cost follows the new base player; GetNeedTeamPoints receives null when
            // the base is cleared.
            TeamPointValue = Model.GetNeedTeamPoints(userPlayer);
        }

        private void SelectMaterialPlayer(Network.UserPlayerData userPlayer)
        {
            bool isSelected = userPlayer != null;

            this.Model.SetMaterialPlayer(userPlayer);
            // The form becomes WithPlayer even when the partner is cleared.
            this.Model.ExecutionForm = ExecutionForm.WithPlayer;

            if (isSelected)
            {
                m_materialPlayerIndicator.Change(userPlayer, PlayerWindowChangeDuration);
            }
            else
            {
                m_materialPlayerIndicator.SetupToEmpty();
            }
            // The result window is shown only while a partner is chosen.
            SwitchBrokenWindow(isSelected);
            RefreshBrokenUserPlayer(!Model.IsMaterialPlayerSelected);

            this.RefreshUsingItemButton();
        }

        private void SelectMaterialItem(int itemId)
        {
            // An id of 0 means no item, which is what ItemPopupClosed sends when nothing was
            // picked.
            bool selected = 0 != itemId;
            this.Model.SetMaterialItem(itemId);
            this.Model.ExecutionForm = ExecutionForm.WithItem;

            // Reads UsingItemId back from the Model after SetMaterialItem; an id with no entry in
            // Items leaves the item window unchanged.
            var itemData = Items.Get(this.Model.UsingItemId);
            if (itemData != null)
            {
                m_materialItemWindow.Setup(itemData);
            }

            // Choosing an item removes the highlight from any partner row.
            SetAllListItemHighlight(false);
            SwitchBrokenWindow(selected);
            RefreshBrokenUserPlayer(!Model.IsMaterialItemSelected);

            this.RefreshStartButton();
            this.RefreshUsingItemButton();
        }

        private void ShowMaterialWindow(bool show, bool animated)
        {
            // Skips the tween when the window is already in the requested state.
            if (m_isMaterialShowing == show)
            {
                return;
            }

            // Showing scales from 0 to 1 and hiding from 1 to 0; with animated false the duration
            // is 0.
            float matScaleFrom = 0.0f;
            float matScaleTo = 0.0f;

            if (show)
            {
                matScaleTo = 1.0f;
            }
            else
            {
                matScaleFrom = 1.0f;
            }

            float animationDuration = animated ? PlayerWindowChangeDuration : 0.0f;

            // The completion callback writes the final scale directly, so the window ends exactly
            // at 0 or 1 on x and y.
            TweenUtils.ScaleTo(m_materialPlayerIndicator, matScaleFrom, matScaleTo, animationDuration, UITweener.Method.EaseOut,
                () => { m_materialPlayerIndicator.transform.localScale = new Vector3(matScaleTo, matScaleTo, 1.0f); });

            // Recorded immediately, before the tween finishes.
            m_isMaterialShowing = show;
        }

        private void SwitchBrokenWindow(bool show)
        {
            m_brokenPlayerIndicator.gameObject.SetActive(show);
            // Skill rows on the result window need both a visible window and the SkillLevelUp
            // subject.
            m_brokenPlayerIndicator.SetSkillsVisible(show && this.Model.Subject == Subject.SkillLevelUp, true);

            if (show)
            {
                var pw = m_brokenPlayerIndicator.BackgroundWidget;
                // The background's top anchor gets a relative value of 0 and an offset of -16, and
                // the anchors are then reset and updated so the change applies at once.
                pw.topAnchor.Set(0.0f, -16.0f);
                pw.ResetAnchors();
                pw.UpdateAnchors();
            }
        }

        public void OnClickBaseWindow()
        {
            Debug.Log("<color=gray>強化選手枠クリック</color>");

            // Tapping the base window acts like the back action.
            this.BackStepForMaterialSelect();
        }

        public void OnClickBaseDetail()
        {
            Debug.Log("<color=gray>強化選手詳細</color>");

            // Opens details for the current base player; the Opening and Closing handlers fade the
            // title area.
            this.Model.Scene.PlayerDetailController.Open(this.Model.BaseUserPlayer);
        }

        public void OnClickMaterialDetail()
        {
            Debug.Log("<color=gray>パートナー詳細</color>");
            this.Model.Scene.PlayerDetailController.Open(this.Model.MaterialUserPlayer);
        }

        // アイテム使用オブジェクト
        public void OnClickUsingItemButton()
        {
            Debug.Log("<color=gray>アイテムを使用する</color>");

            // Opens the item popup for the current base player with the current item id; the
            // result comes back through ItemPopupClosed.
            this.Model.Scene.ItemPopup.Open(this.Model.BaseUserPlayer, this.Model.UsingItemId);
        }

        // 決定
        public void OnClickDecideButton()
        {
            Debug.Log("<color=gray>リミットブレイク実行</color>");
            var dialog = SimpleDialogManager.Instance;

            string message;

            // ポイント不足
            int needTeamPoints = this.Model.GetNeedTeamPoints(this.Model.BaseUserPlayer);
            // The point shortfall is checked first. For example, 80 owned against 100 needed shows
            // the formatted message with 100 and ends without a confirmation.
            if (GameStateManager.Instance.User.Value.team_point < needTeamPoints)
            {
                string text = TextDataManager.Change("BREAKTHROUGH_POINT_LESS_MESSAGE");

                message = string.Format(text, needTeamPoints);

                dialog.PopUp(DialogParam.BUTTON_NUM.ONE, message, () =>
                {
                    dialog.Exit();
                });
                return;
            }
            else if (this.Model.IsMaterialItemSelected)
            {
                // Item-based and partner-based runs each have a separate skill-level-up message.
                if (this.Model.Subject == Subject.SkillLevelUp)
                {
                    message = TextDataManager.Change("BREAKTHROUGH_CONFIRM_SKILLUP_ITEM_MESSAGE");
                }
                else
                {
                    message = TextDataManager.Change("BREAKTHROUGH_CONFIRM_ITEM_MESSAGE");
                }
            }
            else if (this.Model.Subject == Subject.SkillLevelUp)
            {
                message = TextDataManager.Change("BREAKTHROUGH_CONFIRM_SKILLUP_MESSAGE");
            }
            else
            {
                message = TextDataManager.Change("BREAKTHROUGH_CONFIRM_MESSAGE");
            }

            dialog.PopUp(
                DialogParam.BUTTON_NUM.TWO,
                message,
                () =>
                {
                    // On confirmation the Model runs the limit break and the step moves to Done,
                    // which hides the partner window and leaves the list as it is.
                    dialog.Exit();
                    this.Model.Done();
                    this.CurrentStep = Step.Done;
                    // After execution the partner placeholder covers the material area.
                    m_materialPlayerNot.SetActive(true);
                    this.ResetScrollPosition();
                },
                () =>
                {
                    dialog.Exit();
                });

            // Button captions are replaced after the popup opens, giving No to the left button and
            // Yes to the right.
            dialog.ChangeButtonText(DialogParam.BUTTON_TYPE.LEFT, TextDataManager.Change("COMMON_BUTTON_NO"));
            dialog.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, TextDataManager.Change("COMMON_BUTTON_YES"));
        }

        public void OnClickHelp()
        {
            // Loads the help page before showing the web view.
            CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelpBreakThrough);
            CTWebView.Instance.Show(null);
        }

        private void RegisterModelHandlers()
        {
            // Removed in DeregisterModelHandlers, which OnUninitialize calls.
            this.Model.SubjectChanged += Model_SubjectChanged;
            this.Model.ExecutionFormChanged += Model_ExecutionFormChanged;
        }

        private void DeregisterModelHandlers()
        {
            this.Model.SubjectChanged -= Model_SubjectChanged;
            this.Model.ExecutionFormChanged -= Model_ExecutionFormChanged;
        }

        private void Model_ExecutionFormChanged(Model sender, Model.ExecutionFormChangedEventArgs args)
        {
            // The partner window is visible only when the new form is WithPlayer and a partner is
            // chosen.
            bool isFormMatch = args.To == ExecutionForm.WithPlayer;
            bool isMaterialSelected = sender.IsMaterialPlayerSelected;
            bool visible = isFormMatch && isMaterialSelected;
            m_materialPlayerIndicator.SetPlayerWindowVisible(visible);

            // Likewise, the item window needs the WithItem form and a chosen item, so at most one
            // material window is visible.
            isFormMatch = args.To == ExecutionForm.WithItem;
            isMaterialSelected = sender.IsMaterialItemSelected;
            visible = isFormMatch && isMaterialSelected;
            m_materialItemWindow.gameObject.SetActive(visible);
            // The placeholder and its message depend on the material choice, so they are refreshed
            // here too.
            this.RefreshNoPlayerLabel();
        }

        private void Model_SubjectChanged(Model sender, Model.SubjectChangedEventArgs args)
        {
            // Each subject has its own title text and background colour; None and any other value
            // share the base-selection prompt in black.
            switch (args.To)
            {
                case Subject.None:
                default:
                    SetTitleLabel(TextDataManager.Change("BREAKTHROUGH_BASE_SELECT_MESSAGE_SUBJECT"), Color.black, true);
                    break;

                case Subject.MaxLevelUp:
                    SetTitleLabel(TextDataManager.Change("BREAKTHROUGH_SUBJECT"), Color.blue, true);
                    break;

                case Subject.SkillLevelUp:
                    SetTitleLabel(TextDataManager.Change("BREAKTHROUGH_SKILLUP_SUBJECT"), Color.red, true);
                    break;
            }
        }

        private void ItemPopupClosed(bool isDecide)
        {
            Debug.Log("ItemPopupClosed: " + isDecide);

            // Cancelling the popup leaves the current material unchanged.
            if (isDecide)
            {
                var popup = this.Model.Scene.ItemPopup;
                var item = popup.SelectedItem;
                Debug.Log("選ばれたアイテム:\n" + item);
                // 0 when the popup reports no selection, which clears the item in
                // SelectMaterialItem.
                int itemId = popup.IsItemSelected ? item.item_id : 0;
                SelectMaterialItem(itemId);
            }
        }

        private void RegisterPlayerDetailHandlers()
        {
            this.Model.Scene.PlayerDetailController.Opening += PlayerDetailOpening;
            this.Model.Scene.PlayerDetailController.Closing += PlayerDetailClosing;
        }

        private void DeregisterPlayerDetailHandlers()
        {
            this.Model.Scene.PlayerDetailController.Opening -= PlayerDetailOpening;
            this.Model.Scene.PlayerDetailController.Closing -= PlayerDetailClosing;
        }

        private void PlayerDetailOpening(PlayerDetailController sender, UserPlayerData userPlayer)
        {
            Debug.Log("選手詳細が開かれる前");
            // Fades the title area out over the detail view's own animation duration.
            TweenUtils.FadeTo(m_titleLabel.transform.parent, 1.0f, 0.0f, sender.AnimationDuration);
        }

        private void PlayerDetailClosing(PlayerDetailController sender)
        {
            Debug.Log("選手詳細が閉じられる前");
            // Fades the title area back in as the detail view closes.
            TweenUtils.FadeTo(m_titleLabel.transform.parent, 0.0f, 1.0f, sender.AnimationDuration);
        }

        public void OnClickSearch()
        {
            Debug.Log("<color=gray>選手検索ボタン</color>");

            // Search is offered only during base selection.
            if (this.CurrentStep == Step.BaseSelect)
            {
                this.Model.Scene.OpenUserSearchPopup(this.Model.GetBasePlayerList());
            }
        }

        public override void SceneSearchPopupClosed(bool isDecide)
        {
            Debug.Log("<color=gray>選手検索が閉じられた（決定？: " + isDecide + "）</color>");

            if (isDecide)
            {
                // On confirm, the list is rebuilt from TeamUtility._UserPlayerDataArray, copied
                // into a new List.
                List<UserPlayerData> list = new List<UserPlayerData>(TeamUtility._UserPlayerDataArray);
                m_playerList.Destroy();
                m_playerList.Create(list);
            }
        }

        private void ResetScrollPosition()
        {
            m_informationScrollView.ResetPosition();
        }

        /// <summary>
        /// Holds the selected row index for one list, with -1 meaning none.
        /// </summary>
        private struct ListSelectionInfo
        {
            public int SelectedIndex { get; set; }
        }

        /// <summary>
        /// The numeric values index m_selectionInfos: BasePlayer is 1 and MaterialPlayer is 2,
        /// within the MaxListType size of 3.
        /// </summary>
        private enum ListType
        {
            Unknown = -1,
            None,
            BasePlayer,
            MaterialPlayer
        }

        /// <summary>
        /// The screen moves from BaseSelect to MaterialSelect and then to Done after execution;
        /// None is the state before the first analyzer callback.
        /// </summary>
        public enum Step
        {
            None = -1,
            BaseSelect,
            MaterialSelect,
            Done
        }
    }
}
