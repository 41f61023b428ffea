/*
 * Lets the player choose owned items to add to a trade while keeping track of how many trade slots
 * are used (NowCount) against a limit read from game constants (LimitCount). When Setup gets a
 * previous selection list it only recomputes the counters. Otherwise it requests the item stacks
 * from the server, filters them by the dropdown category and the trade deadline checks, and fills
 * a pooled list of TradeItemListItem rows. Rows report count changes through
 * CountIncreaseDecrease. The decide and back buttons collect selected rows with GetTradeItemList
 * and pass the list and its length to the stored callbacks. mIsFinishNetwork is set by the server
 * reply and polled by the Setup coroutine and WaitFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using ItemData = Network.ItemData;
using DataBase;


public class TradeItemSelectView : TradeView
{
    /// <summary>リストのプール</summary>
    [SerializeField] private CListPoolCreator m_ItemListPool;

    /// <summary>所持しているアイテム数</summary>
    private List<ItemData> m_ItemList;

    /// <summary>
    /// Shows NowCount and LimitCount through the TRADE_TEXT_USED_SLOT format string.
    /// </summary>
    [SerializeField] private UILabel m_CurrentCount_MaxCount;

    /// <summary>アイテムを取得したかどうか</summary>
    private bool mIsFinishNetwork = false;
  private List<TradeItemData> tradeList;
  /// <summary>
  /// Slots already used when the view opened; CountIncreaseDecrease never lets NowCount fall below
  /// it.
  /// </summary>
  private int player_current_count;
  public int NowCount { get; private set; }
  public int LimitCount { get; private set; }

  [SerializeField] DropDownList dropDownlist;
  [SerializeField] UIButton doneButton;

  // UI
  [SerializeField] public DropDownListParent dropDownlist_ItemSelect;
  [SerializeField] UISprite dropDownlist_Over;
  [SerializeField] UISprite dropDownlist_Under;
  [SerializeField] private UILabel m_NonSelect;

  [SerializeField] private GameObject m_caption;
  [SerializeField] private GameObject m_blackBar;
  [SerializeField] private GameObject m_DecideButton;
  [SerializeField] private UITexture m_navi;
  [SerializeField] private UISprite touchDicision;

  bool isChange;
  bool isRegulation;
  bool isPosition;

  //アイテム数の指定が無い時の値
  private static readonly int NON_ITEM_SELECT = -1;
  /// <summary>
  /// The dropdown ids 0, 2, 3 and 4 from itemTypeDic are cast to this enum and select all, support,
  /// draftTicket and gachaTicket; point (1) has no dropdown entry.
  /// </summary>
  private enum ItemCategory {
    all = 0,
    point,
    support,
    draftTicket,
    gachaTicket
  }
  /// <summary>
  /// Values are compared with ItemData.category_id, so support filters on 2 and 4.
  /// </summary>
  private enum ItemCategoryNames {
    none = 0,
	points,
	consumption  ,
	draftTicket  ,
	relation_player,
	owner,
    gachaTicket
  }
Dictionary<int, string> itemTypeDic;
/// <summary>
/// Category filter used by InitItemListCallBack; a single 0 means every category.
/// </summary>
int[] category_ids;

  private System.Action<List<TradeItemData>,int> m_callbackOnDecide;

  /// <summary>バックボタン押下時のコールバック</summary>
  private System.Action<List<TradeItemData>,int> m_callbackOnBack;

  public IEnumerator Setup(System.Action<List<TradeItemData>,int> callbackOnDecide, List<TradeItemData> tradeItemList, int limitCurrentCount, System.Action<List<TradeItemData>,int> callbackOnBack)
  {
      player_current_count = limitCurrentCount;
      NowCount = player_current_count;
      tradeList = tradeItemList;
      TouchActive(false);

      dropDownlist_ItemSelect.ActiveChange(false);
      dropDownlist.ActiveChange(false);

        // 引数のtradeItemListがnullじゃ無かったら
      if(tradeList != null){
          // With an earlier list, for example base 2 and three entries, NowCount becomes 5; the
          // rows are not reloaded and the callbacks are not replaced.
          NowCount = NowCount + tradeList.Count;
          SetButton();
          CurrentCount_MaxCount();
          yield break;
      }
      // Keeps Back and the decide button inactive until the list has been loaded.
      IsBusy = true;

      m_ItemListPool.kill(true);


      // Callbacks are stored once and kept across later Setup calls.
      if(m_callbackOnDecide == null)
          m_callbackOnDecide = callbackOnDecide;
      if(m_callbackOnBack == null)
          m_callbackOnBack = callbackOnBack;



      CurrentCount_MaxCount();

      IPadPositon();

      // new int[1] holds a single 0, which is the "all" filter.
      category_ids = new int[1];
      SetupItemTypeList();
      SetupDropDownList();
      Initialize();

      while(mIsFinishNetwork == false) yield return true;            // ネットワーク待機

      // リストクリックした場合に遷移用のイベントを渡す
      m_ItemListPool.InfiniteItemItemIsClickedEvent -= OnClickItemListItem;
      // Removing before adding keeps repeated Setup calls from subscribing the handler twice.
      m_ItemListPool.InfiniteItemItemIsClickedEvent += OnClickItemListItem;
      // Reset so that the next load waits for its own reply.
      mIsFinishNetwork = false;
      IsBusy = false;
  }

  public void TouchActive(bool active)
  {
      touchDicision.gameObject.SetActive(active);
  }

  /// <summary>
  /// The touch overlay is active exactly while the keyboard is on screen.
  /// </summary>
  void Update()
  {
      // キーボードを出すときに画面をタッチする判定で使う
      TouchActive(TouchScreenKeyboard.visible);
  }

  /// <summary>リスト初期化</summary>
  void Initialize()
  {
      // Every reload restores NowCount to the base count, because the rows and their selections
      // are rebuilt from the new reply.
      LimitCount = GameConstants.Get("TRADE_SYSTEM_NUMBER_OF_SLOT").intValue;
      NowCount = player_current_count;
      CurrentCount_MaxCount();
      SendItemStackGetList();
      SetButton();
  }
    // iPadだった場合のポジション修正
    private void IPadPositon(){
        // 1度だけ
        if(isPosition)  {
            return;
        }
        isPosition = true;

        // num is how far the caption sits below 0.710. For caption y 0.6, num is 0.11, which is
        // above 0.077, so the bar moves to -0.609, the button to -0.604, the caption to 0.741 and
        // the navi is scaled to 1.53. This runs only once per instance.
        float num = 0.710f - m_caption.transform.position.y;
        if(num > 0.077f)
        {
            m_blackBar.transform.position        = new Vector2(m_blackBar.transform.position.x, -0.499f - num);
            m_DecideButton.transform.position    = new Vector2(m_DecideButton.transform.position.x, -0.494f - num);
            m_caption.transform.position         = new Vector2(m_caption.transform.position.x, 0.741f);
            m_navi.transform.localScale          = new Vector3(1.53f ,1.53f , 1);
        }
            else
            {
        m_blackBar.transform.position        = new Vector2(m_blackBar.transform.position.x, -0.515f - num);
        m_DecideButton.transform.position    = new Vector2(m_DecideButton.transform.position.x, -0.510f - num);
        m_caption.transform.position         = new Vector2(m_caption.transform.position.x, 0.710f);
                Debug.Log("posi:"+num);
                Debug.Log("m_blackBar:"+m_blackBar.gameObject.transform.position.y);
                Debug.Log("m_DecideButton:"+m_DecideButton.gameObject.transform.position.y);
                Debug.Log("m_navi:"+m_navi.gameObject.transform.position.y);
            }
    }

    ///<summary>resources_textに依存しているためここでディクショナリで定義</summary>
    private void SetupItemTypeList(){
        // Keys are the dropdown ids that isChangeItemList casts to ItemCategory.
        itemTypeDic = new Dictionary<int, string>();
        itemTypeDic.Add(0, TextRecouceCheckKey.CheckTextResourcesKey("TRADE_NARROWING_ALL", "TRADE_NARROWING_ALL"));
        itemTypeDic.Add(2, TextRecouceCheckKey.CheckTextResourcesKey("TRADE_NARROWING_AID_ITEM", "TRADE_NARROWING_AID_ITEM"));
        itemTypeDic.Add(3, TextRecouceCheckKey.CheckTextResourcesKey("TRADE_NARROWING_TICKET", "TRADE_NARROWING_TICKET"));
        itemTypeDic.Add(4, TextRecouceCheckKey.CheckTextResourcesKey("TRADE_NARROWING_SPECIAL_MATCH_TICKET", "TRADE_NARROWING_SPECIAL_MATCH_TICKET"));

    }

    ///<summary>ドロップダウンリストの初期化</summary>
    private void SetupDropDownList(){
        // A Dictionary enumerates Keys and Values in the same order, so textAry[i] labels
        // idAry[i]; entry 0 starts selected.
        int[] idAry = new int[itemTypeDic.Keys.Count];
        itemTypeDic.Keys.CopyTo(idAry,0);
        string[] textAry = new string[itemTypeDic.Values.Count];
        itemTypeDic.Values.CopyTo(textAry,0);
        dropDownlist.Initial(0, textAry, idAry, isChangeItemList);
        
    }

    /// <summary>
    /// over starts at 140. Each 0.01 above 0.1 subtracts 3, and each 0.01 below adds 4; for example
    /// 0.05 gives about 160. The result is clamped to 32–229, and the two sprites share a width of
    /// 261.
    /// </summary>
    public void SetDropDownListPosition(float position_y)
    {
        int over = 140;
        float num = 0;
        if (position_y > 0.100f){
            for(float i = 0.100f; i < position_y; i = i + 0.010f){
                num = num - 3;
            }
            over = over + (int)num;
        }
        else {
            for(float i = 0.100f; i > position_y; i = i - 0.010f){
                num = num + 4;
            }
            over = over + (int)num;
        }

        if (over > 229){
            over = 229;
        }
        else if(over < 32){
            over = 32;
        }
        dropDownlist_Over.SetDimensions(over,150);
        dropDownlist_Under.SetDimensions(261-over,150);
    }

    // 所持数以下であれば押せないようにする
    private void SetButton(){
        // Disabled only when no slot was used before and none is used now.
        if(player_current_count == 0 && NowCount == 0){
            doneButton.enabled = false;
            doneButton.GetComponentInChildren<UILabel>().color = Color.gray;
        }
        else {
            doneButton.enabled = true;
            doneButton.GetComponentInChildren<UILabel>().color = Color.white;
        }
    }

    /// <summary>決定ボタン押下</summary>
    public void OnClickDecide()
    {
        if(TouchScreenKeyboard.visible)
        {
          return;
        }
        // A busy view ignores the button; tradeList is replaced by the current row selection.
        if(IsBusy == false)
        {
            // 持ってるアイテムを保管
            tradeList = GetTradeItemList();

            // 所持している選択した素材をListにまとめる
            if( m_callbackOnDecide != null )
                m_callbackOnDecide(tradeList, tradeList.Count);
        }
    }

    /// <summary>戻るボタン押下</summary>
    public override void Back()
    {
        // Back first closes any open dropdown, then waits for the keyboard, and only then reports
        // the selection.
        if(IsBusy == true
           || m_callbackOnBack == null)
        {
            return;
        }

        // ドロップダウンリストがアクティブ状態だったら閉じるだけにして処理を抜ける
        if(dropDownlist.DropDownActive){
            dropDownlist.ActiveChange(false);
            return;
        }

        if (dropDownlist_ItemSelect.DropDownActive){
            dropDownlist_ItemSelect.ActiveChange(false);
            return;
        }

        if(TouchScreenKeyboard.visible)
        {
            return;
        }
        tradeList = GetTradeItemList();

      // 取引中のアイテムを保管
      m_callbackOnBack(tradeList, tradeList.Count);
    }

    /// <summary>いくつか選択されている素材をListにまとめて返す</summary>
    private List<TradeItemData> GetTradeItemList()
    {
        // Skips pooled entries that are null or lack a TradeItemListItem, and keeps only selected
        // rows.
        List<Transform> listItems = m_ItemListPool.ItemPool;
        var tradeList = new List<TradeItemData>();

        if( listItems != null )
        {
            for (int i = 0; i < listItems.Count; i++)
            {
                if (listItems[i] != null )
                {
                    var tradeItem = listItems[i].GetComponent<TradeItemListItem>();
                    if (tradeItem != null)
                    {
                        if ( tradeItem.isSelected )
                        {
                            tradeList.Add(new TradeItemData{
                                item_id = tradeItem.m_item_id,
                                cnt = tradeItem.m_cnt
                            });
                        }
                    }
                }
            }
        }
        return tradeList;
    }

    /// <summary>アイテム一覧を取得</summary>
    private void SendItemStackGetList()
    {
        // The reply is handled in InitItemListCallBack, which releases the waiting coroutines.
        var msg = new MessageUserItemStackGetList(InitItemListCallBack, null);
        msg.Send();
    }

    /// <summary>完了(成功)コールバック</summary>
    private bool InitItemListCallBack(Message _message)
    {
        var msg = (MessageUserItemStackGetList)_message;
        // The shared item stacks are updated with the full reply before the category filter is
        // applied.
        GameStateManager.Instance.UserItemStacks.UpdateData(msg.UserItemStacks);
        m_ItemList = new List<ItemData>();
        //このリストにカテゴリー指定でアイテムIDを入れる
        List<ItemData> UserItemStacks = new List<ItemData>();
        UserItemStacks = msg.UserItemStacks;
        int traderegulation = 0;

        // itemDataからアイテムを監視してcategory_id(検索のやつ)が合う奴だけだす
        foreach(ItemData item in UserItemStacks)
        {
            // An item passes if its category is in category_ids, or if the filter contains 0. With
            // {2, 4}, an item of category 3 finds neither and is skipped.
            int index = System.Array.IndexOf(category_ids,item.category_id);
            if(index == NON_ITEM_SELECT){
                index = System.Array.IndexOf(category_ids,0);
            }

            if(index == NON_ITEM_SELECT)
                continue;

            // トレード解放特性が付いてたらtrue
            // 解除判定のアイテムでてなかったらfalse
            traderegulation = UserDataUtility.IsTradeItemSelect(item);
                // A result of 0 excludes the item. A result of 1 uses the single-item deadline
                // check, and larger values use the multi-item check, both against the server time
                // in local time.
                if (traderegulation == 0){
                    isRegulation = false;
                }
                // 単体
                else if(traderegulation == 1){
                    isRegulation = UserDataUtility.TradeDeadLineCheck_OneItem(item,msg.ServerTime.ToLocalTime());
                }
                // 複数
                else if(traderegulation > 1){
                    isRegulation = UserDataUtility.TradeDeadLineCheck_MultiItems(item,msg.ServerTime.ToLocalTime(),traderegulation , 1, 0);
                }
            if(isRegulation){
                m_ItemList.Add(item);
            }
        }

        // Once the pool has been filled, setting the flag lets the Setup coroutine or WaitFinished
        // continue.
        m_ItemListPool.ExtraBuffer = m_ItemList.Count;
        m_ItemListPool.initTableView(new ArrayList(m_ItemList));
        mIsFinishNetwork = true;
        // 所持アイテム0の時のメッセージ
        IsNonSelectMessage(m_ItemList);
        return true;
    }

    /// <summary>ドロップダウンリスト変更時</summary>
    private void isChangeItemList(int id ,string text)
    {
        // An id outside the enum matches no case, and the previous filter is kept.
        ItemCategory itemcategory = (ItemCategory)id;
        switch (itemcategory)
        {
            case ItemCategory.all:
                category_ids = new int[1];
                break;
            case ItemCategory.point:
                category_ids = new int[1]{(int)ItemCategoryNames.points};
                break;
            case ItemCategory.support:
                category_ids = new int[2]{(int)ItemCategoryNames.consumption, (int)ItemCategoryNames.relation_player};
                break;
            case ItemCategory.draftTicket:
                category_ids = new int[1]{(int)ItemCategoryNames.draftTicket};
                break;
            case ItemCategory.gachaTicket:
                category_ids = new int[1]{(int)ItemCategoryNames.gachaTicket};
                break;
        }
        // リストのリセット
        m_ItemListPool.kill(true);
        // リストの再設定
        Initialize();
        // 終了合図を待つ
        StartCoroutine(WaitFinished());
        // Cleared after the request has been sent; the reply sets it again, and WaitFinished waits
        // for that and clears it.
        mIsFinishNetwork = false;
    }

    private IEnumerator WaitFinished()
    {
        while(mIsFinishNetwork == false) yield return true;
        mIsFinishNetwork = false;
    }

    // リストアイテムクリック時の挙動
    public void OnClickItemListItem(int index)
    {
        // Only logs; the click itself has no effect here.
        Debug.Log("OnClickItemListItem");
    }

    // ドロップダウンリストボタン押下時
    public void OnClickChangeButton(){
        if(TouchScreenKeyboard.visible)
        {
            return;
        }
        Debug.Log("OnClickChangeButton");
        // Ignored while the keyboard is open.
        dropDownlist.OnClickButton();
    }

    // リストに入力されているアイテムの数を増減させる
    public void CountIncreaseDecrease(int count, bool isSelected){
        // 正の値 && 非表示状態
        if(count > 0 && !isSelected){
            // A positive count on an unselected row takes a slot, and 0 on a selected row frees
            // one. Changing the count of a row that is already selected, or passing a negative
            // count, leaves NowCount as it is.
            NowCount = NowCount + 1;
        }
        else if(count == 0 && isSelected){
            NowCount = NowCount - 1;
        }
        if(NowCount < player_current_count)
        {
            NowCount = player_current_count;
        }
        SetButton();
        CurrentCount_MaxCount();
    }

    // 所持アイテム0の時のメッセージ
    private void IsNonSelectMessage(List<ItemData> item_list)
    {
        if(item_list.Count == 0){
            m_NonSelect.gameObject.SetActive(true);
        }
        else {
            m_NonSelect.gameObject.SetActive(false);
        }
    }

    // 現在のところの表示
    private void CurrentCount_MaxCount(){
        // A positive count is wrapped in the yellow color code, and "[-]" ends it. NowCount 3 with
        // LimitCount 5 therefore shows a colored 3 out of 5.
        string color = string.Empty;
        if(NowCount > 0){
            color = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_YELLOW");
        }
        m_CurrentCount_MaxCount.text = string.Format(TextDataManagerBase<TextResources>.Change("TRADE_TEXT_USED_SLOT"),color+NowCount+"[-]" , LimitCount);
    }
  }
