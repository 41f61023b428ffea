/*
 * Shows the trade history one server page at a time, with first, previous, next and last
 * navigation. Setup resets to page 1, moves the caption once, sends a history request, then yields
 * each frame until the request's success callback clears IsBusy. Each navigation button changes
 * m_current_page and requests that page. The response sets m_max_page, rebuilds the list, and
 * refreshes the page label and button states. Rows report a friendly-trade id, which is forwarded
 * to the confirm callback only while IsBusy is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;

/// <summary>
/// 履歴リスト画面
/// </summary>
public class TradeHistoryView : TradeView
{
	// リスト
	[SerializeField] CListPoolCreator m_historyListPool;


	/// <summary> ページ数 </summary>
	[SerializeField] UILabel m_pageNumber;

	/// <summary> 次ページへ </summary>
	[SerializeField] UIButton m_toNextButton;

	/// <summary> 前ページへ </summary>
	[SerializeField] UIButton m_toPreviousButton;

	/// <summary> 末尾へ </summary>
	[SerializeField] UIButton m_toLastButton;

	/// <summary> 先頭へ </summary>
	[SerializeField] UIButton m_toFirstButton;

	/// <summary> ページ数に関するオブジェクト達 </summary>
	[SerializeField] GameObject m_pageItems;

	/// <summary> 履歴なしテキストのオブジェクト </summary>
	[SerializeField] GameObject m_noHistoriesItems;

	[SerializeField] GameObject m_caption;

	/// <summary> 確認画面への遷移コールバック </summary>
	Action<int> m_callbackOnGotoConfirm;

	/// <summary> 戻るボタンを押した時のコールバック関数 </summary>
	Action m_callbackOnBack;

	/// <summary> 現在のページ </summary>
	int m_current_page;

	/// <summary> 最大のページ </summary>
	int m_max_page;

	/// <summary>
	/// Pages are numbered from 1; the previous and first buttons stop at this page.
	/// </summary>
	static readonly int FIRST_PAGE = 1;

	/// <summary>
	/// Set on the first IPadPositon call, so the caption is moved at most once per instance.
	/// </summary>
	bool isPosition;

	/// <summary>
	/// 有効化時に呼ばれる
	/// </summary>
	void OnEnable()
	{
		m_historyListPool.kill(true);
		m_noHistoriesItems.gameObject.SetActive(false);
		m_pageItems.SetActive(false);
	}

	/// <summary>
	/// 画面のセットアップ
	/// </summary>
	/// <param name="callbackOnGotoConfirm">確認画面へ遷移時のコールバック関数</param>
	/// <param name="callbackOnBack">戻るボタンを押した時のコールバック関数</param>
	public IEnumerator Setup(Action<int> callbackOnGotoConfirm, Action callbackOnBack)
	{
		IsBusy = true;

		m_callbackOnGotoConfirm = callbackOnGotoConfirm;
		m_callbackOnBack = callbackOnBack;

		m_current_page = FIRST_PAGE;

		IPadPositon ();

		RequestHistoryPage(m_current_page);

		// Only the success callback in RequestHistoryPage clears IsBusy, so Setup finishes only
		// after a page has arrived.
		while (IsBusy)
		{
			yield return null;
		}
	}

	void IPadPositon()
	{
		if (isPosition == true) 
		{
			return;
		}

		isPosition = true;

		// The caption ends at y 0.741 when its current y is below 0.633 (0.71 minus 0.077), and at
		// 0.71 otherwise. For example, y 0.60 gives 0.11, so it moves to 0.741.
		var resetPosition = 0.71f - m_caption.transform.position.y;

		if (resetPosition > 0.077f) 
		{
			m_caption.transform.position = new Vector2 (m_caption.transform.position.x, 0.741f);

		} 
		else
		{
			m_caption.transform.position = new Vector2 (m_caption.transform.position.x, 0.71f);
		}
	}


	/// <summary>
	/// 履歴リクエスト
	/// </summary>
	void RequestHistoryPage(int page)
	{
		IsBusy = true;
		
		// The page to fetch is set through the Page initialiser, and no error callback is passed.
		new MessageTradeGetHistory(
			new Network.Message.CallbackSuccess((Network.Message msg) => {
			MessageTradeGetHistory response = (MessageTradeGetHistory)msg;
			
			List<TradeDetailData> trades = response.Trades;

			// PageCnt becomes the upper bound that the next and last buttons check.
			m_max_page = response.PageCnt;

			List<TradeHistoryListItem.Content> listTrade = new List<TradeHistoryListItem.Content>();
			foreach (TradeDetailData trade in trades)
			{
				listTrade.Add(new TradeHistoryListItem.Content(trade, OnClickConfirmButton));
			}
			
			m_historyListPool.initTableView(new ArrayList(listTrade));
			
			m_noHistoriesItems.SetActive(trades.Count == 0);
			// An empty page shows the no-history text and hides the paging controls, so the labels
			// and buttons are refreshed only when there are rows.
			m_pageItems.SetActive((trades.Count == 0) ? false : true);
			
			if(m_pageItems.activeSelf)
			{
				UpdatePageLabels();
				UpdateButtonActive();
			}

				IsBusy = false;
			    return true;
			}), null) {    Page = page    }.Send();
	}

	public void OnClickNextButton()
	{
		// Next and last do nothing on the last page. At page 3 of 5, next requests page 4 and last
		// requests page 5.
		if (m_current_page >= m_max_page)
		{
			return;
		}
		m_current_page += 1;
		RequestHistoryPage(m_current_page);
	}
	
	public void OnClickPreviousButton()
	{
		if (m_current_page <= FIRST_PAGE)
		{
			return;
		}
		
		m_current_page -= 1;
		RequestHistoryPage(m_current_page);
	}

	public void OnClickLastButton()
	{
		if (m_current_page >= m_max_page)
		{
			return;
		}
		
		m_current_page = m_max_page;

		RequestHistoryPage(m_current_page);
	}
	
	public void OnClickFirstButton()
	{
		if (m_current_page <= FIRST_PAGE)
		{
			return;
		}
		
		m_current_page = FIRST_PAGE;

		RequestHistoryPage(m_current_page);
	}
	
	void OnClickConfirmButton(int friendlyTradeId)
	{
		if (!IsBusy)
		{
			if (m_callbackOnGotoConfirm != null)
			{
				m_callbackOnGotoConfirm(friendlyTradeId);
			}
		}
	}
	
	void UpdatePageLabels()
	{
		m_pageNumber.text = string.Format(DataBase.TextResources.Change("TRADE_TEXT_REVIEW_PAGE"), m_current_page, m_max_page);
	}
	
	void UpdateButtonActive()
	{
		// At page 1 of 1, both checks below disable their buttons, so all four navigation buttons
		// are off and their labels are grey.
		if (m_current_page == FIRST_PAGE)
		{
			m_toPreviousButton.enabled = false;
			m_toFirstButton.enabled = false;
			
			m_toPreviousButton.GetComponentInChildren<UILabel>().color = new Color(0.5F,0.5F,0.5F,1.0F);
			m_toFirstButton.GetComponentInChildren<UILabel>().color = new Color(0.5F,0.5F,0.5F,1.0F);
		}
		else
		{
			m_toPreviousButton.enabled = true;
			m_toFirstButton.enabled = true;
			
			m_toPreviousButton.GetComponentInChildren<UILabel>().color = new Color(1.0F,1.0F,1.0F,1.0F);
			m_toFirstButton.GetComponentInChildren<UILabel>().color = new Color(1.0F,1.0F,1.0F,1.0F);
		}

		if (m_current_page == m_max_page)
		{
			m_toNextButton.enabled = false;
			m_toLastButton.enabled = false;
			
			m_toNextButton.GetComponentInChildren<UILabel>().color = new Color(0.5F,0.5F,0.5F,1.0F);
			m_toLastButton.GetComponentInChildren<UILabel>().color = new Color(0.5F,0.5F,0.5F,1.0F);
		}
		else
		{
			m_toNextButton.enabled = true;
			m_toLastButton.enabled = true;
			
			m_toNextButton.GetComponentInChildren<UILabel>().color = new Color(1.0F,1.0F,1.0F,1.0F);
			m_toLastButton.GetComponentInChildren<UILabel>().color = new Color(1.0F,1.0F,1.0F,1.0F);
		}
		
		// These checks only log a warning and do not correct m_current_page.
		if (m_current_page > m_max_page)
		{
			Debug.LogWarning("You have exceeded the maximum page"); //最大ページを超えております
		}
		
		if (m_current_page < FIRST_PAGE)
		{
			Debug.LogWarning("It has less than the minimum page"); //最低ページ未満です
		}
	}

	/// <summary>
	/// 戻るボタンハンドル
	/// </summary>
	public override void Back()
	{
		if (!IsBusy && m_callbackOnBack != null)
		{
			m_callbackOnBack();
		}
	}
}
