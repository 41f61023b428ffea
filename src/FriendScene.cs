using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// フレンドシーン。フレンド・申請されている・申請中の一覧をタブで切り替えて見せる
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

	private MessageFriendGetList m_friends;

	IEnumerator Start()
	{
		Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);

		while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
		{
			yield return null;
		}

		Singleton<GameStateManager>.Instance.StartGame(() =>
		{
			m_listGroup.SetCallback(ShowList);
			new MessageFriendGetList(message =>
			{
				m_friends = (MessageFriendGetList)message;
				m_listGroup.SetProposedCount(m_friends.Proposed.Count);
				m_listGroup.SetProposingCount(m_friends.Proposing.Count);
				m_listGroup.ChangeLabelColor();
				ShowList(FriendListGroup.EFriendList.Friends);
				Singleton<FadeManager>.Instance.FadeIn(0.5f);
				return true;
			}).Send();
		}, false, false);

		Singleton<GrandMenuManager>.Instance.BackCallback = () =>
		{
			GameStateManager gameState = Singleton<GameStateManager>.Instance;
			gameState.GotoScene(gameState.PrevScene);
		};
	}

	/// <summary>タブの一覧を並べる</summary>
	private void ShowList(FriendListGroup.EFriendList list)
	{
		List<FriendData> friends =
			list == FriendListGroup.EFriendList.Proposed ? m_friends.Proposed :
			list == FriendListGroup.EFriendList.Proposing ? m_friends.Proposing :
			m_friends.Friends;
		m_list.kill();
		m_list.initTableView(friends);
		m_noFriend.SetActive(friends.Count == 0);
	}
}
