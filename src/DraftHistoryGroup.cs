/*
 * Shows draft or gacha history one page at a time, asking the server for each page. SetupHistory
 * plays the opening tween and loads page 1, and the previous and next buttons request neighbouring
 * pages within the known range. Each reply replaces the list, records the page and the server's
 * page count, and updates the page label, empty notice and button states. Kill plays the closing
 * tween and then clears the list.
 */
using System;
using System.Collections;
using UnityEngine;
using Network;

/// <summary>
/// ドラフト（またはガチャ）の履歴一覧。ページ単位でサーバーから取得して並べる
/// </summary>
public class DraftHistoryGroup : MonoBehaviour
{
	/// <summary>ガチャ履歴の種類（gacha_type）</summary>
	public enum GachaType
	{
		Arena = 1,
		Raid = 2,
		SpecialMatch = 3,
	}

	[SerializeField, Header("履歴のリスト")]
	private CListPoolCreator m_list;

	[SerializeField, Header("履歴が無い時の表示")]
	private GameObject m_noHistory;

	[SerializeField, Header("ページ表示と送りボタン")]
	private UILabel m_pageLabel;
	[SerializeField]
	private UIButton m_prevButton;
	[SerializeField]
	private UIButton m_nextButton;

	[SerializeField, Header("開閉アニメーション")]
	private UITweener m_tween;

	/// <summary>true ならガチャの履歴、false ならドラフトの履歴</summary>
	public bool isGacha;

	/// <summary>ガチャの履歴の種類</summary>
	public GachaType SelectGachaType { get; set; }

	private int m_page = 1;
	private int m_maxPage = 1;

	/// <summary>
	/// 1 ページ目から表示する
	/// </summary>
	public void SetupHistory()
	{
		if (m_tween != null)
		{
			// Clears a finish handler left by Kill so opening again does not clear the list.
			m_tween.SetOnFinished(delegate { });
			m_tween.PlayForward();
		}
		Request(1);
	}

	/// <summary>
	/// 閉じて、終わったら in_onFinished を呼ぶ
	/// </summary>
	public void Kill(Action in_onFinished)
	{
		EventDelegate.Callback finish = delegate
		{
			m_list.kill();
			if (in_onFinished != null) { in_onFinished(); }
		};
		if (m_tween == null)
		{
			finish();
			return;
		}
		m_tween.SetOnFinished(finish);
		m_tween.PlayReverse();
	}

	public void OnClickPrevPage()
	{
		// m_page changes only when a reply arrives, so repeated clicks before then request the
		// same page.
		if (m_page > 1)
		{
			Request(m_page - 1);
		}
	}

	public void OnClickNextPage()
	{
		if (m_page < m_maxPage)
		{
			Request(m_page + 1);
		}
	}

	private void Request(int in_page)
	{
		// The loading indicator is removed in Show on success or in OnError on failure.
		LoadingManager.Instance.ShortLoadingDraw(true);
		Message message;
		if (isGacha)
		{
			// Gacha requests also send SelectGachaType as its number, for example Raid as 2.
			message = new MessageGachaGetHistories(reply =>
			{
				var gacha = (MessageGachaGetHistories)reply;
				Show(in_page, gacha.MaxPage, gacha.GachaHistories);
				return true;
			}, OnError) { Page = in_page, GachaType = (int)SelectGachaType };
		}
		else
		{
			message = new MessageDraftGetHistories(reply =>
			{
				var draft = (MessageDraftGetHistories)reply;
				Show(in_page, draft.MaxPage, draft.DraftHistories);
				return true;
			}, OnError) { Page = in_page };
		}
		message.Send();
	}

	private void Show(int in_page, int in_maxPage, ICollection in_histories)
	{
		LoadingManager.Instance.DestroyForceObj();
		m_page = in_page;
		// A page count of 0 becomes 1, so the label reads 1 / 1 and next stays disabled.
		m_maxPage = Mathf.Max(1, in_maxPage);
		// Old rows are removed before the new page is built.
		m_list.kill();
		m_list.initTableView(in_histories);
		if (m_noHistory != null)
		{
			m_noHistory.SetActive(in_histories.Count == 0);
		}
		if (m_pageLabel != null)
		{
			// For example, page 2 of 5 reads "2 / 5".
			m_pageLabel.text = m_page + " / " + m_maxPage;
		}
		if (m_prevButton != null)
		{
			m_prevButton.isEnabled = m_page > 1;
		}
		if (m_nextButton != null)
		{
			m_nextButton.isEnabled = m_page < m_maxPage;
		}
	}

	private bool OnError(Message message, ErrorType error, StatusCode status)
	{
		// 既定のエラー表示に任せる
		LoadingManager.Instance.DestroyForceObj();
		return false;
	}
}
