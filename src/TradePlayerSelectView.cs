/*
 * Drives the trade screen where the user marks owned players to offer, counted against a fixed
 * number of trade slots. Setup either just recounts a list already handed back, or clears the
 * pooled list, stores the callbacks and asks a UserPlayerStatusAnalyzer for team status. When the
 * analyzer reports back, the owned players are filtered to those outside any team or entry and
 * passing the trade regulation check, then shown in the pooled table. Item clicks adjust NowCount
 * and each item's isTrade flag. Decide and Back collect the ids flagged isTrade and pass them on
 * with their count.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;
using DataBase;
using ResultOrSuggestionPopupUtility;


// トレードのプレイヤー選択画面
public class TradePlayerSelectView : TradeView
{
    [SerializeField]
    private CListPoolCreator m_PlayerListPool;
    [SerializeField]
    private SearchPopupGroup m_SearchWindowObject;
    [SerializeField]
    private UILabel m_CurrentCount_MaxCount;
    [SerializeField]
    private UILabel m_NonSelect;
    [SerializeField]
    private GameObject m_caption;
    [SerializeField]
    private GameObject m_blackBar;
    [SerializeField]
    private GameObject m_DecideButton;
    [SerializeField]
    UITexture m_navi;

    /// <summary>
    /// Ids last collected from the list; when Setup receives a non-null list, the screen is not
    /// rebuilt.
    /// </summary>
    private List<int> tradeList;


    /// <summary>
    /// 現在のトレード枠使用数
    /// </summary>
    public int NowCount { get; private set; }
    /// <summary>
    /// トレード枠の上限数
    /// </summary>
    public int LimitCount { get; private set; }
    /// <summary>
    /// Slots already in use when the screen opens; NowCount is never left below this value.
    /// </summary>
    public int common_current_count { get; private set; }
    public UserPlayerStatusAnalyzer PlayerAnalyzer { get; private set; }
 
    bool isRegulation;
    bool isPosition;
    /// <summary>
    /// Players fed to the filter, either all owned players sorted by rarity or the array taken
    /// after a search.
    /// </summary>
    private UserPlayerData[] p_array;

    /* delegate変数 */
    private Action<List<int>, int> m_callbackOnDecide;
    public Action<List<int>, int> m_callbackOnBack;
    public Action<TradeDisplayData, List<int>> m_callbackOnPlayerDetail;
    /* delegate変数 END */

    /// <summary>
    /// Setup
    /// </summary>
    /// <param name="callbackOnDecide">ボタン【決定】を選択した</param>
    /// <param name="callbackOnBack">前の画面に戻る</param>
    /// <param name="tradePlayerList">比較「表示用のデータあるかないか」</param>
    /// <param name="limitCurrentCount">枠数</param>
    public IEnumerator Setup(Action<List<int>, int> callbackOnDecide, Action<TradeDisplayData, List<int>> callbackOnPlayerDetail, List<int> tradePlayerList, int limitCurrentCount, Action<List<int>, int> callbackOnBack)
    {
        // With a returned list, NowCount is the carried count plus that list's size, for example 2
        // + 3 = 5, and only the label is redrawn.
        common_current_count = limitCurrentCount;
        NowCount = common_current_count;
        tradeList = tradePlayerList;
        if (tradeList != null)
        {
            NowCount += tradeList.Count;
            //表示計算
            CurrentCount_MaxCount();
            yield break;
        }

        //プレイヤーリストクリア
        m_PlayerListPool.kill(isMemoryRelease: true);
        IsBusy = true;
        //1．delegate化
        if (m_callbackOnDecide == null)
        {
            // Callbacks are stored only when still unset, so the first Setup's callbacks stay for
            // later calls.
            m_callbackOnDecide = callbackOnDecide;
        }
        if (m_callbackOnBack == null)
        {
            m_callbackOnBack = callbackOnBack;
        }
        if (m_callbackOnPlayerDetail == null)
        {
            m_callbackOnPlayerDetail = callbackOnPlayerDetail;
        }
        //2．上限数の取得
        LimitCount = GameConstants.Get("TRADE_SYSTEM_NUMBER_OF_SLOT").intValue;
        // A fresh build starts from the carried-over count.
        NowCount = common_current_count;
        //表示計算
        CurrentCount_MaxCount();
        // Applies the layout once; the list itself appears only after the analyzer's Communicated
        // event.
        IPadPositon();
        //DBと自分の所持プレイヤーから判別する
        CreatePlayerList();

        // Removing before adding keeps one subscription across repeated Setup calls, so a click is
        // never handled twice.
        m_PlayerListPool.InfiniteItemItemIsClickedEvent -= OnClickPlayerListItem;
        m_PlayerListPool.InfiniteItemItemIsClickedEvent += OnClickPlayerListItem;

        IsBusy = false;
    }

    void IPadPositon()
    {
        // isPosition makes the layout shift run only on the first call.
        if (isPosition)
        {
            return;
        }
        isPosition = true;
        // posi is how far the caption sits below 0.71; for a caption at 0.6 it is 0.11, which
        // passes 0.077, so the black bar moves to -0.499 - 0.11 = -0.609.
        float posi =  (0.71f - m_caption.transform.position.y);
        if (posi > 0.077f)
        {
            m_blackBar.transform.position = new Vector2(m_blackBar.transform.position.x, (-0.499f - posi));
            m_DecideButton.transform.position = new Vector2(m_DecideButton.transform.position.x, (-0.494f - posi));
            m_caption.transform.position = new Vector2(m_caption.transform.position.x, 0.741f);
            m_navi.transform.localScale = new Vector3(1.53f, 1.53f, 1.0f);
            return;
        }
        // For a caption at 0.65, posi is 0.06, the bar goes to -0.575 and the caption is pinned at
        // 0.71 with no navi scaling.
        m_blackBar.transform.position = new Vector2(m_blackBar.transform.position.x, (-0.515f - posi));
        m_DecideButton.transform.position = new Vector2(m_DecideButton.transform.position.x, (-0.51f - posi));
        m_caption.transform.position = new Vector2(m_caption.transform.position.x, 0.71f);
        Debug.Log("posi:" + posi);
        Debug.Log("m_blackBar:" + m_blackBar.gameObject.transform.lossyScale);
        Debug.Log("m_DecideButton:" + m_DecideButton.gameObject.transform.position.y);
        Debug.Log("m_navi:" + m_navi.gameObject.transform.position.y);
    }
        

    private void CreatePlayerList()
    {
        // Each build uses a new analyzer, and Initialize sorts all owned players rather than
        // reading the search result.
        PlayerAnalyzer = new UserPlayerStatusAnalyzer();
        PlayerAnalyzer.Communicating += PlayerAnalyzer_Communicating;
        PlayerAnalyzer.Communicated += PlayerAnalyzer_Communicated_Initialize;
        PlayerAnalyzer.CommunicateToGetEntryTeam();
    }

    /// <summary>
    /// ボタン【決定】を押したときに呼ばれるもの
    /// </summary>
    public void OnClickDecide()
    {
        // Ignored while busy or before Setup has stored the decide callback.
        if (IsBusy || m_callbackOnDecide == null)
            return;

        tradeList = GetTradeItemList();
        m_callbackOnDecide(tradeList, tradeList.Count);
    }

    /// <summary>
    /// 前の画面に戻る
    /// </summary>
    public override void Back()
    {
        if (IsBusy || m_callbackOnBack == null)
            return;

        // With the search window open, Back only closes it and stays on this screen.
        if (m_SearchWindowObject.IsOpened)
        {
            m_SearchWindowObject.Close();
            return;
        }
        tradeList = GetTradeItemList();
        m_callbackOnBack(tradeList, tradeList.Count);
    }

    public List<int> GetTradeItemList()
    {
        List<Transform> playerItems = m_PlayerListPool.ItemPool;
        List<int> tradeIdList = new List<int>();

        // A missing pool yields an empty list, so callers always get a count of zero or more.
        if (playerItems == null)
        {
            return tradeIdList;
        }

        for (int i = 0; i < playerItems.Count; i++)
        {
            if (playerItems[i] != null)
            {
                TradePlayerListItem item = playerItems[i].GetComponent<TradePlayerListItem>();
                // Entries without a TradePlayerListItem or not flagged isTrade are skipped.
                if (item != null && item.isTrade)
                {
                    tradeIdList.Add(item.m_playerId);
                }
            }
        }

        return tradeIdList;
    }

    /// <summary>
    /// プレイヤーアイテムが押された
    /// </summary>
    /// <param name="index"></param>
    private void OnClickPlayerListItem(int index)
    {
        List<Transform> playerItems = m_PlayerListPool.ItemPool;
        var item = m_PlayerListPool.getSelectObject().GetComponent<TradePlayerListItem>();

        if (item != null && item.isSelect)
        {
            // SelectCheckMark toggles the mark and returns its new state; below the limit, a new
            // mark adds a slot and a removed one frees it, e.g. 3 of 5 becomes 4.
            bool flag = item.SelectCheckMark();
            if(NowCount < LimitCount)
            {
                if(flag == true)
                {
                    NowCount++;
                    item.isTrade = true;
                }
                else
                {
                    NowCount--;
                    item.isTrade = false;
                }
            }
            else if(NowCount == LimitCount && flag == true)
            {
                NowCount--;
                item.isTrade = false;
            }
            
        }
        Debug.Log("NowCount:" + NowCount);
        // Keeps NowCount from dropping under the slots already used before this screen, e.g. back
        // to 2 if deselection took it to 1.
        if(NowCount < common_current_count)
        {
            NowCount = common_current_count;
        }

        //表示更新
        CurrentCount_MaxCount();
        playerItems = null;
        item = null;
    }

    private void PlayerAnalyzer_Communicating(UserPlayerStatusAnalyzer sender)
    {
        Debug.Log("PlayerAnalyzer_Communicating");
    }

    private void PlayerAnalyzer_Communicated_Initialize(UserPlayerStatusAnalyzer sender)
    {
        Debug.Log("PlayerAnalyzer_Communicated_Initialize");
        // Owned players ordered by rarity_id, highest first, before filtering.
        p_array = PlayerDataUtility.SortPlayers(Singleton<GameStateManager>.Instance.UserPlayers.Value, n => n.rarity_id, SortOrder.Descending).ToArray();
        PlayerListRefine(sender);
    }

    private void PlayerAnalyzer_Communicated(UserPlayerStatusAnalyzer sender)
    {
        Debug.Log("PlayerAnalyzer_Communicated");
        p_array = TeamUtility._UserPlayerDataArray;

        PlayerListRefine(sender);     
    }

    private void PlayerListRefine(UserPlayerStatusAnalyzer sender)
    {
        // プレイヤー分析
        m_PlayerListPool.kill(isMemoryRelease: true);
        //絞り込み
        sender.Analyze(p_array);

        var filtered = new List<UserPlayerData>();
       
        bool flag = false;
        int type = 0;
        foreach (UserPlayerData item in p_array)
        {

            flag = ExtractionItem(item);

            // Type 0 always excludes the player; 1 uses the single-player deadline check and
            // higher values the multi-player check with that type.
            type = UserDataUtility.IsTradePlayerSelect(item);
            if (type == 0)
            {
                isRegulation = false;
            }
            else if (type == 1)
            {
                isRegulation = UserDataUtility.TradeDeadLineCheck_OnePlayer(item, sender.CurrentTime);
            }
            else if (type > 1)
            {
                isRegulation = UserDataUtility.TradeDeadLineCheck_MultiPlayers(item, sender.CurrentTime, type, 1, 0);
            }

            if (flag && isRegulation)
            {
                filtered.Add(item);
            }
            

        }
        //条件一致アイテム取得
        var players = filtered.ToArray();
        // Analyzes again with only the players that passed both checks.
        sender.Analyze(players);

        // プレイヤーリストをTableViewで作成
        var playerList = new ArrayList(players);
        // The extra buffer matches the number of filtered players shown.
        m_PlayerListPool.ExtraBuffer = players.Length;
        m_PlayerListPool.initTableView(playerList, null, 0);
        //表示
        IsNonSelectMessage(players);

        CurrentCount_MaxCount();
    }

    private bool ExtractionItem(UserPlayerData userPlayer)
    {

        return this.CanSelect(userPlayer.user_player_id);
    }


    private void IsNonSelectMessage(UserPlayerData[] player_array)
    {
        if (player_array.Length == 0)
        {
            m_NonSelect.gameObject.SetActive(true);
        }
        else
        {
            m_NonSelect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// プレイヤー選択可能かどうか
    /// </summary>
    /// <param name="userPlayerId"></param>
    /// <returns></returns>
    private bool CanSelect(int userPlayerId)
    {
        UserPlayerStatus status = PlayerAnalyzer.GetStatus(userPlayerId);
        // A player in a team, starting line-up, bench or entry cannot be offered.
        return !status.HasFlag(UserPlayerStatus.InTeam) &&
               !status.HasFlag(UserPlayerStatus.StarterMember) &&
               !status.HasFlag(UserPlayerStatus.BenchMember) &&
               !status.HasFlag(UserPlayerStatus.InEntry);
    }
    

    public void OnClickSearchPlayer()
    {
        // The handler removes itself on close, so each opening adds one subscription.
        m_SearchWindowObject.OnClose += CloseSearchPlayer;
        m_SearchWindowObject.OpenWithPlayers(Singleton<GameStateManager>.Instance.UserPlayers.Value);
        
    }

    private void CloseSearchPlayer(bool isPositive)
    {
        if (isPositive)
        {
            
            // A positive close rebuilds the list from the search result array and resets the
            // count, discarding marks made before the search.
            PlayerAnalyzer.Communicating += PlayerAnalyzer_Communicating;
            PlayerAnalyzer.Communicated += PlayerAnalyzer_Communicated;
            PlayerAnalyzer.CommunicateToGetEntryTeam();

            NowCount = common_current_count;

        }

        m_SearchWindowObject.OnClose -= CloseSearchPlayer;
    }

    private void CurrentCount_MaxCount()
    {
        string text_Color = string.Empty;
        // Zero is drawn in the default colour; any positive count is yellow, and "[-]" ends the
        // colour tag after the number, e.g. 3 of limit 5 gives the coloured "3" followed by 5.
        if (NowCount > 0)
        {
            text_Color = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_YELLOW");
        }
        m_CurrentCount_MaxCount.text = string.Format(TextResources.Change("TRADE_TEXT_USED_SLOT"), (text_Color + NowCount + "[-]"), LimitCount);
    }
}
