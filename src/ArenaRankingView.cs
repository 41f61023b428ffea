/*
 * Runs the arena ranking screen. Setup copies the user's standing from the current event data,
 * clears the cached award lists and opens the tab given by the scene. Tab clicks and Back are
 * ignored while the active subview reports IsBusy. Tapping a user requests that user's data, swaps
 * the group top for an owner-detail panel and points the menu back button at
 * ExitFromOtherUserInfo, which restores the saved callback. The error path shows a dialog and
 * leaves the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Network;

/// <summary>
/// アリーナランキング画面。タブでサブビュー（ランキング・決定戦・報酬・ポイント報酬）を切り替える
/// </summary>
public class ArenaRankingView : MonoBehaviour
{
	[SerializeField] private GameObject m_groupTop;

	[Header("--- 各タブ ---")]
	[SerializeField] private ArenaRankingTabButton[] m_tabs;

	[Header("--- タブによって切り替わるサブビュー（タブと同じ並び） ---")]
	[SerializeField] private ArenaRankingSubView[] m_subViews;

	[Header("--- オーナー詳細関連 ---")]
	[SerializeField] private GameObject m_ownerDetailPrefab = null;
	[SerializeField] private GameObject m_ownerDetailParent = null;

	/// <summary>
	/// Owner screen; it supplies the scene's event data and the Back action.
	/// </summary>
	private ArenaMatch.ArenaRanking m_arenaRanking;
	private ArenaRankingSubView m_currentSubView;
	/// <summary>
	/// Group ID from the event data, passed to whichever subview's Setup is started.
	/// </summary>
	private int m_arenaGroupId;

	private GameObject m_ownerDetail = null;
	private bool m_dispOwnerDetail = false;
	private Action m_backupBackButtonCallback = null;

	//------------------------------------------------------------
	// 自分の成績（開催中のイベント情報から）
	//------------------------------------------------------------
	/// <summary>順位（負ならランク外。ランキング取得で更新される）</summary>
	public int Rank { get; set; }
	public int ArenaGradeId { get; private set; }
	public int TotalArenaPoint { get; private set; }
	public int MatchWins { get; private set; }
	public int MatchLoses { get; private set; }

	//------------------------------------------------------------
	// 報酬（一度取得したらタブ間で使い回す）
	//------------------------------------------------------------
	public List<ArenaTotalRankingAwardData> TotalRankingAwards { get; set; }
	public List<ArenaFinalGradeAwardData> FinalGradeAwards { get; set; }
	public List<ArenaTotalPointAwardData> TotalPointAwards { get; set; }

	/// <summary>
	/// アリーナのランキング画面から開く。最初のタブはシーンの RankingType
	/// </summary>
	public void Setup(ArenaMatch.ArenaRanking _arenaRanking)
	{
		m_arenaRanking = _arenaRanking;
		ArenaCurrentEventData eventData = _arenaRanking.scene.CurrentEventData;
		m_arenaGroupId = eventData.arena_group_id;
		Rank = eventData.user_rank;
		ArenaGradeId = eventData.user_grade;
		TotalArenaPoint = eventData.user_total_point;
		MatchWins = eventData.user_total_wins;
		MatchLoses = eventData.user_total_loses;
		// Cleared so no award list from an earlier Setup carries over into this one.
		TotalRankingAwards = null;
		FinalGradeAwards = null;
		TotalPointAwards = null;

		ChangeView(_arenaRanking.scene.RankingType);
	}

	public void Back()
	{
		// サブビューが通信中の場合は戻らない.
		if (m_currentSubView != null && m_currentSubView.IsBusy)
		{
			return;
		}
		m_arenaRanking.Back();
	}

	// タブがクリックされたら.
	public void OnClickTab()
	{
		if (m_currentSubView != null && m_currentSubView.IsBusy)
		{
			return;
		}
		ChangeView(UIButton.current.GetComponent<ArenaRankingTabButton>().Type);
	}

	private void ChangeView(ArenaRankingTabButton.TabType _type)
	{
		// The old subview is hidden before the new one is picked, so a type that matches no tab
		// leaves nothing visible.
		if (m_currentSubView != null)
		{
			m_currentSubView.gameObject.SetActive(false);
			m_currentSubView = null;
		}
		for (int i = 0; i < m_tabs.Length; i++)
		{
			// m_subViews must line up with m_tabs index for index. If two tabs share a type, the
			// later one's subview is used.
			bool selected = m_tabs[i].Type == _type;
			m_tabs[i].IsSelected = selected;
			if (selected)
			{
				m_currentSubView = m_subViews[i];
			}
		}
		// No tab carries this type, so every tab is deselected and no subview is started.
		if (m_currentSubView == null)
		{
			Debug.LogError("不正なビュータイプ : " + _type);
			return;
		}
		m_currentSubView.gameObject.SetActive(true);
		// The coroutine runs on this view with the current group ID.
		StartCoroutine(m_currentSubView.Setup(m_arenaGroupId));
	}

	// ランキングで指定されたユーザーのユーザー情報を表示する.
	public void DispUserTeamInfo(int _userId)
	{
		// Blocks a second request while one is pending or the detail panel is open.
		// ExitFromOtherUserInfo clears the flag.
		if (m_dispOwnerDetail)
		{
			return;
		}
		m_dispOwnerDetail = true;
		LoadingManager.Instance.ShortLoadingDraw(true);

		// 閉じる時に ExitFromOtherUserInfo で戻す
		m_backupBackButtonCallback = Singleton<GrandMenuManager>.Instance.BackCallback;
		// The previous callback is saved first so it can be restored on exit; calling this twice
		// without exiting would overwrite the saved value, which the flag above prevents.
		Singleton<GrandMenuManager>.Instance.BackCallback = ExitFromOtherUserInfo;

		new MessageUserGetOther(CallbackMessageGetOtherSuccess, CallbackMessageGetOtherError) { UserId = _userId }.Send();
	}

	private bool CallbackMessageGetOtherSuccess(Message _message)
	{
		MessageUserGetOther msg = _message as MessageUserGetOther;
		m_groupTop.SetActive(false);
		// A panel left from an earlier request is destroyed before the new one is added.
		if (m_ownerDetail != null)
		{
			Destroy(m_ownerDetail);
		}
		m_ownerDetail = NGUITools.AddChild(m_ownerDetailParent, m_ownerDetailPrefab);
		OwnerDetail ownerDetail = m_ownerDetail.GetComponent<OwnerDetail>();
		ownerDetail.AdjustFriendGroupY(-20.0f);
		// The loading overlay shown in DispUserTeamInfo is removed through the callback passed to
		// Init, not here.
		ownerDetail.Init(msg.User, null, () => LoadingManager.Instance.DestroyForceObj(), false, false);
		return true;
	}

	private bool CallbackMessageGetOtherError(Message _message, ErrorType _error, StatusCode _status)
	{
		// The overlay is removed at once. The dialog's button closes the dialog and runs the same
		// exit as the back button.
		LoadingManager.Instance.DestroyForceObj();
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, TextDataManagerBase<TextResources>.Change("COMMON_ERROR_MESSAGE"), () =>
		{
			SimpleDialogManager.Instance.Exit();
			ExitFromOtherUserInfo();
		}, null);
		return true;
	}

	// 他人のユーザー情報から抜ける.
	public void ExitFromOtherUserInfo()
	{
		if (m_ownerDetail != null)
		{
			Destroy(m_ownerDetail);
			m_ownerDetail = null;
		}
		m_groupTop.SetActive(true);
		m_dispOwnerDetail = false;
		// Restores the callback saved in DispUserTeamInfo. This also runs on the error path, so
		// the menu's back button returns to its earlier behaviour in both cases.
		Singleton<GrandMenuManager>.Instance.BackCallback = m_backupBackButtonCallback;
	}
}
