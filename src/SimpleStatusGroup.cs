/*
 * Shows a tapped player's quick status with an open and close tween, and for the user's own
 * players lets a stamina item be used. Open stores the close callback and plays the forward tween.
 * OnClose plays it in reverse, then hides the panel and fires the callback; OnCloseNonCallBack
 * drops the callback first. A confirmed item choice sends a recovery request, and the reply
 * updates the shown player.
 */
using System;
using UnityEngine;
using Network;

/// <summary>
/// チーム編成画面で選手をタップした時に出る簡易ステータス。
/// 自チームの選手にはスタミナ回復アイテムを使える
/// </summary>
public class SimpleStatusGroup : MonoBehaviour
{
	[SerializeField, Header("選手の表示")]
	private PlayerWindow m_playerWindow;

	[SerializeField, Header("開閉アニメーション")]
	private UITweener m_tween;

	[SerializeField, Header("アイテム選択ポップアップ")]
	private Popups.SelectItemToUse.Popup m_selectItemPopup;

	[SerializeField, Header("アイテム使用ボタン（自チームのみ）")]
	private GameObject m_useItemButton;

	private UserPlayerData m_userPlayer;
	private Action m_onClose;

	/// <summary>開閉アニメーション中か</summary>
	public bool IsStartTween { get; private set; }

	/// <summary>アイテム選択ポップアップを開いているか</summary>
	public bool IsSelectItemOpen
	{
		get { return m_selectItemPopup != null && m_selectItemPopup.IsOpened; }
	}

	/// <summary>
	/// 選手の簡易ステータスを開く。閉じたら in_onClose を呼ぶ
	/// </summary>
	public void Open(int in_userPlayerId, bool in_isUser, Action in_onClose)
	{
		m_onClose = in_onClose;
		m_userPlayer = TeamUtility.GetUserPlayerData(in_userPlayerId, in_isUser);
		gameObject.SetActive(true);
		m_playerWindow.Setup(m_userPlayer);
		if (m_useItemButton != null)
		{
			// Item use is offered only when the player belongs to the user.
			m_useItemButton.SetActive(in_isUser);
		}
		PlayTween(true, null);
	}

	/// <summary>閉じて、開いた時の処理を呼ぶ</summary>
	public void OnClose()
	{
		// Taps during a running tween, or after the panel is hidden, are ignored, so a double tap
		// does not start a second close.
		if (IsStartTween || !gameObject.activeSelf)
		{
			return;
		}
		PlayTween(false, delegate
		{
			gameObject.SetActive(false);
			// The callback is cleared before it runs, so it fires once; a callback that calls Open
			// again keeps the new callback Open sets.
			Action onClose = m_onClose;
			m_onClose = null;
			if (onClose != null) { onClose(); }
		});
	}

	/// <summary>開いた時の処理を呼ばずに閉じる（in_isTween が false ならすぐ消す）</summary>
	public void OnCloseNonCallBack(bool in_isTween)
	{
		// Cleared first, so neither path below can reach the Open caller's callback.
		m_onClose = null;
		if (IsSelectItemOpen)
		{
			m_selectItemPopup.Close();
		}
		if (in_isTween && gameObject.activeSelf)
		{
			PlayTween(false, delegate { gameObject.SetActive(false); });
			return;
		}
		// The immediate path resets IsStartTween itself, so a flag left by an interrupted tween
		// does not block later OnClose calls.
		IsStartTween = false;
		gameObject.SetActive(false);
	}

	/// <summary>アイテム選択ポップアップをキャンセルで閉じる</summary>
	public void OnClosePopupCancel()
	{
		m_selectItemPopup.OnClickCancel();
	}

	/// <summary>アイテム使用ボタン：スタミナ回復アイテムを選ばせる</summary>
	public void OnClickUseItem()
	{
		// Only stamina-recovery items are offered, in default sort order; with none, or no player
		// shown, nothing opens.
		var items = ItemUtility.ExtractByEffectId(Singleton<GameStateManager>.Instance.UserItemStacks.Value, ItemEffectId.IncreaseStamina).SortByDefault();
		if (m_userPlayer == null || items.Length == 0)
		{
			return;
		}
		m_selectItemPopup.SetupItems(items);
		m_selectItemPopup.Open();
		// Subscribed on each opening and removed inside the handler, so the handler runs once per
		// opening.
		m_selectItemPopup.OnClose += OnCloseSelectItemPopup;
	}

	private void OnCloseSelectItemPopup(bool isPositive)
	{
		m_selectItemPopup.OnClose -= OnCloseSelectItemPopup;
		// Cancelling, or confirming without a chosen item, does nothing.
		if (!isPositive || !m_selectItemPopup.IsItemSelected)
		{
			return;
		}
		LoadingManager.Instance.ShortLoadingDraw(true);
		new MessagePlayerRecoveryTiredness(message =>
		{
			LoadingManager.Instance.DestroyForceObj();
			var reply = (MessagePlayerRecoveryTiredness)message;
			// The reply's player data is copied into the held object, and the window is redrawn
			// from it.
			m_userPlayer.CopyFrom(reply.UserPlayer);
			m_playerWindow.Setup(m_userPlayer);
			return true;
		}, (message, error, status) =>
		{
			// 既定のエラー表示に任せる
			LoadingManager.Instance.DestroyForceObj();
			// The loading overlay is removed on both the success and the error path.
			return false;
		})
		{
			UserPlayerId = m_userPlayer.user_player_id,
			ItemId = m_selectItemPopup.SelectedItem.item_id,
		}.Send();
	}

	private void PlayTween(bool in_forward, Action in_onFinished)
	{
		// Without a tween, the step runs at once and IsStartTween is never set.
		if (m_tween == null)
		{
			if (in_onFinished != null) { in_onFinished(); }
			return;
		}
		IsStartTween = true;
		// The finish handler clears IsStartTween before the caller's step, so that step may start
		// another tween.
		m_tween.SetOnFinished(delegate
		{
			IsStartTween = false;
			if (in_onFinished != null) { in_onFinished(); }
		});
		m_tween.Play(in_forward);
	}
}
