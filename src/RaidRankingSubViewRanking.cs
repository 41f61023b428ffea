/*
 * Drives a paged ranking tab that fetches pages from the server. Setup clears the view, picks a
 * starting page from m_ViewMyRank and the parent's cached rank, sends the first request and then
 * waits until a callback clears IsBusy; OnPagePrev and OnPageNext send further page requests.
 * Every response arrives in CallbackMessageRaidGetRankingSuccess, which writes the player's rank,
 * points and page size back to the parent view for other tabs to read, and rebuilds the list, page
 * label and navigation buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RaidRanking;

/**
 * ランキングのマスタデータを構築していくクラス
 **/
public class RaidRankingSubViewRanking : RaidRankingSubView 
{
	// Hotfix 後にレイアウト崩れが起きるもの対応
	private static readonly float NEXT_OR_PREV_BUTTON_SIZE = 60.0f;

	[SerializeField]
	private RaidRankingListItemRank m_myTeamInfo;

	[SerializeField]
	private RaidRankingListAdapter m_listAdapter;

	[SerializeField]
	private UILabel m_pageNum;

	[SerializeField]
	bool m_ViewMyRank;

	[SerializeField]
	private GameObject m_groupPrevButton;

	[SerializeField]
	private GameObject m_groupNextButton;

	/// <summary>
	/// m_maxPage stays 0 until the first successful response, so OnPageNext does nothing before
	/// then.
	/// </summary>
	private int m_currentRaidGroupId = 0;
	private int m_currentPage = 0;
	private int m_maxPage = 0;

	private void Start()
	{
		m_listAdapter.SetScrollViewResetOnReposition(true);
	}

	public override IEnumerator Setup(int raidGroupId)
	{
		IsBusy = true;

		ClearRanking();	// 一旦isBusyの状態ですべて表示を消す

		m_currentRaidGroupId = raidGroupId;

		// The own row first shows cached values; a successful response replaces them.
		if(m_parentView.m_lastMyRank < 0)
		{
			this.m_myTeamInfo.gameObject.SetActive(false);
		}
		else
		{
			var base_data = GameStateManager.Instance.User.Value;

			this.m_myTeamInfo.gameObject.SetActive(true);
			this.m_myTeamInfo.Initilize(NetworkManager.Instance.UserId,
                                        base_data.nickname,
				                        m_parentView.m_lastMyRaidPoint,
				                        m_parentView.m_lastMyRank,
				                        base_data.original_team_id,
				                        base_data.level,
				                        m_parentView);
		}

		// 「自ユーザーのランク情報」or「1ページ目」を呼び出すパターン
		if(!m_ViewMyRank) //「1ページ目はmaxPageを見て変更する」パターン
		{
			// Top-ranking mode always starts at page 1 with MyRankingFlag 0.
			m_currentPage = 1;
		}
		else if(m_parentView.m_lastMyRank == 0)//ランクインできていない場合
		{
			// Not ranked: page 0 means no request is sent and the list stays empty.
			m_currentPage = 0;
			SetMyTeamInfoRankOut();

		}
		else if (m_parentView.m_lastCountPerPage > 0)
		{
			// ページ情報は取得済みのはずなのでそのまま使う
			m_currentPage = 1;
		}
		else
		{
			// A missing cached page size is treated as a failed earlier call and shown as out of
			// ranking.
			Debug.LogError("APIに失敗しています");
			m_currentPage = 0;
			SetMyTeamInfoRankOut();
		}

		while( this.m_listAdapter.IsInitialized == false )
		{
			yield return null;
		}

		// 一発目は自身のランキング取得成功かページ1かでチェックし、ランキング取得
		if(m_currentPage > 0)
		{
			Debug.Log("[Init]--> MessageRaidGetRanking[" + m_currentRaidGroupId + "] : " + m_currentPage);

			// MyRankingFlag is 1 only here in my-rank mode; the page the server returns in
			// CurrentPage then replaces the requested one.
			var messageGetRanking = new Network.MessageRaidGetRanking(
				callbackSuccess : CallbackMessageRaidGetRankingSuccess,
			    callbackError : CallbackMessageRaidGetRankingError)
			{
				RaidGroupId		= m_currentRaidGroupId,
				Page			= m_currentPage,
			    MyRankingFlag   = (m_ViewMyRank ? 1 : 0),
			};

			messageGetRanking.Send();
		}
		else
		{
			// No request was sent, so nothing else would clear busy.
			IsBusy = false;
		}


		// Setup finishes only after a callback clears IsBusy; on error that happens only once the
		// dialog's OK is tapped.
		while(IsBusy)
		{
			yield return null;
		}
	}

	private void SetMyTeamInfoRankOut()
	{
		var base_data = GameStateManager.Instance.User.Value;
		// Rank 0 and 0 points make the row show the rank-out label.
		this.m_myTeamInfo.Initilize(NetworkManager.Instance.UserId,
							        base_data.nickname,
			                        0,
			                        0,
			                        base_data.original_team_id,
			                        base_data.level,
			                        m_parentView);
		this.m_myTeamInfo.gameObject.SetActive(true);
	}

    private void ClearRanking()
    {
        // Empties the list and hides the page number and both navigation buttons.
        m_listAdapter.DestroyList();

        m_pageNum.gameObject.SetActive(false);
        this.m_groupPrevButton.SetActive(false);
        this.m_groupNextButton.SetActive(false);
    }

	public void OnPagePrev()
    {
        // Bounded below by 1; the page changes before sending and is then overwritten by the
        // response's CurrentPage.
        if (m_currentPage > 1)
        {
            m_currentPage -= 1;
			IsBusy = true;
			Debug.Log("[Prev]--> MessageRaidGetRanking[" + m_currentRaidGroupId + "] : " + m_currentPage);
			var mess = new Network.MessageRaidGetRanking(
				callbackSuccess : CallbackMessageRaidGetRankingSuccess,
				callbackError : CallbackMessageRaidGetRankingError)
			{
				RaidGroupId	= m_currentRaidGroupId,
				Page		= m_currentPage,
				MyRankingFlag = 0,
			};
			mess.Send();
		}
	}

	public void OnPageNext()
    {
		// Bounded by m_maxPage from the last response.
		if (m_currentPage < m_maxPage)
		{
			m_currentPage += 1;
			IsBusy = true;
			Debug.Log("[Next]--> MessageRaidGetRanking[" + m_currentRaidGroupId + "] : " + m_currentPage);
			var mess = new Network.MessageRaidGetRanking(
				callbackSuccess : CallbackMessageRaidGetRankingSuccess,
				callbackError : CallbackMessageRaidGetRankingError)
			{
				RaidGroupId	= m_currentRaidGroupId,
				Page		= m_currentPage,
				MyRankingFlag = 0,
			};
			mess.Send();
		}
	}

	public bool CallbackMessageRaidGetRankingSuccess(Network.Message message)
    {
        if (message != null)
        {
			var response = message as Network.MessageRaidGetRanking;
			if (response != null)
			{
				var myRank = response.MyRank;
				// The parent's cached rank and points are refreshed by every response, including
				// page turns.
				m_parentView.m_lastMyRank = myRank.rank;
				m_parentView.m_lastMyRaidPoint = myRank.raid_point;

				// 次とか前に進むためにCountPerPageは残すようにしないと1ページ目->2ページ目以降->1ページ目という流れにできず、
				// データが更新されない
				m_parentView.m_lastCountPerPage = response.CountPerPage;
                m_maxPage = response.MaxPage;

				// MaxPage 0 means no ranking data: cached rank and points are zeroed whatever
				// MyRank says.
				if(response.MaxPage == 0)
				{
					Debug.LogWarning("m_maxPage = " + response.MaxPage + ", but MyRank = " + myRank.rank);
					m_parentView.m_lastMyRank = 0;
					m_parentView.m_lastMyRaidPoint = 0;
				}

                // The server's page number wins over the requested one.
                m_currentPage = response.CurrentPage;

				m_pageNum.gameObject.SetActive(true);
                m_pageNum.text = m_currentPage.ToString();

				// The page label shown above is hidden again by ClearRanking in this branch.
				if(m_maxPage == 0)
                {
					// データなしはランク外扱いに
					this.SetMyTeamInfoRankOut();
                    this.ClearRanking();
                }
                else
                {
					// 前ページがないなら非アクティブにする
					m_groupPrevButton.SetActive(m_currentPage == 1 ? false : true);
					// With MaxPage 3: page 1 hides prev and shows next, page 2 shows both, page 3
					// hides next; with MaxPage 1 both are hidden.
					m_groupNextButton.SetActive(m_currentPage == m_maxPage ? false : true);

					// ボタンの当たり判定の幅をプリセット値「NEXT_OR_PREV_BUTTON_SIZE」にする
					if (m_groupPrevButton != null)
					{
						// Only the collider's x size is set to NEXT_OR_PREV_BUTTON_SIZE; the other
						// dimensions are kept.
						var buttonCollider = m_groupPrevButton.GetComponent<BoxCollider>();
						if (buttonCollider != null)
						{
							var sz = buttonCollider.size;
							sz.x = NEXT_OR_PREV_BUTTON_SIZE;
							buttonCollider.size = sz;
						}
					}

					if (m_groupNextButton != null)
					{
						var buttonCollider = m_groupNextButton.GetComponent<BoxCollider>();
						if (buttonCollider != null)
						{
							var sz = buttonCollider.size;
							sz.x = NEXT_OR_PREV_BUTTON_SIZE;
							buttonCollider.size = sz;
						}
					}

					var base_data = GameStateManager.Instance.User.Value;
					// The own row is refreshed with the server's rank and points.
					m_myTeamInfo.Initilize(NetworkManager.Instance.UserId,
										   base_data.nickname,
										   myRank.raid_point,
										   myRank.rank,
										   base_data.original_team_id,
										   base_data.level,
										   m_parentView);
					m_myTeamInfo.gameObject.SetActive(true);

					m_listAdapter.DestroyList();

					for (int i = 0; i < response.Ranking.Count; i += 1)
					{
						// The old rows are destroyed above, so the list holds only this page's
						// rows, each passed with its index.
						var data = new RankData(response.Ranking[i]);
						m_listAdapter.AddRankingData(data, i);
					}

					m_listAdapter.ArrangeListItems();
				}
			}
		}

		// Cleared even when the message is null or of another type, so Setup's wait loop always
		// ends.
		IsBusy = false;

		return true;
    }

	public bool CallbackMessageRaidGetRankingError(Network.Message message, Network.ErrorType error, Network.StatusCode status)
	{
		// Busy stays true until OK is tapped; then the dialog closes, busy clears and the parent
		// view goes back.
		SimpleDialogManager.Instance.PopUp(
			DialogParam.BUTTON_NUM.ONE,
			DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_ERROR_MESSAGE),
			button_ok : () =>
			{
				SimpleDialogManager.Instance.Exit();
				this.IsBusy = false;
				m_parentView.Back();
			}
		);
		return true;
	}
}
