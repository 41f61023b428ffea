/*
 * Lets the user pick a predefined greeting and send it to a target user. Init shows the popup,
 * defaults to greeting ID 1 and hooks the send and cancel button tweens. Opening and closing the
 * list runs a scale tween; the list is built only when the open tween finishes, and picking an
 * entry updates the label and closes the list after 0.2 seconds. Sending posts
 * MessageGreetingSend, and a success or a cancel reports to the finish callback and hides the
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GreetingController : MonoBehaviour
{
	[SerializeField]
	[Header("---挨拶用のリストデータ")]
	private CListPoolCreator GreetingList;

	[SerializeField]
	[Header("---アニメーションの拡縮用")]
	private TweenScale TwScaleBackground;

	[Header("---選択した挨拶データを表示するラベル")]
	[SerializeField]
	private UILabel PopupListLabel;

	[SerializeField]
	[Header("---送信用 ボタンアニメーション")]
	private TweenButtonCustom SendTween;

	[SerializeField]
	[Header("---Cancel用 ボタンアニメーション")]
	private TweenButtonCustom CancelTween;

	/// <summary>
	/// Gets true after the server acknowledges the send and false on cancel.
	/// </summary>
	private GreetingController.FinishCallback OnFinishCallback;

	/// <summary>
	/// Flipped only in OnTweenScaleFinish, so it reflects the last finished scale tween.
	/// </summary>
	private bool m_isOpen;

	private GreetingDataList m_greetingDataList = new GreetingDataList();

	private int m_targetUserId;

	private int m_greetingId;

	/// <summary>
	/// Position in the list, distinct from m_greetingId: entries are numbered from 1, so index 0
	/// holds ID 1 and index i holds ID i+1.
	/// </summary>
	private int m_selectListIndex;

	private float prevDepth;

	private void Start()
	{
	}

	/// <summary>
	/// Every frame, each pooled row is told the selected ID, so rows the pool reuses show the right
	/// state.
	/// </summary>
	private void Update()
	{
		if (this.GreetingList.ItemPool != null)
		{
			GreetingListItem greetingListItem = null;
			List<Transform> itemPool = this.GreetingList.ItemPool;
			for (int i = 0; i < itemPool.Count; i++)
			{
				if (itemPool[i] != null)
				{
					greetingListItem = itemPool[i].GetComponent<GreetingListItem>();
					if (greetingListItem != null)
					{
						greetingListItem.CheckListActive(this.m_greetingDataList.GetGreetinMessage(this.m_selectListIndex).ID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes before killing the list, then releases the greeting data.
	/// </summary>
	private void OnDestroy()
	{
		this.GreetingList.InfiniteItemItemIsClickedEvent -= new CListPoolCreator.InfiniteItemItemIsClicked(this.OnSelectGreetingItem);
		this.GreetingList.kill(false);
		this.m_greetingDataList.Kill();
		this.m_greetingDataList = null;
	}

	public void Init(int in_targetUserId, GreetingController.FinishCallback in_callback)
	{
		base.gameObject.SetActive(true);
		// Gives the popup's children the parent's layer so they render with the parent.
		TeamUtility.ChangeLayersChildlen(base.gameObject, LayerMask.LayerToName(base.transform.parent.gameObject.layer));
		this.m_targetUserId = in_targetUserId;
		this.OnFinishCallback = in_callback;
		this.PopupListLabel.text = this.m_greetingDataList.GetGreetingStringData(1);
		this.m_greetingId = 1;
		this.m_selectListIndex = 0;
		EventDelegate.Add(this.SendTween.onFinish, new EventDelegate.Callback(this.OnGreetingSend));
		EventDelegate.Add(this.CancelTween.onFinish, new EventDelegate.Callback(this.OnCancel));
	}

	/// <summary>
	/// Opening only starts the tween, and the list is built when it finishes; closing removes the
	/// list and the click handler at once.
	/// </summary>
	public void OnClickButton()
	{
		if (!this.m_isOpen)
		{
			this.TwScaleBackground.PlayForward();
		}
		else
		{
			this.TwScaleBackground.PlayReverse();
			this.GreetingList.kill(true);
			this.GreetingList.InfiniteItemItemIsClickedEvent -= new CListPoolCreator.InfiniteItemItemIsClicked(this.OnSelectGreetingItem);
		}
	}

	/// <summary>
	/// m_isOpen still holds the old state here, so false means an open has just finished; reading
	/// AllDataArray also refills the data used for index lookups.
	/// </summary>
	public void OnTweenScaleFinish()
	{
		if (!this.m_isOpen)
		{
			this.GreetingList.InfiniteItemItemIsClickedEvent += new CListPoolCreator.InfiniteItemItemIsClicked(this.OnSelectGreetingItem);
			this.GreetingList.initTableView(new ArrayList(this.m_greetingDataList.AllDataArray), null, 0);
		}
		this.m_isOpen = !this.m_isOpen;
	}

	/// <summary>
	/// Every row's mark is cleared before the clicked object is marked, so only one row shows as
	/// selected.
	/// </summary>
	public void OnSelectGreetingItem(int in_index)
	{
		Debug.Log(string.Concat(new object[]
		{
			"<color=lime>GreetingIndex = ",
			this.m_greetingDataList.GetGreetinMessage(in_index).ID,
			" GreetingMessage = ",
			this.m_greetingDataList.GetGreetinMessage(in_index).GreetingMessage,
			"</color>"
		}));
		this.PopupListLabel.text = this.m_greetingDataList.GetGreetinMessage(in_index).GreetingMessage;
		this.m_greetingId = this.m_greetingDataList.GetGreetinMessage(in_index).ID;
		this.m_selectListIndex = in_index;
		GreetingListItem component = null;
		List<Transform> itemPool = this.GreetingList.ItemPool;
		for (int i = 0; i < itemPool.Count; i++)
		{
			if (itemPool[i] != null)
			{
				component = itemPool[i].GetComponent<GreetingListItem>();
				if (component != null)
				{
					component.CheckGreetingMessageSelect(false);
				}
			}
		}
		component = this.GreetingList.getSelectObject().GetComponent<GreetingListItem>();
		if (component != null)
		{
			component.CheckGreetingMessageSelect(true);
		}
		// Resolved by method name, so renaming InvokeTweenReverseStart stops the list from
		// closing.
		base.Invoke("InvokeTweenReverseStart", 0.2f);
	}

	public void InvokeTweenReverseStart()
	{
		this.TwScaleBackground.PlayReverse();
		this.GreetingList.kill(true);
		this.GreetingList.InfiniteItemItemIsClickedEvent -= new CListPoolCreator.InfiniteItemItemIsClicked(this.OnSelectGreetingItem);
	}

	/// <summary>
	/// Only a success callback is given.
	/// </summary>
	public void OnGreetingSend()
	{
		new Network.MessageGreetingSend(new Network.Message.CallbackSuccess(this.CallbackMessageGreetingSend), null)
		{
			TargetUserId = this.m_targetUserId,
			GreetingMessageId = this.m_greetingId
		}.Send();
	}

	/// <summary>
	/// The popup hides only when a callback is set; the same holds for OnCancel.
	/// </summary>
	public bool CallbackMessageGreetingSend(Network.Message in_msg)
	{
		if (this.OnFinishCallback != null)
		{
			this.OnFinishCallback(true);
			base.gameObject.SetActive(false);
		}
		return true;
	}

	public void OnCancel()
	{
		if (this.OnFinishCallback != null)
		{
			this.OnFinishCallback(false);
			base.gameObject.SetActive(false);
		}
	}

	public delegate void FinishCallback(bool in_isSend);
}
