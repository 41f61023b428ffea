/*
 * Shows a filter-and-sort popup over the player list: position and rarity toggles, a sort type and
 * a sort order. Init or Open copies the player list, sets every flag to off on the first run, then
 * plays a scale and alpha open tween. Toggle handlers write into two flag dictionaries plus the
 * sort fields, and do nothing until the first init has finished (m_isRun). Decide builds
 * conditions from that state, filters by rarity, then filters and sorts by position, and passes
 * any non-empty result to TeamUtility.SetAllUserPlayerData. The close tween's finish callback
 * reports the positive or negative answer through callBackChangeEnd.
 */
using System;
using System.Collections;
using System.Linq;
using DataBase;
using Network;
using UnityEngine;
using Util;

public class SearchPopupGroup : Popups.PopupBase
{
    /// <summary>検索条件選択モード</summary>
    public enum Usage
    {
        /// <summary>無指定</summary>
        None = 0,

        /// <summary>編成</summary>
        TeamEdit,

        /// <summary>訓練</summary>
        Training,

        /// <summary>限界突破</summary>
        Breakthrough,

        /// <summary>強化合成</summary>
        Transfer,
    }

    // ポップアップ内の設定項目
    [SerializeField, Header("--- ポップアップ内の設定項目 ---")]
    private Usage m_usage;

    /// <summary>
    /// Indexed by position - 1 for positions 1 to 5, so it needs at least five toggles in position
    /// order.
    /// </summary>
    [SerializeField, Header("--- UI ---")]
    private UIToggle[] PositionToggleArray;

    /// <summary>
    /// Indexed by rarity - 1 for rarities 1 to 8, so it needs at least eight toggles in rarity
    /// order.
    /// </summary>
    [Header("--- UI ---")]
    [SerializeField]
    private UIToggle[] RarityToggleArray;

    /// <summary>
    /// Indexed by sort type - 1, so entry 0 belongs to Stamina_Bench and entry 4 to CreateData.
    /// </summary>
    [SerializeField]
    private UIToggle[] ConditionToggleArray;

    // ウィンドウ開閉アニメーション
    [Header("--- ウィンドウ開閉アニメーション ---")]
    [SerializeField]
    private TweenAlpha TwAlpha;

    [SerializeField]
    private TweenScale TwScale;

    /// <summary>
    /// Set from the argument of InitInternal; the close tween's finish handler calls it with the
    /// final answer.
    /// </summary>
    private ChangeEnd callBackChangeEnd;

    /// <summary>
    /// Only ever set true, at the end of the first InitInternal, so the flag defaults are applied
    /// once and the toggle handlers stay inert until then.
    /// </summary>
    private bool m_isRun;
    /// <summary>
    /// Flips on each press of the all button, so the first press selects every position and the
    /// second clears them all.
    /// </summary>
    private bool m_isAllCheck;

    /// <summary>
    /// Filled with positions 1 to 5 on the first init; the Conditions getter indexes it directly
    /// and would throw on a missing key.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<PositionId, bool> m_isSearchPositionDictionary =
        new System.Collections.Generic.Dictionary<PositionId, bool>();

    /// <summary>
    /// Filled with rarities 1 to 8 on the first init; RarityConditions indexes it directly.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<RarityId, bool> m_isSearchRarityDictionary =
        new System.Collections.Generic.Dictionary<RarityId, bool>();

    /// <summary>
    /// Applied to the condition toggles on the first init and copied into both condition structs.
    /// </summary>
    private PlayerSortType m_searchConditionIndex = PlayerSortType.Stamina_Bench;
    /// <summary>
    /// Changed only by OnOrderPush; copied into both condition structs.
    /// </summary>
    private SortOrder m_eSortOrder = SortOrder.Descending;

    /// <summary>
    /// Private copy of the list being searched; Cancel sets it to null, which makes a later Search
    /// return false until Init or Open fills it again.
    /// </summary>
    private UserPlayerData[] mChangePlayerList;

    /// <summary>
    /// Passed as the duration to both the open tweens and the close tweens.
    /// </summary>
    [SerializeField]
    private float AnimatiolnRate = 0.15f;

    /// <summary>
    /// Indexed by rarity - 1, in the same way as RarityToggleArray.
    /// </summary>
    [SerializeField]
    private UILabel[] RarityLabel;

    /// <summary> プレイヤーのソートタイプ </summary>
    public enum PlayerSortType
    {
        /// <summary>
        /// Has no case in Sort, so it falls through to the Stamina_Bench sort.
        /// </summary>
        None = 0,

        /// <summary> スタミナ / 控え </summary>
        Stamina_Bench = 1,

        /// <summary> 総戦闘力 </summary>
        TotalPower = 2,

        /// <summary> レベル </summary>
        Level = 3,

        /// <summary> レアリティ </summary>
        Rarity = 4,

        /// <summary> 獲得日順 </summary>
        CreateData = 5,
    }

    /// <summary>条件つき検索の条件</summary>
    public struct SearchConditions
    {
        /// <summary>ポジション指定</summary>
        public PositionFlags positionFlags;

        /// <summary>ソート種類</summary>
        public PlayerSortType sortType;

        /// <summary>ソート順</summary>
        public SortOrder sortOrder;
    }

    /// <summary>条件つき検索の条件</summary>
    public struct SearchRarityConditions
    {
        /// <summary>レアリティ指定</summary>
        public RarityFlags rarityFlags;

        /// <summary>ソート種類</summary>
        public PlayerSortType sortType;

        /// <summary>ソート順</summary>
        public SortOrder sortOrder;
    }

    /// <summary>
    /// プレイヤー列挙を条件に従い整列する処理の型。
    /// </summary>
    public delegate UserPlayerData[] SortMethod(
        UserPlayerData[] source, SortOrder order);

    /// <summary>
    /// プレイヤー列挙を条件に従い検索絞り込みをする処理の型。
    /// </summary>
    public delegate UserPlayerData[] SearchMethod(
        System.Collections.Generic.IEnumerable<UserPlayerData> source,
        SearchConditions conditions);

    /// <summary>
    /// Receives m_isPositiveAnswer when the close tween finishes.
    /// </summary>
    public delegate void ChangeEnd(bool in_isDecide = true);

    private void Start()
    {
        // Called once, when Unity first runs this component.
        FitToScreenSize();
    }

    public void Init(ChangeEnd in_callbackChangeEnd, UserPlayerData[] list)
    {
        // Runs as a coroutine, so the caller returns before the list is set and before the open
        // tween ends.
        StartCoroutine(InitInternal(in_callbackChangeEnd, list));
    }

    private IEnumerator InitInternal(ChangeEnd in_callbackChangeEnd, UserPlayerData[] list)
    {
        // Runs before the one-frame wait, so the copied list exists before anything else happens.
        SetupChangePlayerList(list);

        // リスト生成だけTween無しで1フレーム待つ
        yield return null;

        if (callBackChangeEnd != null)
        {
            // The stored callback is always replaced by the argument, so the Open path, which
            // passes null, drops a callback that an earlier Init stored.
            callBackChangeEnd = null;
        }
        callBackChangeEnd = in_callbackChangeEnd;
        
        // Applies the default state only on the first init; later opens keep the user's previous
        // selections.
        if (!m_isRun)
        {
            // i runs from 1 to 5, the same position range that the Conditions getter reads.
            for (int i = 1; i < 6; i++)
            {
                var position = (PositionId)i;
                this.SetPositionFlag(position, false);
            }
            // i runs from 1 to 8, the same rarity range that RarityConditions reads.
            for (int i = 1; i < 9; i++)
            {
                var rarity = (RarityId)i;
                this.SetRarityFlag(rarity, false);
            }

            // m_isRun is still false here, so SetSortType always turns on the toggle for the
            // stored sort type.
            this.SetSortType(m_searchConditionIndex);
            m_isRun = true;
        }

        // The open tween plays only when the object is active. If it is not, the coroutine ends at
        // once.
        if (gameObject.activeSelf)
        {
            this.RunOpenAnimation();

            // Waits for the alpha tween's finish callback to clear IsTweenRunning, so Open's
            // loading call only ends after the popup is fully shown.
            while (this.IsTweenRunning)
                yield return null;
        }
    }

    private void SetupChangePlayerList(UserPlayerData[] list)
    {
        // A null list means the search uses TeamUtility._UserPlayerDataArray.
        if (list == null)
        {
            list = TeamUtility._UserPlayerDataArray;
        }

        // Copies the elements into a new array, so later reordering or reassignment of the source
        // array does not change what is searched.
        var cache = new UserPlayerData[list.Length];
        list.CopyTo(cache, 0);

        mChangePlayerList = cache;
    }

    public override bool Open()
    {
        // Passing null makes the search fall back to TeamUtility._UserPlayerDataArray.
        return OpenWithPlayers(null);
    }

    public bool OpenWithPlayers(System.Collections.Generic.IEnumerable<UserPlayerData> userPlayers)
    {
        // A second Open while the popup is open does nothing and returns false.
        if (this.IsOpened)
        {
            return false;
        }

        // The answer starts negative, so a close without a successful Decide reports false.
        this.m_isPositiveAnswer = false;
        // Sets scale and alpha to zero before the popup becomes visible, so the first visible
        // frame is not full size.
        this.SetupBeforeOpen();
        this.SetVisible(true);
        // The enumerable is turned into an array here; null stays null and triggers the fallback
        // list.
        StartCoroutine(this.OpenInternal((userPlayers != null)
                                    ? userPlayers.ToArray()
                                    : null));
        return true;
    }

    private IEnumerator OpenInternal(UserPlayerData[] userPlayers)
    {
        // Paired with DestroyObj after the full init, including the wait for the open tween.
        LoadingManager.Instance.ShortLoadingDraw(true);

        // Passes a null callback, so popups opened this way report their result through OnClosed
        // only.
        yield return StartCoroutine(InitInternal(null, userPlayers));

        LoadingManager.Instance.DestroyObj();
    }

    public override bool Close()
    {
        if (!this.IsOpened)
        {
            return false;
        }

        // A close request during an open or close tween is refused, which prevents overlapping
        // tweens.
        if (this.IsTweenRunning)
        {
            return false;
        }

        this.RunCloseAnimation();
        return true;
    }

    protected override bool Decide()
    {
        // Decide does nothing before the first init, because the dictionaries that the condition
        // getters read are empty until then.
        if (!this.m_isRun)
        {
            return false;
        }

        // The answer is set to true before Close, because the close tween reports it only when the
        // tween finishes.
        if (this.Search())
        {
            this.m_isPositiveAnswer = true;
            this.Close();
        }
        else
        {
            // An empty result, a null list or a caught exception all end here. The dialog's button
            // closes the popup with a negative answer.
            var message = TextDataManager.Change("COMMON_MESSAGE_NO_PLAYER_SEARCH");
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, message,
                                             () =>
                                             {
                                                 SimpleDialogManager.Instance.Exit();
                                                 this.m_isPositiveAnswer = false;
                                                 this.Close();
                                             }, null);
        }
        // Returns true in both branches, because the result is handled either way.
        return true;
    }

    protected override bool Cancel()
    {
        // Dropping the list means the next Decide fails until Init or Open supplies a new one.
        mChangePlayerList = null;

        this.m_isPositiveAnswer = false;
        return this.Close();
    }

    public void OnSearchCheck()
    {
        this.Decide();
    }

    public void OnOk()
    {
    }

    public void OnCancel()
    {
    }

    public void OnBackStep()
    {
        this.Cancel();
    }

    public void OnPushAllButton()
    {
        if (!this.m_isRun)
        {
            return;
        }

        // The state flips before it is applied, so all five toggles and their dictionary entries
        // receive the same new value.
        this.m_isAllCheck = !this.m_isAllCheck;

        for (var i = 0; i < this.PositionToggleArray.Length; i++)
        {
            // The array index i maps to position i + 1, which matches the position - 1 indexing
            // used elsewhere.
            var position = (PositionId)i + 1;
            this.PositionToggleArray[i].value = this.m_isAllCheck;

            // Entries are only updated, never added, so before the first init this loop changes
            // only the toggles.
            if (this.m_isSearchPositionDictionary.ContainsKey(position))
            {
                this.m_isSearchPositionDictionary[position] = this.m_isAllCheck;
            }
        }
    }

    private void SetupBeforeOpen()
    {
        // スケールを設定
        var scale = new Vector3(0f, 0f, 0f);
        // Sets both the current scale and the tween's start value to zero, so RunOpenAnimation
        // grows the popup from nothing.
        this.TwScale.transform.localScale = scale;
        this.TwScale.from = scale;

        // 透明度を設定
        float alpha = 0;
        // Needs a UISprite on the alpha tween's object; the result is used without a null check.
        this.TwAlpha.GetComponent<UISprite>().alpha = alpha;
        this.TwAlpha.from = alpha;
    }

    private void RunOpenAnimation()
    {
        // ポップアップ表示アニメーションスタート
        this.TwScale = TweenScale.Begin(this.TwScale.gameObject, this.AnimatiolnRate, new Vector3(1f, 1f, 1f));

        // 透明度のアニメーションを開始
        this.TwAlpha = TweenAlpha.Begin(this.TwAlpha.gameObject, this.AnimatiolnRate, 1f);
        // アニメーション終了コールバック登録
        EventDelegate.Add(this.TwAlpha.onFinished, () => this.IsTweenRunning = false);

        // Tween実行中フラグON
        this.IsTweenRunning = true;
    }

    private void RunCloseAnimation()
    {
        // スケール更新
        this.TwScale = TweenScale.Begin(this.TwScale.gameObject, this.AnimatiolnRate, new Vector3(0f, 0f, 0f));
        // Set after Begin, so the shrink always starts from full scale, even if the open tween was
        // cut short.
        this.TwScale.from = new Vector3(1f, 1f, 1f);

        // 透明度アニメーション開始
        this.TwAlpha = TweenAlpha.Begin(this.TwAlpha.gameObject, this.AnimatiolnRate, 0f);
        // Likewise forces the fade to start from fully opaque.
        this.TwAlpha.from = 1f;
        // アニメーション終了コールバック登録
        EventDelegate.Add(this.TwAlpha.onFinished,
                          () =>
                          {
                              if (this.callBackChangeEnd != null)
                              {
                                  // The caller hears the answer before the popup is hidden and
                                  // before OnClosed runs.
                                  this.callBackChangeEnd(this.m_isPositiveAnswer);
                              }

                              this.SetVisible(false);
                              this.IsTweenRunning = false;
                              this.OnClosed();
                          }, true);

        // Tween実行中フラグON
        this.IsTweenRunning = true;
    }

    private void ChangeIconColor(PositionId in_positionId, bool in_isCheckMark)
    {
        // Tints only child widgets named "Background": white when checked and grey otherwise,
        // which matches SetPositionFlag's colouring.
        var widgetArray = this.PositionToggleArray[(int)in_positionId - 1].GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgetArray)
        {
            if (widget.name == "Background")
            {
                widget.color = in_isCheckMark
                                   ? new Color(1f, 1f, 1f)
                                   : new Color(0.4f, 0.4f, 0.4f);
            }
        }
    }

    public void OnOrderPush()
    {
        if (!this.m_isRun)
        {
            return;
        }

        // Acts only when a toggle turns on. Turning one off leaves the stored order unchanged.
        if (UIToggle.current.value)
        {
            // The toggle's name must hold an integer after its first underscore; for example, a
            // name ending "_1" gives (SortOrder)1. A name without one throws.
            var index = int.Parse(UIToggle.current.name.Split('_')[1]);
            this.m_eSortOrder = (SortOrder)index;
        }
    }

    public void OnTogglePositionPush()
    {
        if (!this.m_isRun)
        {
            return;
        }

        var toggle = UIToggle.current;
        var name = toggle.name;
        // For example, a toggle named "Pos_3" sets the flag for PositionId 3 to the toggle's new
        // value.
        var position = (PositionId)int.Parse(name.Split('_')[1]);
        this.SetPositionFlag(position, toggle.value);
        Debug.Log("<color=lime>TogglePositionPush = " + name + "</color>");
    }

    public void OnToggleRarityPush()
    {
        if (!this.m_isRun)
        {
            return;
        }

        var toggle = UIToggle.current;
        var name = toggle.name;
        // The number after the underscore must be 1 to 8, because SetRarityFlag indexes arrays
        // with rarity - 1.
        var rarity = (RarityId)int.Parse(name.Split('_')[1]);
        this.SetRarityFlag(rarity, toggle.value);
        Debug.Log("<color=lime>ToggleRarityPush = " + name + " ToggleValue = " + toggle.value + "</color>");
    }

    public void OnToggleConditionPush()
    {
        if (!this.m_isRun)
        {
            return;
        }

        var name = UIToggle.current.name;
        // The parsed number must be 1 to 5 to index ConditionToggleArray inside SetSortType.
        var sortType = (PlayerSortType)int.Parse(name.Split('_')[1]);
        this.SetSortType(sortType);
    }

    public bool IsSelectPosition
    {
        get
        {
            var result = false;
            // ORs the five flags, so the result is true when any position is selected. Missing
            // keys count as false.
            for (var i = 1; i < 6; i++)
            {
                var position = (PositionId)i;
                if (this.m_isSearchPositionDictionary.ContainsKey(position))
                {
                    result |= this.m_isSearchPositionDictionary[position];
                }
            }

            return result;
        }
    }

    public bool IsSelectRarity
    {
        get
        {
            var result = false;
            // Same check over rarities 1 to 8.
            for (var i = 1; i < 9; i++)
            {
                var rarity = (RarityId)i;
                if (this.m_isSearchRarityDictionary.ContainsKey(rarity))
                {
                    result |= this.m_isSearchRarityDictionary[rarity];
                }
            }

            return result;
        }
    }

    private void SetPositionFlag(PositionId position, bool select)
    {
        // Adds the key on first use, which is how InitInternal fills the dictionary; later calls
        // only overwrite.
        if (this.m_isSearchPositionDictionary.ContainsKey(position))
        {
            this.m_isSearchPositionDictionary[position] = select;
        }
        else
        {
            this.m_isSearchPositionDictionary.Add(position, select);
        }

        // Repeats the Background tint for the matching toggle, so the dictionary and the colour
        // stay in step.
        var widgetArray = this.PositionToggleArray[(int)position - 1].GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgetArray)
        {
            if (widget.name == "Background")
            {
                widget.color = select ? new Color(1f, 1f, 1f) : new Color(0.4f, 0.4f, 0.4f);
            }
        }
    }

    /// <summary>
    /// The channels are float divisions, so each lies between 0 and 1.
    /// </summary>
    readonly Color COLOR_RARITY_TOGGLE_ON = new Color(40f/255, 75f/255, 125f/255);
    readonly Color COLOR_RARITY_TOGGLE_OFF = new Color(0.2f, 0.2f, 0.2f);
    private void SetRarityFlag(RarityId rarity, bool select)
    {
        if (this.m_isSearchRarityDictionary.ContainsKey(rarity))
        {
            this.m_isSearchRarityDictionary[rarity] = select;
        }
        else
        {
            this.m_isSearchRarityDictionary.Add(rarity, select);
        }

        var widgetArray = this.RarityToggleArray[(int)rarity - 1].GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgetArray)
        {
            if (widget.name == "Background")
            {
                // Uses the rarity colour pair rather than the white and grey used for positions.
                widget.color = select ? COLOR_RARITY_TOGGLE_ON : COLOR_RARITY_TOGGLE_OFF;
            }
        }

        if (select)
        {
            // Wraps the rarity number in NGUI colour tags; TextDataManager.Change inserts it into
            // the COMMON_STAR_NUMBER text, and the outer tags colour the rest.
            string fmt = "[ffffff]" + ((int)rarity).ToString() + "[-]";
            this.RarityLabel[(int)rarity - 1].text = "[ffB200]" + TextDataManager.Change("COMMON_STAR_NUMBER", fmt) + "[-]";
        }
        else
        {
            // The unselected label uses a different pair of colour tags around the same text.
            string fmt = "[666666]" + ((int)rarity).ToString() + "[-]";
            this.RarityLabel[(int)rarity - 1].text = "[645000]" + TextDataManager.Change("COMMON_STAR_NUMBER", fmt) + "[-]";
        }
    }

    private void SetSortType(PlayerSortType sortType)
    {
        // Clears every condition toggle first, so at most one stays on.
        for (var i = 0; i < this.ConditionToggleArray.Length; i++)
        {
            this.ConditionToggleArray[i].value = false;
        }

        // After the first init, pushing the condition that is already selected leaves every
        // condition toggle off and the stored sort type unchanged.
        if (!this.m_isRun || sortType != this.m_searchConditionIndex)
        {
            this.ConditionToggleArray[(int)sortType - 1].value = true;
            this.m_searchConditionIndex = sortType;
        }
        Debug.Log("<color=lime>ToggleConditionPush = " + sortType + "</color>");
    }

    /// <summary>
    /// 指定ポジションのプレイヤーだけ抜き出す(ポジション条件による検索)
    /// </summary>
    /// <param name="userPlayers">抜き出し元の配列</param>
    /// <param name="positions">抜き出したいポジション</param>
    private static UserPlayerData[] ExtractByPositions(System.Collections.Generic.IEnumerable<UserPlayerData> userPlayers, PositionFlags positions)
    {
        // A zero flag set means no filter: every player is returned in a new array.
        if (positions == 0)
        {
            return userPlayers.ToArray();
        }

        var playersIe = userPlayers;

        playersIe = PlayerDataUtility.ExtractPlayers(playersIe, n =>
            {
                // Players whose master data is missing are dropped from the result.
                var data = Players.Get(n.player_id);
                if (data == null)
                {
                    return false;
                }

                // Matches only on position_id_main from the master data.
                return PlayerDataUtility.IsInFlag((PositionId)data.position_id_main, positions);
            });
        return playersIe.ToArray();
    }

    /// <summary>
    /// 指定レアリティのプレイヤーだけ抜き出す(レアリティ条件による検索)
    /// </summary>
    /// <param name="userPlayers">抜き出し元の配列</param>
    /// <param name="rarities">抜き出したいレアリティ</param>
    private static UserPlayerData[] ExtractByRarities(System.Collections.Generic.IEnumerable<UserPlayerData> userPlayers, RarityFlags rarities)
    {
        // A zero flag set returns every player, as ExtractByPositions does.
        if (rarities == 0)
        {
            return userPlayers.ToArray();
        }

        var playersIe = userPlayers;

        playersIe = PlayerDataUtility.ExtractPlayers(playersIe, n =>
        {
            var data = Players.Get(n.player_id);
            if (data == null)
            {
                return false;
            }

            // Integer division by 10 drops the last digit; for example, a rarity_id of 43 is
            // checked as RarityId 4.
            int r = data.rarity_id / 10;
            return PlayerDataUtility.IsInRarityFlag((RarityId)r, rarities);
        });
        return playersIe.ToArray();
    }

    /// <summary>
    /// 検索項目のうち、レアリティ星(基本)の取得処理
    /// </summary>
    private static int SortItemRarityStar(UserPlayerData userPlayer)
    {
        var rarity = Rarities.Get(userPlayer.rarity_id);
        // Falls back to 0 when no rarity row exists, so such players still sort without throwing.
        return rarity != null ? rarity.rarity : 0;
    }

    /// <summary>
    /// 検索項目のうち、キャラ被りIDの取得処理
    /// </summary>
    private static int SortItemSamePlayerId(UserPlayerData userPlayer)
    {
        var player = Players.Get(userPlayer.player_id);
        // Falls back to 0 when the player row is missing.
        return player != null ? player.same_player_id : 0;
    }

    /// <summary>
    /// ソート処理。スタミナ 控えから
    /// </summary>
    /// <param name="userPlayers">ソートするプレイヤーの列挙子</param>
    private UserPlayerData[] SortByStartingMember(UserPlayerData[] userPlayers, SortOrder order)
    {
        // The order argument is not passed on; the result depends only on SortAsDefault, with the
        // flag true when m_usage is Transfer.
        return PlayerDataUtility.SortAsDefault(userPlayers, m_usage == Usage.Transfer).ToArray();
    }

    /// <summary>
    /// ソート処理。総戦闘力順
    /// </summary>
    /// <param name="userPlayers">ソートするプレイヤーの列挙子</param>
    private UserPlayerData[] SortByTotalPower(
        System.Collections.Generic.IEnumerable<UserPlayerData> userPlayers, SortOrder order)
    {
        // The chosen order applies to the power key and the star key; the same-player key gets no
        // order, so it uses LinqSorter's default.
        return userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>
            {
                func = n => TeamUtility.TotalPower(n),
                order = order,
            },
            new LinqSorter<UserPlayerData>
            {
                func = n=> SortItemRarityStar(n),
                order = order
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => SortItemSamePlayerId(n),
            }
            );
    }

    /// <summary>
    /// ソート処理。レベル順
    /// </summary>
    /// <param name="userPlayers">ソートするプレイヤーの列挙子</param>
    private UserPlayerData[] SortByLevel(UserPlayerData[] userPlayers, SortOrder order)
    {
        // Same key layout as the total power sort, with level as the first key.
        return userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>
            {
                func = n => n.level,
                order = order,
            },
            new LinqSorter<UserPlayerData>
            {
                func = n=> SortItemRarityStar(n),
                order = order
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => SortItemSamePlayerId(n),
            }
            );
    }

    /// <summary>
    /// ソート処理。レアリティ順
    /// </summary>
    /// <param name="userPlayers">ソートするプレイヤーの列挙子</param>
    private UserPlayerData[] SortByRarity(UserPlayerData[] userPlayers, SortOrder order)
    {
        // Only the star key follows the chosen order; rarity_id and exp_total are always
        // descending.
        return userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>
            {
                func = n=> SortItemRarityStar(n),
                order = order
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => SortItemSamePlayerId(n),
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => n.rarity_id,
                order = SortOrder.Descending,
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => n.exp_total,
                order = SortOrder.Descending,
            }
            );
    }

    /// <summary>
    /// ソート処理。作成日順
    /// </summary>
    /// <param name="_userPlayers">ソートするプレイヤーの列挙子</param>
    private UserPlayerData[] SortByCreatedDate(UserPlayerData[] _userPlayers, SortOrder _order)
    {
        // Only created_date follows the chosen order; star and exp_total are always descending.
        return _userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>
            {
                func = n => n.created_date,
                order = _order,
            },
            new LinqSorter<UserPlayerData>
            {
                func = n=> SortItemRarityStar(n),
                order = SortOrder.Descending
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => SortItemSamePlayerId(n),
            },
            new LinqSorter<UserPlayerData>
            {
                func = n => n.exp_total,
                order = SortOrder.Descending,
            }
            );
    }

    /// <summary>
    /// ソート処理。ソートタイプによって使用するソート関数を切り替える
    /// </summary>
    /// <param name="userPlayers">ソートするプレイヤーの列挙子</param>
    /// <param name="sortType">ソートタイプ</param>
    /// <param name="order">ソートの昇順・降順</param>
    /// <returns>ソート済みプレイヤー</returns>
    private UserPlayerData[] Sort(
        UserPlayerData[] userPlayers,
        PlayerSortType sortType,
        SortOrder order = SortOrder.Descending)
    {
        SortMethod method = null;
        switch (sortType)
        {
            case PlayerSortType.Stamina_Bench:
            // None, or any value without its own case, uses the Stamina_Bench sort.
            default:
                method = this.SortByStartingMember;
                break;
            case PlayerSortType.TotalPower:
                // SortByTotalPower takes an IEnumerable, but it still fits SortMethod, because an
                // array converts by reference to IEnumerable of its element type.
                method = this.SortByTotalPower;
                break;
            case PlayerSortType.Level:
                method = this.SortByLevel;
                break;
            case PlayerSortType.Rarity:
                method = this.SortByRarity;
                break;
            case PlayerSortType.CreateData:
                method = this.SortByCreatedDate;
                break;
        }

        if (method != null)
        {
            return method(userPlayers, order);
        }

        return userPlayers.ToArray();
    }

    /// <summary>
    /// ポジション指定の検索
    /// </summary>
    /// <param name="userPlayers">検索対象</param>
    /// <param name="conditions">条件</param>
    /// <returns>検索された(ソート済み)プレイヤー</returns>
    public UserPlayerData[] SearchAtPositionDivision(
        UserPlayerData[] userPlayers,
        SearchConditions conditions)
    {
        if (userPlayers == null)
        {
            return null;
        }

        // With no position flags, the whole list is sorted as one group.
        if (conditions.positionFlags == 0)
        {
            return this.Sort(userPlayers, conditions.sortType, conditions.sortOrder);
        }

        var found = new System.Collections.Generic.List<UserPlayerData>();

        // Builds the result one position at a time, in order 1 to 5. For example, with positions 2
        // and 4 selected, the sorted position 2 players come first, followed by the sorted
        // position 4 players.
        for (int i = 1; i < 6; i++)
        {
            var pos = (PositionId)i;

            var posFlag = PlayerDataUtility.GetPositionFlag(pos);
            if (!conditions.positionFlags.HasFlag(posFlag))
            {
                continue;
            }

            var players = userPlayers;

            // 抜き出し
            players = ExtractByPositions(players, posFlag);
            // Positions with no matching player are skipped, so they add nothing to the result.
            if (players.Count() == 0)
            {
                continue;
            }

            // ソート
            players = this.Sort(players, conditions.sortType, conditions.sortOrder);

            found.AddRange(players);
        }

        return found.ToArray();
    }

    /// <summary>
    /// レアリティ指定の検索
    /// </summary>
    /// <param name="userPlayers">検索対象</param>
    /// <param name="conditions">条件</param>
    /// <returns>検索されたプレイヤー</returns>
    public UserPlayerData[] SearchAtRarityDivision(
        UserPlayerData[] userPlayers,
        SearchRarityConditions conditions)
    {
        if (userPlayers == null)
        {
            return null;
        }

        if (conditions.rarityFlags == 0)
        {
            // Returns the same array, not a copy, when no rarity is selected.
            return userPlayers;
        }

        var found = new System.Collections.Generic.List<UserPlayerData>();

        // Results are joined in rarity order 1 to 8 and are not sorted here;
        // SearchAtPositionDivision sorts them afterwards.
        for (int i = 1; i < 9; i++)
        {
            var rr = (RarityId)i;

            var rFlag = PlayerDataUtility.GetRarityFlag(rr);
            if (!conditions.rarityFlags.HasFlag(rFlag))
            {
                continue;
            }

            var players = userPlayers;

            // 抜き出し
            players = ExtractByRarities(players, rFlag);
            if (players.Count() == 0)
            {
                continue;
            }

            found.AddRange(players);
        }

        return found.ToArray();
    }

    /// <summary>
    /// 絞り込み
    /// </summary>
    private bool Search()
    {
        // The list is null after Cancel, and both searches then return null, so the method returns
        // false.
        var players = this.mChangePlayerList;
        try
        {
            // Rarity filtering runs first; the position step then filters and sorts what remains.
            players = this.SearchAtRarityDivision(players, this.RarityConditions);
            players = this.SearchAtPositionDivision(players, this.Conditions);
        }
        catch (Exception ex)
        {
            // Any exception from a search or sort is logged and treated as finding no players.
            Debug.LogError(ex.ToString());
            return false;
        }

        if (players == null || players.Length == 0)
        {
            return false;
        }

        // Only a non-empty result is passed on.
        TeamUtility.SetAllUserPlayerData(players);
        return true;
    }

    /// <summary>絞り込む条件</summary>
    public SearchConditions Conditions
    {
        get
        {
            var c = new SearchConditions();
            for (int i = 1; i < 6; i++)
            {
                var pos = (PositionId)i;
                // Throws if positions 1 to 5 are not all in the dictionary; the first InitInternal
                // run puts them there.
                if (m_isSearchPositionDictionary[pos])
                {
                    // For example, with positions 1 and 3 selected, positionFlags becomes
                    // GetPositionFlag(1) | GetPositionFlag(3).
                    c.positionFlags |=  PlayerDataUtility.GetPositionFlag(pos);
                }
            }
            c.sortType = m_searchConditionIndex;
            c.sortOrder = m_eSortOrder;
            return c;
        }
    }
    /// <summary>絞り込む条件</summary>
    public SearchRarityConditions RarityConditions
    {
        get
        {
            var c = new SearchRarityConditions();
            for (int i = 1; i < 9; i++)
            {
                var r = (RarityId)i;
                // Throws on a missing rarity key in the same way; InitInternal fills 1 to 8.
                if (m_isSearchRarityDictionary[r])
                {
                    c.rarityFlags |=  PlayerDataUtility.GetRarityFlag(r);
                }
            }
            c.sortType = m_searchConditionIndex;
            c.sortOrder = m_eSortOrder;
            return c;
        }
    }

    public PlayerSortType SearchConditionIndex
    {
        get
        {
            return m_searchConditionIndex;
        }
    }
}
