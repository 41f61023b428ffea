/*
 * Player search popup: the user chooses positions with toggles and picks a sort type and order,
 * then Decide filters and sorts a copied player list and hands the result to TeamUtility. Opening
 * starts InitInternal in a coroutine. It copies the list, resets the toggles on the first run only
 * and plays the open tweens. m_isRun gates every input handler until that first run. Closing
 * reverses the tweens, and when the alpha tween finishes, the change-end callback and the OnClose
 * subscribers receive whether the answer was positive.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Network;
using Util;

/// <summary>
/// プレイヤー検索ポップアップの制御.
/// </summary>
public class SearchPopupGroup_trade : MonoBehaviour
{
    #region Enum

    /// <summary>
    /// 用途.
    /// </summary>
    public enum Usage
    {
        None,       // 不明.
        TeamEdit,   // チーム編成.
        Training,   // 育成.
        Breakthrough,   // 限界突破.
        Transfer,   // 譲渡.
    }

    /// <summary>
    /// InitInternal stores this callback, and the close tween calls it with m_isPositiveAnswer
    /// before OnClosed runs.
    /// </summary>
    public delegate void ChangeEnd(bool in_isDecide = true);

    #endregion Enum

    #region Classes, Structs

    /// <summary>
    /// positionFlags is a bit set of the selected positions, with zero meaning no position filter;
    /// sortType and sortOrder go straight to Sort.
    /// </summary>
    public struct SearchConditions
    {
		public PositionFlags positionFlags;
		public PlayerSortType sortType;
        public SortOrder sortOrder;
    }

    public delegate UserPlayerData[] SearchMethod(IEnumerable<UserPlayerData> source, SearchConditions conditions);

    /// <summary>
    /// Every SortBy method fits this shape, so Sort can choose one by sort type and call it the
    /// same way.
    /// </summary>
    public delegate UserPlayerData[] SortMethod(UserPlayerData[] source, SortOrder order);

    #endregion Classes, Structs

    [SerializeField]
    [Header("--- ポップアップ内の設定項目 ---")]
	private Usage m_usage = Usage.None;

    [Header("--- UI ---")]
    [SerializeField]
	private UIToggle[] PositionToggleArray = null;
    /// <summary>
    /// Indexed by sort type minus one, so PlayerSortType.None has no toggle; for example, Rarity
    /// (4) is element 3.
    /// </summary>
    [SerializeField]
	private UIToggle[] ConditionToggleArray = null;
    private ChangeEnd callBackChangeEnd;

    /// <summary>
    /// Set by the first InitInternal. Until then, the input handlers and Decide do nothing, and
    /// SetSortType always applies its argument.
    /// </summary>
    private bool m_isRun = false;
    /// <summary>
    /// Flips on each press of the all button and is not synced with the single toggles: after all
    /// are on and one is switched off, the next press turns all of them off.
    /// </summary>
    private bool m_isAllCheck = false;
	/// <summary>
	/// Private copy of the players to search; Cancel clears it.
	/// </summary>
	private UserPlayerData[] mChangePlayerList;

	public event OnCloseHandler OnClose {
		add {
			Debug.Log("ポップアップ イベントハンドラ登録"
			          + " OnClose: "
			          + value.Method.Name);

			m_closed += value;
		}
		remove {
			Debug.Log("ポップアップ イベントハンドラ削除"
			          + " OnClose: "
			          + value.Method.Name);

			m_closed -= value;
		}
	}

	public delegate void OnCloseHandler(bool isPositive);

    /// <summary>
    /// 現在の絞り込み検索条件.
    /// </summary>
    public enum PlayerSortType
    {
		None,
        Stamina_Bench,		/// スタミナ.
		TotalPower,         /// 戦力.
        Level,              /// レベル.
        Rarity,             /// レア度.
    }

	[SerializeField]
	private TweenScale tweenScale;
	[SerializeField]
	private TweenAlpha tweenAlpha;

	/// <summary>
	/// The first InitInternal fills positions 1 to 5. Conditions reads every key with the indexer,
	/// so it throws before that run.
	/// </summary>
	private readonly Dictionary<PositionId, bool> m_isSearchPositionDictionary = new Dictionary<PositionId,bool>();
	private PlayerSortType m_searchConditionIndex = PlayerSortType.Rarity;
	private SortOrder m_eSortOrder = SortOrder.Descending;

	private OnCloseHandler m_closed;

	/// <summary>
	/// OK.
	/// </summary>
	protected bool m_isPositiveAnswer = false;

    public PlayerSortType SearchConditionIndex { get { return m_searchConditionIndex; } }
    /// <summary>
    /// Positions missing from the dictionary count as unselected, so this is false before the first
    /// run.
    /// </summary>
    public bool IsSelectPosition
    {
        get
        {
            bool isAnySelect = false;
            for (int i = 1; i < 6; ++i)
            {
                PositionId positionId = (PositionId)i;
                if (m_isSearchPositionDictionary.ContainsKey(positionId))
                {
                    isAnySelect |= m_isSearchPositionDictionary[positionId];
                }
            }
            return isAnySelect;
        }
    }

    public bool IsOpen { get; set; }

    /// <summary>
    /// Example: with positions 1 and 3 on, positionFlags is the flag of 1 OR the flag of 3, and
    /// SearchAtPositionDivision splits it back into single positions.
    /// </summary>
    public SearchConditions Conditions
    {
        get
        {
            var conditions = new SearchConditions();

            for (int i = 1; i < 6; ++i)
			{
				PositionId positionId = (PositionId)i;
                if (m_isSearchPositionDictionary[positionId])
				{
					conditions.positionFlags |= positionId.GetPositionFlag();
                }
            }

			conditions.sortType = m_searchConditionIndex;
            conditions.sortOrder = m_eSortOrder;

            return conditions;
        }
    }

	void Start()
	{

	}

    /// <summary>
    /// Returns at once; the list copy, the callback and the toggle setup all happen in the
    /// coroutine.
    /// </summary>
    public void Init(ChangeEnd in_callbackChangeEnd, UserPlayerData[] list)
    {
        StartCoroutine(InitInternal(in_callbackChangeEnd, list));
    }

    private IEnumerator InitInternal(ChangeEnd in_callbackChangeEnd, UserPlayerData[] list)
    {
		// 対象の配列を格納.
		SetupChangePlayerList(list);

		// Waits one frame before storing the callback and touching the toggles.
		yield return null;

        if (callBackChangeEnd != null)
        {
            callBackChangeEnd = null;
        }

        // OpenInternal passes null here, so opening through Open or OpenWithPlayers drops any
        // callback set by an earlier Init.
        callBackChangeEnd = in_callbackChangeEnd;

        // Only the first run sets all five positions to off and applies the stored sort type;
        // later opens keep the previous choices.
        if (!m_isRun)
        {
            for (int i = 1; i < 6; ++i)
            {
                PositionId position = (PositionId) i;
                SetPositionFlag(position, false);
            }

            SetSortType(m_searchConditionIndex);

            m_isRun = true;
        }

        if (gameObject.activeSelf)
        {
            RunOpenAnimation();
        }
    }

    /// <summary>
    /// チェンジするプレイヤの一覧を格納します.
    /// </summary>
    /// <param name="list"></param>
    void SetupChangePlayerList(UserPlayerData[] list)
    {
        // A null list means all of the user's players from TeamUtility; copying into a new array
        // keeps later changes to the caller's array out of the search source.
        if (list == null)
        {
            list = TeamUtility._UserPlayerDataArray;
        }

        UserPlayerData[] resultList = new UserPlayerData[list.Length];
        list.CopyTo(resultList, 0);

        mChangePlayerList = resultList;
    }

	public bool Open()
	{
		return OpenWithPlayers(null);
	}

	/// <summary>
	/// Always returns true. The answer is reset to negative, the object is activated before the
	/// coroutine starts, and the given players are snapshotted with ToArray.
	/// </summary>
	public bool OpenWithPlayers(IEnumerable<UserPlayerData> userPlayers)
	{
		m_isPositiveAnswer = false;

		SetupBeforeOpen();
		
		gameObject.SetActive(true);

		StartCoroutine(OpenInternal(userPlayers != null ? userPlayers.ToArray() : null));

		return true;
	}

    public bool Close()
    {
        RunCloseAnimation();
        return true;
    }

    protected bool Decide()
    {
        // Returns false only before the first run, and true otherwise, whether or not any player
        // matched.
        if (!m_isRun)
        {
            return false;
        }
        // With no match, the answer stays negative, and the popup closes only when the dialog's
        // single button is pressed.
        if (Search())
        {
            m_isPositiveAnswer = true;
            Close();
        }
        else
        {
            string str = TextDataManagerBase<TextResources>.Change("COMMON_MESSAGE_NO_PLAYER_SEARCH");
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, str, () => 
            { 
                SimpleDialogManager.Instance.Exit(); 
                m_isPositiveAnswer = false;
                Close();
            }, null);
        }
        return true;
    }

    protected bool Cancel()
    {
		// With the list dropped, a later Decide without a fresh open finds no players and shows
		// the no-player dialog.
		mChangePlayerList = null;

        m_isPositiveAnswer = false;
        return Close();
    }

    public void OnSearchCheck()
    {
        Decide();
    }

    public void OnBackStep()
    {
        Cancel();
    }

    /// <summary>
    /// すべてボタンを押下した時に呼び出されます.
    /// </summary>
    public void OnPushAllButton()
    {       
        if (!m_isRun)
        {
            return;
        }

        m_isAllCheck = !m_isAllCheck;

        for (int i = 0; i < PositionToggleArray.Length; i++)
        {
			PositionId positionId = (PositionId)(i + 1);

            PositionToggleArray[i].value = m_isAllCheck;

            // All five keys exist after the first run, so this guard only skips toggles beyond the
            // fifth.
            if (m_isSearchPositionDictionary.ContainsKey(positionId))
            {
                m_isSearchPositionDictionary[positionId] = m_isAllCheck;
            }
        }
    }

	/// <summary>
	/// The short loading indicator stays up for the whole of InitInternal, including its one-frame
	/// wait.
	/// </summary>
	private IEnumerator OpenInternal(UserPlayerData[] userPlayers)
	{
		LoadingManager.Instance.ShortLoadingDraw (true);

		yield return StartCoroutine(InitInternal(null, userPlayers));

		LoadingManager.Instance.DestroyObj();
	}

	private void SetupBeforeOpen()
	{
	}

    private void RunOpenAnimation()
    {
        // IsOpen stops a second open from replaying the forward tweens.
        if (IsOpen)
        {
            return;
        }

        tweenScale.PlayForward();
        tweenAlpha.PlayForward();
        IsOpen = true;
        
		EventDelegate.Add(tweenAlpha.onFinished, () => 
		{
		});
    }

	protected virtual void OnClosed()
	{
		Debug.Log("OnClosed: " + m_closed);

		// The popup is deactivated first, and the OnClose subscribers are told afterwards.
		gameObject.SetActive (false);
		
		if (m_closed != null)
		{
			m_closed(m_isPositiveAnswer);
		}
	}

    private void RunCloseAnimation()
    {
        if (!IsOpen)
        {
            return;
        }
        tweenScale.PlayReverse();
        tweenAlpha.PlayReverse();
        IsOpen = false;
		// Registered as a one-shot handler on the alpha tween, so each close fires it once: the
		// change-end callback first, then OnClosed.
		EventDelegate.Add(tweenAlpha.onFinished, () =>
		{
            if (callBackChangeEnd!=null) callBackChangeEnd(m_isPositiveAnswer);

			OnClosed();
		}, true);
    }

    private void ChangeIconColor(PositionId in_positionId, bool in_isCheckMark)
    {
        // Same colouring as SetPositionFlag: the toggle's Background widgets turn white when
        // checked and grey at 0.4 otherwise.
        UIWidget[] uiWidgets = PositionToggleArray[(int)in_positionId - 1].GetComponentsInChildren<UIWidget>();

        foreach (UIWidget uiWidget in uiWidgets)
        {
            if (uiWidget.name == "Background")
            {
                uiWidget.color = in_isCheckMark ? new Color(1.00f, 1.00f, 1.00f) : new Color(0.40f, 0.40f, 0.40f);
            }
        }
    }

    public void OnOrderPush()
    {
        if (!m_isRun)
        {
            return;
        }

        // Toggles in a group also fire when switched off, so only the one turning on sets the
        // order. The text after the first underscore in its name is the SortOrder value; for
        // example, a name ending in _1 gives (SortOrder)1.
        if (UIToggle.current.value)
        {
            int orderType = int.Parse(UIToggle.current.name.Split('_')[1]);
            m_eSortOrder = (SortOrder)orderType;
        }
    }

    public void OnTogglePositionPush()
    {
        if (!m_isRun)
        {
            return;
        }

        UIToggle toggle = UIToggle.current;
        string name = toggle.name;

        // The number after the first underscore is the PositionId; for example, suffix _3 gives
        // position 3, which is PositionToggleArray[2].
        PositionId positionId = (PositionId)int.Parse(name.Split('_')[1]);

        SetPositionFlag(positionId, toggle.value);

		Debug.Log("<color=lime>"+"TogglePositionPush = " + name + "</color>");
    }

    public void OnToggleConditionPush()
    {
        if (!m_isRun)
        {
            return;
        }

        string sortType = UIToggle.current.name;

        // The name suffix is the PlayerSortType value; for example, _2 selects TotalPower.
        SetSortType((PlayerSortType)int.Parse(sortType.Split('_')[1]));
    }

	// ポジションフラグを設定.
	private void SetPositionFlag(PositionId position, bool select)
	{
        // Adds the key on the first run and updates it afterwards, then recolours the matching
        // toggle's background.
        if (m_isSearchPositionDictionary.ContainsKey(position))
        {
            m_isSearchPositionDictionary[position] = select;
        }
        else
        {
            m_isSearchPositionDictionary.Add(position, select);
        }

        UIWidget[] uiWidgets = PositionToggleArray[(int)position - 1].GetComponentsInChildren<UIWidget>();
        foreach (UIWidget uiWidget in uiWidgets)
        {
            if (uiWidget.name == "Background")
            {
                uiWidget.color = select ? new Color(1.00f, 1.00f, 1.00f) : new Color(0.40f, 0.40f, 0.40f);
            }
        }
    }

	// ソートタイプを設定.
	private void SetSortType(PlayerSortType sortType)
	{
		// Every toggle is cleared first. After the first run, choosing the type that is already
		// current leaves all toggles off and the type unchanged.
		for (int i = 0; i < ConditionToggleArray.Length; i++)
		{
			ConditionToggleArray [i].value = false;
		}

		// ポップアップが開かれた直後のみ.
        if (!m_isRun || sortType != m_searchConditionIndex)
        {
            ConditionToggleArray[(int)sortType - 1].value = true;
            m_searchConditionIndex = sortType;
        }

		Debug.Log("<color=lime>"+"ToggleConditionPush = " + sortType + "</color>");
	}

	private static UserPlayerData[] ExtractByPositions(IEnumerable<UserPlayerData> userPlayers, PositionFlags positions)
	{
		// With no flags, no filtering is done and every player is returned.
		if (positions == 0)
		{
			return userPlayers.ToArray();
		}

		IEnumerable<UserPlayerData> filtered = userPlayers;
		filtered = filtered.ExtractPlayers(n =>
        {
			// Players with no master data are dropped; the rest pass if their main position is
			// among the flags.
			PlayerData tmpPlayer = Players.Get(n.player_id);
			if(tmpPlayer == null){
				return false;
			}

			return ((PositionId)tmpPlayer.position_id_main).IsInFlag(positions);
        });
		return filtered.ToArray();
	}

	private static int SortItemRarityStar(UserPlayerData userPlayer)
	{
		// Missing rarity data counts as zero stars.
		RarityData rarityData = Rarities.Get(userPlayer.rarity_id);
		
		int rarityStar = (rarityData != null) ? rarityData.rarity : 0;
		
		return rarityStar;
	}

	// 同一選手番号での比較用.
	private static int SortItemSamePlayerId(UserPlayerData userPlayer)
	{
		PlayerData playerData = Players.Get(userPlayer.player_id);
		
		int nVal = (playerData != null) ? playerData.same_player_id : 0;
		
		return nVal;
	}

	/// <summary>
	/// 先発順に合わせた昇順で並べ替えます.
	/// </summary>
	/// <returns>並べ替え済み配列</returns>
	/// <param name="userPlayers">並び変え対象のプレイヤーリスト</param>
	/// <param name="order">並び順序</param>
	private UserPlayerData[] SortByStartingMember(UserPlayerData[] userPlayers, SortOrder order)
	{
        // 並び順序関係なく先発順を呼び出す関数にしているので、
        // orderを無視しています.
        IEnumerable<UserPlayerData> filtered = userPlayers;

        // order is ignored; the default starting order differs only when the usage is Transfer.
        filtered = filtered.SortAsDefault(m_usage == Usage.Transfer);

		return filtered.ToArray();
    }

	/// <summary>
	/// 総合戦闘力に合わせいた昇順で並べ替えます.
	/// </summary>
	/// <returns>並べ替え済み配列</returns>
	/// <param name="userPlayers">並び変え対象のプレイヤーリスト</param>
	/// <param name="order">並び順序</param>
	private UserPlayerData[] SortByTotalPower(IEnumerable<UserPlayerData> userPlayers, SortOrder order)
	{
        // Keys in priority order: total power and rarity stars follow order, then same_player_id,
        // with LinqSorter's default order, breaks ties.
        UserPlayerData[] filtered = userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>{func = n => TeamUtility.TotalPower(n), order = order, },
            new LinqSorter<UserPlayerData>{func = n => SortItemRarityStar(n), order = order, },
            new LinqSorter<UserPlayerData>{func = n => SortItemSamePlayerId(n), }
		);

		return filtered;
	}

	/// <summary>
	/// 現在のレベルに合わせた昇順で並べ替えます.
	/// </summary>
	/// <returns>並べ替え済み配列</returns>
	/// <param name="userPlayers">並び変え対象のプレイヤーリスト</param>
	/// <param name="order">並び順序</param>
	private UserPlayerData[] SortByLevel(UserPlayerData[] userPlayers, SortOrder order)
	{
        UserPlayerData[] filtered = userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>{func = n => n.level, order = order, },
            new LinqSorter<UserPlayerData>{func = n => SortItemRarityStar(n), order = order, },
            new LinqSorter<UserPlayerData>{func = n => SortItemSamePlayerId(n), }
		);

		return filtered;
	}

	/// <summary>
	/// 保有選手に合わせた昇順で並べ替えます.
	/// </summary>
	/// <returns>並べ替え済み配列</returns>
	/// <param name="userPlayers">並び変え対象のプレイヤーリスト</param>
	/// <param name="order">並び順序</param>
	private UserPlayerData[] SortByRarity(UserPlayerData[] userPlayers, SortOrder order)
	{
        // Stars follow order, then same_player_id breaks ties, then rarity_id and total
        // experience, both always descending.
        UserPlayerData[] filtered = userPlayers.SortOrderBy(
            new LinqSorter<UserPlayerData>{func = n => SortItemRarityStar(n), order = order, },
            new LinqSorter<UserPlayerData>{func = n => SortItemSamePlayerId(n), },
            new LinqSorter<UserPlayerData>{func = n => n.rarity_id,       order = SortOrder.Descending, },
           	new LinqSorter<UserPlayerData>{func = n => n.exp_total,       order = SortOrder.Descending, }
		);

		return filtered;
	}

	private UserPlayerData[] Sort(UserPlayerData[] userPlayers, PlayerSortType sortType, SortOrder order = SortOrder.Descending)
    {
        SortMethod sortMethod = null;

        // default shares the Stamina_Bench branch, so None and any unknown value also get the
        // starting-member sort.
        switch (sortType)
        {
			case PlayerSortType.Stamina_Bench:
            default:
				sortMethod = SortByStartingMember;
                break;
			case PlayerSortType.TotalPower:
				sortMethod = SortByTotalPower;
                break;
            case PlayerSortType.Level:
				sortMethod = SortByLevel;
                break;
            case PlayerSortType.Rarity:
				sortMethod = SortByRarity;
                break;
        }

        if (sortMethod == null)
        {
			return userPlayers.ToArray();
        }

        return sortMethod(userPlayers, order);
    }

    public UserPlayerData[] SearchAtPositionDivision(UserPlayerData[] userPlayers, SearchConditions conditions)
    {

        // Returns null for null input, and the whole list sorted when no position is selected.
        // Otherwise players are grouped by position from 1 to 5, each group is sorted on its own,
        // and players whose main position is not selected are left out.
        if (userPlayers == null)
        {
            return null;
        }
        
        if (conditions.positionFlags == 0)
        {
            return Sort(userPlayers, conditions.sortType, conditions.sortOrder);
        }

        var concatPlayers = new List<UserPlayerData>();

        // 各ポジションの選手が並ぶよう、勝手にソートを行う.
        for (int i = 1; i < 6; ++i)
        {
			PositionId positionId = (PositionId)i;
			PositionFlags flagValue = positionId.GetPositionFlag();
			if (!conditions.positionFlags.HasFlag(flagValue))
            {
                continue;
            }
            
            // Example: with positions 1 and 3 selected, the result is all position-1 players
            // sorted, followed by all position-3 players sorted; empty groups add nothing.
            var filtered = userPlayers;
            filtered = ExtractByPositions(filtered, flagValue);
            
            if(filtered.Count() == 0)
            {
                continue;
            }

            filtered = Sort(filtered, conditions.sortType, conditions.sortOrder);

            concatPlayers.AddRange(filtered);
        }

        return concatPlayers.ToArray();
    }

	private bool Search()
    {
        // 並び順指定により選手一覧をソートする.
		UserPlayerData[] filtered = mChangePlayerList;
		// Any exception while filtering or sorting is logged and reported as no result.
		try
        {
			filtered = SearchAtPositionDivision(filtered, Conditions);
		}
        catch (Exception ex)
        {
			Debug.LogError(ex.ToString());
			return false;
		}
        
        if (filtered == null || filtered.Length == 0)
        {
            return false;
        }
        // Only a non-empty result reaches TeamUtility, so a failed search makes no call here.
        TeamUtility.SetAllUserPlayerData(filtered);

        return true;
    }
}
