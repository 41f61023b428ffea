/*
 * Shows the list of friend trades and routes button presses to callbacks given by the caller.
 * OnEnable clears the pooled list and the remaining-count label on every activation, so Setup has
 * to run again afterwards to refill them. Setup filters and sorts the friend entries, wraps each
 * one in a list item content, hands them to the pool and switches between the empty group and the
 * list group. The click handlers and Back ignore input while IsBusy is set, and Setup holds IsBusy
 * true until it finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Network;

public class TradeTopView : TradeView
{
	[SerializeField]
	private CListPoolCreator	m_friendListPool;
	[SerializeField]
	private GameObject			m_NoTradesGroup;
	[SerializeField]
	private GameObject			m_TradeListGroup;

	[SerializeField]
	private	UILabel				m_labelTradeRestCount;
	
	[SerializeField]
	private UIWidget[]			m_NeedAnchorTargetWidgets;



	// 決定選択時の処理
	private Action<int, TradeState>	m_callbackOnDecide;
	// 交換履歴選択時の処理
	private Action					m_callbackOnHistory;
	// 戻る処理
	private Action					m_callbackOnBack;

	private	UIPanel				m_rootPanel;


	void OnEnable()
	{
		// MEMO : 画面に戻ってきた時にリストを破棄して強制的に再生成
		// 回避策としてタッチ開始タイミングをリストの安全に要素削除可能なタイミングで再生成するというものがあるが
		// 現在は実装に割くリソースが無いのでアクティブになるたびに要素を破棄して強制的に再生成することで安全策を取る
		m_friendListPool.kill(true);
		
		// 交換回数残り
		m_labelTradeRestCount.text = string.Empty;
	}



	/// <summary>
	/// The body yields nothing before its final yield break, so all of it runs on the first step of
	/// the enumerator, whether it is started as a coroutine or iterated once.
	/// </summary>
	public IEnumerator Setup(
		List<FriendData> tradeList, 
		int tradeRestCount, 
		Action<int, TradeState> callbackOnDecide,
		Action callbackOnHistory, 
		Action callbackOnBack)
	{
		IsBusy = true;

		m_callbackOnDecide	= callbackOnDecide;
		m_callbackOnHistory = callbackOnHistory;
		m_callbackOnBack = callbackOnBack;
		
		m_friendListPool.SetListVisibleOptimize(true);

		// ヒエラルキー的な親パネルを取得しておく
		if (m_rootPanel == null)
		{
			m_rootPanel = GetComponentInParent<UIPanel>();
		}
	
		// リサイズ崩れを補正する
		if (m_rootPanel != null)
		{
			// The parent panel is looked up once and cached. Each listed widget has its top and
			// bottom re-anchored to that panel, so its layout follows the panel's size.
			foreach (var widget in m_NeedAnchorTargetWidgets)
			{
				widget.topAnchor.target		= m_rootPanel.transform;
				widget.bottomAnchor.target	= m_rootPanel.transform;

				widget.ResetAnchors();
				widget.UpdateAnchors();
			}
		}
	


		// 表示対象を整理してから(^p^)
		var sortedList	= new List<FriendData>();
		
		// Entries in the Aborted, Withdrawed, Declined, TradableLimitOver or ConcludeOver state
		// are dropped only when trade_expires is 0. ReceiveOver entries are always dropped, and
		// every other entry is kept.
		foreach(var friend in tradeList)
		{
			if(friend.trade_state==TradeState.Aborted && friend.trade_expires==0){
				Debug.Log("## SKIP : "+friend.nickname+"(Aborted + expired)");
			}else if(friend.trade_state==TradeState.Withdrawed && friend.trade_expires==0){
				Debug.Log("## SKIP : "+friend.nickname+"(Withdrawed + expired)");
			}else if(friend.trade_state==TradeState.Declined && friend.trade_expires==0){
				Debug.Log("## SKIP : "+friend.nickname+"(Declined + expired)");
			}else if(friend.trade_state==TradeState.TradableLimitOver && friend.trade_expires==0){
				Debug.Log("## SKIP : "+friend.nickname+"(TradableLimitOver + expired)");
			}else if(friend.trade_state==TradeState.ConcludeOver && friend.trade_expires==0){
				Debug.Log("## SKIP : "+friend.nickname+"(ConcludeOver + expired)");
			}else if(friend.trade_state==TradeState.ReceiveOver){
				Debug.Log("## SKIP : "+friend.nickname+"(ReceiveOver)");
			}else{
				sortedList.Add(friend);
			}
		}
		
		// Proposed entries come first, and within each group entries run from the earliest
		// trade_expires_time to the latest. For example, a Proposed entry that expires later still
		// comes before a non-Proposed entry that expires sooner.
		sortedList.Sort((x,y)=>{
			if(x.trade_state==TradeState.Proposed){
				if(y.trade_state==TradeState.Proposed){
					var diff = x.trade_expires_time-y.trade_expires_time;
					if(diff.TotalSeconds==0.0d)	return 0;
					if(diff.TotalSeconds> 0.0d)	return 1;
					return -1;
				}else{
					return -1;
				}
			}else{
				if(y.trade_state==TradeState.Proposed){
					return 1;
				}else{
					var diff = x.trade_expires_time-y.trade_expires_time;
					if(diff.TotalSeconds==0.0d)	return 0;
					if(diff.TotalSeconds> 0.0d)	return 1;
					return -1;
				}
			}
		});
		
		var listFriendContent	= new List<TradeFriendListItem.Content>();
		
		for (var ii = 0; ii < sortedList.Count; ++ii)
		{
			// ii is the entry's position after sorting, not its position in the input list.
			var friendItem	= new TradeFriendListItem.Content(
				sortedList[ii], 
				ii, 
				m_callbackOnDecide);
			
			listFriendContent.Add(friendItem);
		}


		m_friendListPool.initTableView(new ArrayList(listFriendContent));
		
		// Exactly one of the two groups is active: the empty group when no entry survived the
		// filter, and the list group otherwise.
		m_NoTradesGroup.gameObject.SetActive((listFriendContent.Count == 0));
		m_TradeListGroup.gameObject.SetActive((0 < listFriendContent.Count));

		m_labelTradeRestCount.text			= tradeRestCount.ToString();

		IsBusy = false;
		yield break;
	}



	// ともだちへ戻る
	public void OnClickFriendButton()
	{
		if (!IsBusy)
		{
			var gameState = Singleton<GameStateManager>.Instance;
			gameState.GotoScene(GameScene.Friend,false);
		}
	}
	
	// ヘルプ
	public void OnClickHelpButton()
	{
		if (!IsBusy)
		{
			CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelpTrade);
			CTWebView.Instance.Show();
		}
	}

	// 交換履歴
	public void OnClickHistoryButton()
	{
		if (!IsBusy && 
			m_callbackOnHistory != null)
		{
			m_callbackOnHistory();
		}	
	}

	// 戻る
	public override void Back()
	{
		if (!IsBusy && 
			m_callbackOnBack != null)
		{
			m_callbackOnBack();
		}
	}

}
