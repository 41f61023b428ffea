/*
 * Fills one row of a scrolling item list from a Network.ItemData and passes taps on the row
 * onward. The lifecycle hooks (init, checkVisibilty, kill, verifyVisibility, moveCheck) only call
 * through to CListBaseObj, and Update rechecks visibility only when moveCheck returns true.
 * setUpListData writes the name, icon, owned count, summary and expiry label, then picks a
 * background sprite by whether the row index is even or odd. OnClick first notifies the list
 * creator, then the optional callBack, with the same index.
 */
using UnityEngine;
using System;
using Utility = Network.Utility;

public class ItemListInfo : CListBaseObj 
{
	[SerializeField]
	UITexture m_ItemIcon;								// アイテムアイコン(UITexture)
	[SerializeField]
	UILabel m_ExplanationLabel;							// 説明文(UILabel)
	[SerializeField]
	UILabel m_Count;									// 所持数(UILabel)
	[SerializeField]
	UILabel m_CountValue;								// 所持数数値(UILabel)
	[SerializeField]
	UISprite m_Bg;
    [SerializeField]
    private UILabel m_ExpirationDataLabel;    // 有効期限ラベル
    public ButtonCallBack callBack;
    private DateTime mExpireDate;

	public delegate void ButtonCallBack(int _index);

	protected override void init()
	{
		base.init();
	}

	void Start ()
	{
		init();
	}

    void Update() 
    {
		if(moveCheck())
			checkVisibilty();
	}

	protected override void checkVisibilty()
	{
		base.checkVisibilty();
	}

    protected override void kill()
    {
        base.kill();
    }

	void OnDestroy()
	{
		kill();
	}

	public override bool verifyVisibility()
	{
		return base.verifyVisibility();
	}

	protected override bool moveCheck()
	{
		return base.moveCheck();
	}

	public override void setUpListData(object in_listOneData)
	{
		// Null input returns at once, so the row keeps whatever it showed before.
		if(in_listOneData == null)
			return;

		// 型を変換
		Network.ItemData item = in_listOneData as Network.ItemData;

		// 文言データを設定
        m_baseLabel.text = DataBase.ItemNames.Change( item.item_id );

		// アイコンを読み込む
		ItemUtility.UpdateItemIcon(m_ItemIcon, item.icon);

		// 所持
		m_Count.text = DataBase.TextResources.Change("COMMON_POSSESSION_NUMBER");
		// 所持数
		m_CountValue.text = item.cnt.ToString();
		// 説明文
		m_ExplanationLabel.text = DataBase.ItemSummaries.Change( item.item_id );

        // 期限の計算
        m_ExpirationDataLabel.text = GetExpiredDate(Utility.ToDateTime(item.expires_at));
        // The expiry text is always computed, but an expires_at of 0 hides the label.
        m_ExpirationDataLabel.gameObject.SetActive(item.expires_at != 0);

		// Rows alternate stripes: index 4 gets Table_bg01 and index 5 gets Table_bg02. The
		// UIButton normalSprite is set as well, so the button shows the same stripe when it
		// returns to its normal state.
		if(itemDataIndex % 2 == 0)
		{
			m_Bg.spriteName = "Table_bg01";
            m_Bg.gameObject.GetComponent<UIButton>().normalSprite = "Table_bg01";
		}
		else
		{
			m_Bg.spriteName = "Table_bg02";
            m_Bg.gameObject.GetComponent<UIButton>().normalSprite = "Table_bg02";
		}
	}

	void OnClick()
	{
		// The list creator is told about the click even when no callBack is attached.
		m_listCreator.itemClicked( ItemDataIndex );

		if(callBack != null)
			callBack(itemDataIndex );
		else
			Debug.Log("Call Back Null ");
	}
    
    /// <summary>
    /// 日付切り替え処理
    /// </summary>
    private string GetExpiredDate(DateTime expireDate)
    {
        mExpireDate = expireDate;
        return Utility.GetTimeLimitText(expireDate);
    }

	/// <summary>
	/// バトン設定
	/// </summary>
	public void OnListButton()
	{
	}
}
