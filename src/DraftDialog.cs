/*
 * A dialog shown over draft results, opened and closed by an optional tween. Open stores a close
 * handler; the right button takes it and passes it to Close, which deactivates the object after
 * the reverse tween, or at once without a tween, and then runs it.
 */
using System;
using UnityEngine;

/// <summary>
/// ドラフト結果の上に出すダイアログ（獲得選手を受け取りボックスへ送った旨など）
/// </summary>
public class DraftDialog : MonoBehaviour
{
	public enum DraftDialogButton
	{
		Left,
		Right,
	}

	[SerializeField, Header("開閉アニメーション")]
	private UITweener m_tween;

	// ボタンで閉じた時に呼ぶ処理
	private Action m_onClose;

	public bool Active
	{
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// 開く。ボタンで閉じられたら in_onClose を呼ぶ
	/// </summary>
	public void Open(Action in_onClose)
	{
		m_onClose = in_onClose;
		gameObject.SetActive(true);
		if (m_tween != null)
		{
			// Clears a finish handler left by Close so playing forward does not deactivate the
			// dialog.
			m_tween.SetOnFinished(delegate { });
			m_tween.PlayForward();
		}
	}

	/// <summary>
	/// in_button で閉じ、閉じ終わったら in_callback を呼ぶ
	/// </summary>
	public void Close(DraftDialogButton in_button, Action in_callback)
	{
		EventDelegate.Callback finish = delegate
		{
			gameObject.SetActive(false);
			if (in_callback != null) { in_callback(); }
		};
		if (m_tween == null)
		{
			finish();
			return;
		}
		m_tween.SetOnFinished(finish);
		m_tween.PlayReverse();
	}

	/// <summary>右ボタン（閉じる）</summary>
	public void OnClickRight()
	{
		Action onClose = m_onClose;
		// Cleared first so a second press calls Close with no handler instead of running it again.
		m_onClose = null;
		Close(DraftDialogButton.Right, onClose);
	}
}
