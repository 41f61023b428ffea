/*
 * Runs the friend screen. Once the scene has loaded, it starts the game state, wires the tab and
 * row callbacks and requests the friend lists. The reply holds all three lists (friends, received
 * and sent requests), so switching tabs shows another list without a new request. Pressing a row
 * fetches that user and opens a detail view; closing it either opens the trade view, whose end
 * refetches the lists, or refetches when the detail reports a change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// フレンドシーン。フレンド・申請されている・申請中の一覧をタブで切り替えて見せ、行を押すとそのユーザーの詳細（フレンドならトレード申込へ）
/// </summary>
public class FriendScene : MonoBehaviour
{
	/// <summary>フレンド操作の種類（結果メッセージの出し分け）</summary>
	public enum EFriendMessageType
	{
		GreetingSend,
		Accept,
		Cancel,
		Decline,
		UserIdPropose,
		TeamIdPropose,
		WithDraw,
	}

	[SerializeField, Header("---タブ")]
	private FriendListGroup m_listGroup;

	[SerializeField, Header("---一覧")]
	private CListPoolCreator m_list;

	[SerializeField, Header("---一覧が空の時の表示")]
	private GameObject m_noFriend;

	[SerializeField, Header("---ユーザー詳細のプレハブ")]
	private GameObject m_ownerDetailPrefab;

	[SerializeField, Header("---ユーザー詳細の親")]
	private GameObject m_ownerDetailParent;

	[SerializeField, Header("---トレード申込")]
	private FriendTradeView m_friendTradeView;

	private MessageFriendGetList m_friends;

	private FriendListGroup.EFriendList m_shownList;

	private GameObject m_ownerDetail;

	IEnumerator Start()
	{
		// The screen starts black with no fade time; the first list reply fades it in.
		Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

		// Polls once per frame until the scene-load flag is set.
		while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
		{
			yield return null;
		}

		Singleton<GameStateManager>.Instance.StartGame(() =>
		{
			m_listGroup.SetCallback(ShowList);
			m_list.InfiniteItemItemIsClickedEvent += OnSelectFriend;
			GetList(FriendListGroup.EFriendList.Friends);
		}, false, false);

		// Back returns to the scene recorded as the previous one.
		Singleton<GrandMenuManager>.Instance.BackCallback = () =>
		{
			GameStateManager gameState = Singleton<GameStateManager>.Instance;
			gameState.GotoScene(gameState.PrevScene);
		};
	}

	/// <summary>一覧を取り直してタブの一覧を並べる</summary>
	private void GetList(FriendListGroup.EFriendList list)
	{
		new MessageFriendGetList(message =>
		{
			m_friends = (MessageFriendGetList)message;
			// The tab badges show how many requests were received and how many were sent.
			m_listGroup.SetProposedCount(m_friends.Proposed.Count);
			m_listGroup.SetProposingCount(m_friends.Proposing.Count);
			m_listGroup.ChangeLabelColor();
			ShowList(list);
			Singleton<FadeManager>.Instance.FadeIn(0.5f);
			return true;
		}).Send();
	}

	/// <summary>タブの一覧を並べる</summary>
	private void ShowList(FriendListGroup.EFriendList list)
	{
		m_shownList = list;
		// Rows are built from the cached reply, so a row index is a position in the current tab's
		// list.
		List<FriendData> friends = ShownFriends();
		m_list.kill();
		m_list.initTableView(friends);
		m_noFriend.SetActive(friends.Count == 0);
	}

	private List<FriendData> ShownFriends()
	{
		return
			m_shownList == FriendListGroup.EFriendList.Proposed ? m_friends.Proposed :
			m_shownList == FriendListGroup.EFriendList.Proposing ? m_friends.Proposing :
			m_friends.Friends;
	}

	/// <summary>一覧の行を押した：そのユーザーの詳細（フレンドならトレードボタン付き）</summary>
	private void OnSelectFriend(int in_index)
	{
		// in_index is read against whichever tab is shown now.
		FriendData friend = ShownFriends()[in_index];
		new MessageUserGetOther(message =>
		{
			m_ownerDetail = NGUITools.AddChild(m_ownerDetailParent, m_ownerDetailPrefab);
			// The last argument is true only when the friend's trade_state is Available.
			m_ownerDetail.GetComponent<OwnerDetail>().Init(((MessageUserGetOther)message).User, OnOwnerDetailEnd, () => { }, true, friend.trade_state == TradeState.Available);
			return true;
		}) { UserId = friend.user_id }.Send();
	}

	/// <summary>詳細を閉じる。トレードボタンならトレード申込へ、フレンドが変わったなら一覧を取り直す</summary>
	private void OnOwnerDetailEnd(bool in_isListUpdate)
	{
		OwnerDetail detail = m_ownerDetail.GetComponent<OwnerDetail>();
		// The component is read before Destroy, which Unity defers to the end of the frame, so its
		// fields are still readable below.
		Destroy(m_ownerDetail);
		// The Center button with no list change opens the trade view.
		if (!in_isListUpdate && detail.LastClickButtonType == OwnerDetail.EOwnerPushButtonType.Center)
		{
			m_friendTradeView.gameObject.SetActive(true);
			m_friendTradeView.StartTrade(detail.TargetUserId, detail.TargetUserName, isChanged =>
			{
				m_friendTradeView.gameObject.SetActive(false);
				// The lists are refetched after trading regardless of isChanged.
				GetList(m_shownList);
			});
		}
		else if (in_isListUpdate)
		{
			GetList(m_shownList);
		}
	}
}
