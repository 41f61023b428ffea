/*
 * Drives a trade confirmation screen that shows both teams' exhibited entries side by side, with a
 * configurable footer. OnEnable blanks every label, hides the arrows, footer groups and slot
 * counts, and clears both lists. Setup then fills them from one InitParam and turns on the single
 * footer group that footerType selects. Setup also stores four callbacks, and each button handler
 * forwards to its callback only while IsBusy is false and the callback is non-null. Player detail
 * clicks from list rows come back through OnClickPlayerDetailButton, so rows pass the same busy
 * check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;

/// <summary>
/// トレード関連の確認画面
/// </summary>
public class TradeConfirmView : TradeView
{
	/// <summary>
	/// 画面下部ボタンの表示タイプ
	/// </summary>
	public enum FooterType
	{
		/// <summary>
		/// Each value selects one footer group in Setup's switch.
		/// </summary>
		Desc_Button1,
		Desc_Button1_Button2,
		Button1
	}

	/// <summary>
	/// 初期化パラメータ
	/// </summary>
	public class InitParam
	{
		public FooterType footerType;  // 画面下部のボタン表示タイプ
		public string description;     // 画面下部の説明テキスト
		public string button1Caption; // ボタン1のキャプション
		public Action callbackOnButton1;  // ボタン1を押した時のコールバック関数
		/// <summary>
		/// Only the Desc_Button1 layout reads this flag; the two-button layout colours only button
		/// 2.
		/// </summary>
		public bool isButton1Red;         // ボタン1を警告色にするか
		public string button2Caption; // ボタン2のキャプション
		public Action callbackOnButton2;  // ボタン2を押した時のコールバック関数
		public bool isButton2Red;         // ボタン2を警告色にするか
		/// <summary>
		/// Receives the exhibit and the team id of the side it was listed on, which is myTeamId or
		/// friendTeamId.
		/// </summary>
		public Action<TradeDisplayData, int> callbackOnPlayerDetail;    // トレード対象選手詳細表示のコールバック関数
		public Action callbackOnBack;     // 戻るボタンを押した時のコールバック関数
		public string myOwnerName;   // 自分のチームのオーナー名
		public string friendOwnerName; // フレンドのチームのオーナー名
		public int myTeamId;          // 自分のチームのID
		public int friendTeamId;      // フレンドのチームのID
		public bool enableArrows; // トレードの矢印を表示するか
		/// <summary>
		/// Setup reads Count on both lists directly, so neither may be null; an empty list hides
		/// that side's slot count.
		/// </summary>
		public List<TradeDisplayData> listMyExhibit; // 出品リスト
		public List<TradeDisplayData> listFriendExhibit; // 出品リスト
	}

	[SerializeField] CListPoolCreator m_myExhibitListPool;       // リスト
	[SerializeField] CListPoolCreator m_friendExhibitListPool;       // リスト
	[SerializeField] GameObject m_ArrowGroup;               // 矢印オブジェクト
	[SerializeField] UILabel m_myOwnerName;                // 自分のチームのオーナー名
	[SerializeField] UILabel m_myExhibitNum;                // 自分のトレードスロット数
	[SerializeField] GameObject	m_myExhibitNumGroup;			// 自分のフッターのスロット番号テキストオブジェクト
	[SerializeField] UILabel m_friendOwnerName;        // フレンドのチームのオーナー名
	[SerializeField] UILabel m_friendExhibitNum;        // フレンドのトレードスロット数
	[SerializeField] GameObject m_friendExhibitNumGroup;            // フレンドのフッターのスロット番号テキストオブジェクト
	[SerializeField] GameObject m_group_Footer1_Desc_Button1; // 説明文＋ボタン１
	[SerializeField] UILabel m_footer1_DescLabel;  // 説明
	[SerializeField] UILabel m_footer1_ButtonLabel; // ボタン1のテキスト
	[SerializeField] UISprite m_footer1_ButtonSprite;                    // ボタン1のスプライト
	[SerializeField] GameObject m_group_Footer2_Desc_Button2; // 説明文＋ボタン1＋ボタン2
	[SerializeField] UILabel m_footer2_DescLabel;                   // 説明
	[SerializeField] UILabel m_footer2_Button1Label;           // ボタン1のテキスト
	[SerializeField] UILabel m_footer2_Button2Label;           // ボタン2のテキスト
	[SerializeField] UISprite m_footer2_Button2Sprite;                   // ボタン2のスプライト
	[SerializeField] GameObject m_group_Footer3_Button1_Center; // ボタン１（センター配置）
	[SerializeField] UILabel m_footer3_ButtonLabel; // ボタン１のテキスト
	/// <summary>
	/// Setup iterates this array whenever a parent UIPanel is found, so the array and each element
	/// must be assigned by then.
	/// </summary>
	[SerializeField] UIWidget[] m_NeedAnchorTargetWidgets = null; // 親Panelのアンカー再指定が必要なWidget一覧

	// 各ボタンを押した時に呼び出すコールバック
	Action m_callbackOnButton1;  // ボタン1を押した時のコールバック関数
	Action m_callbackOnButton2;  // ボタン2を押した時のコールバック関数
	Action<TradeDisplayData, int> m_callbackOnPlayerDetail;
	Action m_callbackOnBack;     // 戻るボタンを押した時のコールバック関数

	/// <summary>
	/// Cached after the first successful lookup in Setup. It stays null, and the anchor step is
	/// skipped, when neither this object nor any parent has a UIPanel.
	/// </summary>
	UIPanel m_rootPanel = null;

    /// <summary> ボタンのスプライト名：通常 </summary>
	static readonly string BUTTON_SPRITE_NORMAL = "Button02_select_front";

    /// <summary> ボタンのスプライト名：赤ボタン </summary>
    static readonly string BUTTON_SPRITE_RED = "Button02_select_front_red";

    /// <summary> 有効化時に呼ばれる </summary>
	void OnEnable()
	{
		// 画面に表示しない物
		m_ArrowGroup.SetActive(false);
		m_group_Footer1_Desc_Button1.SetActive(false);
		m_group_Footer2_Desc_Button2.SetActive(false);
		m_group_Footer3_Button1_Center.SetActive(false);

		m_myOwnerName.text = string.Empty;
		m_myExhibitNum.text = string.Empty;
		m_myExhibitNumGroup.SetActive(false);

		m_friendOwnerName.text = string.Empty;
		m_friendExhibitNum.text = string.Empty;
		m_friendExhibitNumGroup.SetActive(false);

		m_myExhibitListPool.kill(true);
		m_friendExhibitListPool.kill(true);
	}

	/// <summary>
	/// 画面のセットアップ
	/// </summary>
	/// <param name="initParam">セットアップに必要なパラメータ</param>
	public IEnumerator Setup(InitParam initParam)
	{
		// Setup is an iterator, so none of this runs until the caller starts enumerating it, for
		// example with StartCoroutine. All the work then happens in the first step, and IsBusy is
		// cleared before yield break.
		IsBusy = true;

		m_callbackOnButton1 = initParam.callbackOnButton1;
		m_callbackOnButton2 = initParam.callbackOnButton2;
		m_callbackOnPlayerDetail = initParam.callbackOnPlayerDetail;
		m_callbackOnBack = initParam.callbackOnBack;

		// GetComponentInParent also checks this GameObject itself before it walks up the parents.
		if (m_rootPanel == null)
		{
			// 親のPanelにアタッチされたUIPanelを取得
			m_rootPanel = GetComponentInParent<UIPanel>();
		}

		if (m_rootPanel != null)
		{
			// TradeView.prefabではAnchorのUI Root (2D)にUIRootを指定しているが
			// LoginFlowにAdd～して生成した場合はAnchorのUI Root (2D)にUIRootが残ったままになるので
			// 厄介な事に、Anchorのチェックを外してチェックを付ける必要がある。。。
			foreach (var widget in m_NeedAnchorTargetWidgets)
			{
				// Only the top and bottom anchors are retargeted. ResetAnchors runs before
				// UpdateAnchors, so the new targets are in place before the widget is
				// repositioned.
				widget.topAnchor.target = m_rootPanel.transform;
				widget.bottomAnchor.target = m_rootPanel.transform;
				widget.ResetAnchors();
				widget.UpdateAnchors();
			}
		}

		// 有効化フラグの設定
		m_ArrowGroup.SetActive(initParam.enableArrows);

		// トレード出品
		List<TradeExhibitListItem.Content> listMyExhibit = new List<TradeExhibitListItem.Content>();
		// The loop index becomes the row's ListIndex, which the row uses for its alternating
		// background. Each row gets this view's OnClickPlayerDetailButton, so detail clicks pass
		// the busy check.
		for (int ii = 0; ii < initParam.listMyExhibit.Count; ++ii)
		{
			listMyExhibit.Add(new TradeExhibitListItem.Content(initParam.listMyExhibit[ii], initParam.myTeamId, ii, OnClickPlayerDetailButton));
		}
		m_myExhibitListPool.initTableView(new ArrayList(listMyExhibit));

		List<TradeExhibitListItem.Content> listFriendExhibit = new List<TradeExhibitListItem.Content>();
		for (int ii = 0; ii < initParam.listFriendExhibit.Count; ++ii)
		{
			// Friend rows carry friendTeamId, so the detail callback can tell which side an entry
			// came from.
			listFriendExhibit.Add(new TradeExhibitListItem.Content(initParam.listFriendExhibit[ii], initParam.friendTeamId, ii, OnClickPlayerDetailButton));
		}
		m_friendExhibitListPool.initTableView(new ArrayList(listFriendExhibit));

		// 画面下部の表示切り替え
		switch (initParam.footerType)
		{
			// OnEnable hid all three groups, so only the group chosen here is visible; a
			// footerType with no case leaves the footer empty.
			case FooterType.Desc_Button1:
				m_group_Footer1_Desc_Button1.SetActive(true);
				m_footer1_DescLabel.text = initParam.description;
				m_footer1_ButtonLabel.text = initParam.button1Caption;
				m_footer1_ButtonSprite.spriteName = initParam.isButton1Red ? BUTTON_SPRITE_RED : BUTTON_SPRITE_NORMAL;
				break;
			case FooterType.Desc_Button1_Button2:
				m_group_Footer2_Desc_Button2.SetActive(true);
				m_footer2_DescLabel.text = initParam.description;
				m_footer2_Button1Label.text = initParam.button1Caption;
				m_footer2_Button2Label.text = initParam.button2Caption;
				// In this layout only button 2 takes a warning colour from its flag; button 1's
				// sprite is not changed here.
				m_footer2_Button2Sprite.spriteName = initParam.isButton2Red ? BUTTON_SPRITE_RED : BUTTON_SPRITE_NORMAL;
				break;
			// The centred layout has no description label, and its sprite is not changed.
			case FooterType.Button1:
				m_group_Footer3_Button1_Center.SetActive(true);
				m_footer3_ButtonLabel.text = initParam.button1Caption;
				break;
		}

		// オーナー名
		m_myOwnerName.text = initParam.myOwnerName;
		m_friendOwnerName.text = initParam.friendOwnerName;

		// スロット数
		m_myExhibitNumGroup.SetActive(listMyExhibit.Count > 0);
		// A side with no entries hides its slot count group, but its label text is still filled in
		// below.
		m_friendExhibitNumGroup.SetActive(listFriendExhibit.Count > 0);
		// The label is the looked-up caption followed by the entry count; with three entries the
		// appended part is 3.
		m_myExhibitNum.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_ONLY_SLOT", "#スロット数：") + listMyExhibit.Count;
		m_friendExhibitNum.text = TextRecouceCheckKey.CheckTextResourcesKey("TRADE_TEXT_ONLY_SLOT", "#スロット数：") + listFriendExhibit.Count;

		IsBusy = false;
		yield break;
	}

	/// <summary>
	/// 戻るボタンハンドル
	/// </summary>
	public override void Back()
	{
		// Back, button 1 and button 2 do nothing while IsBusy is set or when no callback was
		// supplied.
		if (!IsBusy && m_callbackOnBack != null)
		{
			m_callbackOnBack();
		}
	}

	/// <summary>
	/// ボタン1がクリックされた時
	/// </summary>
	public void OnClickButton1()
	{
		if (!IsBusy)
		{
			if (m_callbackOnButton1 != null)
			{
				m_callbackOnButton1();
			}
		}
	}

	/// <summary>
	/// ボタン2がクリックされた時
	/// </summary>
	public void OnClickButton2()
	{
		if (!IsBusy)
		{
			if (m_callbackOnButton2 != null)
			{
				m_callbackOnButton2();
			}
		}
	}

	/// <summary>
	/// List rows call this with their exhibit and team id, and it passes both unchanged to
	/// callbackOnPlayerDetail.
	/// </summary>
	void OnClickPlayerDetailButton(TradeDisplayData data, int teamId)
	{
		if (!IsBusy)
		{
			if (m_callbackOnPlayerDetail != null)
			{
				m_callbackOnPlayerDetail(data, teamId);
			}
		}
	}
}
