/*
 * Shows one owned item as a row in a scrolling list and lets the user choose how many to put into
 * a trade, either by tapping (one more per tap) or by typing a number on the numeric on-screen
 * keyboard. The chosen amount is held in m_cnt and isSelected, which the parent
 * TradeItemSelectView reads when it gathers the selection. Every change is reported through the
 * parent's CountIncreaseDecrease so that its slot counter follows the rows. setUpListData must run
 * before any tap or keyboard input, because it finds the parent view and sets the per-item cap
 * m_limitCount. Update polls the keyboard each frame, keeping the last valid digits while typing
 * and applying the value once input is done.
 */
using UnityEngine;
using Network;
using ItemData = Network.ItemData;
using DataBase;

using System;

public class TradeItemListItem : CListBaseObj
{
    /// <summary>
    /// Read by TradeItemSelectView.GetTradeItemList, where only rows with isSelected true become
    /// TradeItemData carrying m_item_id and m_cnt.
    /// </summary>
    public bool isSelected { get; private set; }
    public int m_item_id { get; private set; }
    public int m_cnt { get; private set; }

    [SerializeField] private UISprite m_bg;
    [SerializeField] private UITexture m_itemIcon;
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_count;
    [SerializeField] private UILabel m_expiration;
    [SerializeField] private UILabel m_inputNumber;
    [SerializeField] private UILabel m_Multiply;

    private TouchScreenKeyboard m_keyboard;
    string m_countText;
    private Color yellow = new Color(1f, 0.69f, 0);
    /// <summary>
    /// Last keyboard text that parsed as digits, restored whenever the new text contains anything
    /// else.
    /// </summary>
    private string preText = string.Empty;
    /// <summary>
    /// True from OnInputItemCount until the entry is completed or cancelled; Update acts on the
    /// keyboard only while it is set.
    /// </summary>
    private bool isTouch;

    ItemData item;
    TradeItemSelectView tradeItemSelectView;
    /// <summary>
    /// Owned count of the item, copied from ItemData.cnt; m_cnt is never raised above it.
    /// </summary>
    private int m_limitCount;

    void Update()
    {
        if(moveCheck()){
            checkVisibilty();
        }
        // TouchScreenKeyboardがnullだったら処理を抜ける
        if(m_keyboard == null){
            return;
        }
        // 入力中の値チェック
        if(TouchScreenKeyboard.visible && isTouch && !m_keyboard.wasCanceled)
        {
            // StringToInt returns -1 for any non-digit character, so typing "12a" puts "12" back;
            // empty text gives 0 and is kept.
            int num = StringToInt(m_keyboard.text);
            if(num == -1){
                m_keyboard.text = preText;
            }
            else {
                preText = m_keyboard.text;
            }
        }

        // Clearing isTouch here stops the completion branch below from applying a cancelled entry.
        if(m_keyboard.wasCanceled){
            isTouch = false;
        }

        // 入力完了時
        if(m_keyboard.done && isTouch && !m_keyboard.wasCanceled)
        {
            m_countText = m_keyboard.text;
            int num = StringToInt(m_countText);
            // A rejected text is applied as 0, which deselects the row.
            if (num == -1){
                num = 0;
            }
            OnClickChangeNumber(num,num.ToString());

            LabelSize();
            m_keyboard.text = string.Empty;
            m_countText = string.Empty;
            isTouch = false;
        }
    }

    private void OnClick()
    {
        if(TouchScreenKeyboard.visible)
        {
            return;
        }
            if (tradeItemSelectView.NowCount >= tradeItemSelectView.LimitCount && !isSelected) {
                return;
            }
            if (m_cnt >= m_limitCount){
                return;
            }
            m_cnt++;
            // The parent sees isSelected before it is set, so NowCount grows only on the first tap
            // of an unselected row; later taps raise m_cnt without taking another slot.
            tradeItemSelectView.CountIncreaseDecrease(m_cnt,isSelected);
            isSelected = true;
            // Depth 11 lifts the number and multiply labels; setUpListData and a zero count put
            // them back to 1.
            m_inputNumber.depth = 11;
            m_Multiply.depth = 11;
            m_inputNumber.color = yellow;
            m_inputNumber.text = m_cnt.ToString();
            LabelSize();
    }

    // ItemDataが1つずつ渡される
    public override void setUpListData(object in_listOneData)
    {
        item = in_listOneData as ItemData;
        m_name.text = TextDataManagerBase<ItemNames>.Change(item.item_id);
        ItemUtility.UpdateItemIcon(m_itemIcon, item.icon);
        m_count.text = item.cnt.ToString();
        m_expiration.text = TextDataManagerBase<ItemSummaries>.Change(item.item_id);

        m_inputNumber.text = "0";
        m_inputNumber.depth = 1;
        m_Multiply.depth = 1;
        m_inputNumber.color = Color.white;
        LabelSize_count();
        LabelSize();


        // 偶数なら明るくしておく
        if( itemDataIndex % 2 == 0)
        {
            // Rows alternate background sprites by list index.
            m_bg.spriteName = "Table_bg01";
        }
        else
        {
            m_bg.spriteName = "Table_bg02";
        }

        // The parent view is needed by every tap, keyboard entry and count change after this.
        tradeItemSelectView = this.gameObject.GetComponentInParent<TradeItemSelectView>();
        isSelected = false;
        m_item_id = item.item_id;
        m_cnt = 0;
        m_limitCount = item.cnt;
    }

    /// <summary>
    /// Width is 15 per character, capped at 75: "123" gives 45, and five or more characters give
    /// 75.
    /// </summary>
    private void LabelSize_count()
    {
        int num = 0;
        for(int i=0; i < m_count.text.Length; ++i){
            num = num + 15;
        }
        if (num > 75){
            num = 75;
        }
        m_count.SetDimensions(num, 30);
    }

    /// <summary>
    /// Width is 20 per character, capped at 75: "12" gives 40, "1234" would give 80 and becomes 75.
    /// </summary>
    private void LabelSize()
    {
        int num = 0;
        for(int i=0; i < m_inputNumber.text.Length; ++i){
            num = num + 20;
        }
        if (num > 75){
            num = 75;
        }
        m_inputNumber.SetDimensions(num, 30);
    }

    // 数値をボタンで変える場合に使用
    public void OnClickChangeNumber(int id, string text)
    {
        // id is the requested count; the label shows the raw text first and the steps below
        // correct it.
        m_inputNumber.text = text;

        // With every slot used, an unselected row is reset to 0 without calling the parent, so
        // NowCount is untouched.
        if (tradeItemSelectView.NowCount >= tradeItemSelectView.LimitCount && !isSelected){
            InputTextReset();
            return;
        }
        if (id > 0)
        {
            m_inputNumber.depth = 11;
            m_Multiply.depth = 11;
        }
        if (id == 0)
        {
            m_inputNumber.depth = 1;
            m_Multiply.depth = 1;
        }
        if (id < 0){
            Debug.LogWarning("不正な数値を検出しました！");
        }
        // With a cap of 5 and id 8, the label shows 5 and id and m_cnt are clamped to 5 further
        // down.
        if (id > m_limitCount)
        {
            m_inputNumber.text = m_limitCount.ToString();
        }
            // Must run before isSelected changes below: the parent adds a slot only for a positive
            // id on an unselected row and frees one only for 0 on a selected row.
            if(id > 0){
                tradeItemSelectView.CountIncreaseDecrease(id,isSelected);
            }
            else {
                tradeItemSelectView.CountIncreaseDecrease(id,isSelected);
            }
        if (id > 0)
        {
            isSelected = true;
            m_cnt = id;
            m_inputNumber.color = yellow;
        }
        if (id > m_limitCount)
        {
            id = m_limitCount;
            m_cnt = m_limitCount;
        }
        if (id == 0)
        {
            m_cnt = 0;
            isSelected = false;
            m_inputNumber.color = Color.white;
        }
        // Rewrites short counts in canonical form, so text "07" with id 7 shows "7".
        if (id > 0 && id < 10)
        {
            m_inputNumber.text = id.ToString();
        }

        // A negative id leaves NowCount as it was, since the parent matches neither branch, and
        // the row is cleared to 0.
        if (id < 0)
        {
            id = 0;
            m_cnt = 0;
            isSelected = false;
            m_inputNumber.text = id.ToString();
        }
    }

    /// <summary>
    /// isSelected is left unchanged here.
    /// </summary>
    private void InputTextReset()
    {
        m_inputNumber.text = "0";
        m_inputNumber.depth = 1;
        m_Multiply.depth = 1;
        m_cnt = 0;
        m_inputNumber.color = Color.white;
    }

    public void OnInputItemCount()
    {
        // アイテム数制限を超えていたら処理をしない
        if (tradeItemSelectView.NowCount >= tradeItemSelectView.LimitCount && !isSelected){
            return;
        }
        // TouchScreenKeyboardが開かれていたら、処理しない
        if(TouchScreenKeyboard.visible){
            return;
        }
        // The keyboard is seeded with m_countText, which Update empties after each completed
        // entry.
        m_keyboard = TouchScreenKeyboard.Open(m_countText, TouchScreenKeyboardType.NumberPad);
        isTouch = true;
    }

    /// <summary>
    /// Only ASCII digits '0' to '9' are accepted, so Int32.Parse below is given only text it can
    /// read.
    /// </summary>
    private bool IsStringNumber(string str)
    {
        // An empty string has no characters to reject and is reported as a number.
        for(int i = 0; i < str.Length; ++i){
            if(str[i] < '0' || str[i] > '9')
                return false;
        }
        return true;
    }

    // string -> int
    private int StringToInt(string input)
    {
        // 問題なければ変換
        if(IsStringNumber(input)){
            // Text too long for an int, such as "99999999999", becomes 0.
            try {
                if(!String.IsNullOrEmpty(input)){
                    return Int32.Parse(input);
                }
            }
            catch (System.OverflowException){
                return 0;
            }
        }
        // 指定の文字列だと問題あるなら-1返す
        else {
            return -1;
        }
        // Reached only for empty input, which counts as 0.
        return 0;
    }
}
