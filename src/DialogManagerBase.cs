/*
 * Builds, on first use, a window with a message label and left and right buttons under the
 * singleton's object, then reuses it for every dialog. Open fills the text, resets both captions
 * and stores the two callbacks. A button press hides the window and runs that button's callback,
 * or closes the dialog when none was given. Exit clears the callbacks and runs a one-shot end
 * callback before the caller's own.
 */
using System;
using UnityEngine;

/// <summary>
/// ダイアログマネージャーの共通部分。
/// マネージャーの下にウィンドウ（メッセージと左右のボタン）を持ち、ボタンが押されるとウィンドウを隠して
/// そのボタンに渡されたコールバックを呼ぶ。コールバックの側が Exit でダイアログを閉じる。
/// </summary>
public abstract class DialogManagerBase<T> : Singleton<T> where T : MonoBehaviour
{
	private GameObject	m_window;
	private UILabel		m_messageLabel;
	private GameObject	m_leftButton;
	private UILabel		m_leftLabel;
	private UILabel		m_rightLabel;
	private Action		m_leftCallback;
	private Action		m_rightCallback;
	private Action		m_endCallback;

	/// <summary>子オブジェクト名の頭につける名前（ボタンは名前で探せる: 例 "SimpleDialogRightButton"）</summary>
	protected abstract string NamePrefix { get; }

	/// <summary>ウィンドウを返す。初めて使う時に作る。</summary>
	protected GameObject GetWindow()
	{
		if (m_window == null)
		{
			m_window = AddChild(gameObject, NamePrefix + "Window");
			m_messageLabel = AddChild(m_window, NamePrefix + "Message").AddComponent<UILabel>();
			// Only the left button object is kept, because Open toggles it; nothing here hides the
			// right one.
			m_leftButton = CreateButton(NamePrefix + "LeftButton", OnClickLeft, out m_leftLabel);
			CreateButton(NamePrefix + "RightButton", OnClickRight, out m_rightLabel);
			// Starts hidden; Open is what shows it.
			m_window.SetActive(false);
		}
		return m_window;
	}

	protected static GameObject AddChild(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		// The child takes the parent's layer so it renders on the same camera layer as the parent.
		go.layer = parent.layer;
		return go;
	}

	private GameObject CreateButton(string name, EventDelegate.Callback onClick, out UILabel label)
	{
		var go = AddChild(m_window, name);
		// NGUI needs a collider on the object to detect the button's clicks.
		go.AddComponent<BoxCollider>();
		EventDelegate.Set(go.AddComponent<UIButton>().onClick, onClick);
		label = AddChild(go, name + "Label").AddComponent<UILabel>();
		return go;
	}

	/// <summary>
	/// ダイアログを開く。右が決定（ONE の時はこれだけ）、左がキャンセル。ボタンの文言は既定に戻る。
	/// </summary>
	protected void Open(DialogParam.BUTTON_NUM num, string message, Action right, Action left)
	{
		GetWindow().SetActive(true);
		m_messageLabel.text = message;
		// Captions reset on every Open, so ChangeButtonText only sticks when called after Open.
		m_rightLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_BUTTON_OK");
		m_leftLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_BUTTON_CANCEL");
		m_leftButton.SetActive(num == DialogParam.BUTTON_NUM.TWO);
		m_rightCallback = right;
		m_leftCallback = left;
		OnVisibleChanged(true);
	}

	/// <summary>ボタンの文言を変える</summary>
	public void ChangeButtonText(DialogParam.BUTTON_TYPE type, string text)
	{
		// Builds the window if needed so both labels exist before one is set.
		GetWindow();
		(type == DialogParam.BUTTON_TYPE.LEFT ? m_leftLabel : m_rightLabel).text = text;
	}

	/// <summary>閉じ終わった時に一度だけ呼ぶ処理を設定する（Exit の前に設定する）</summary>
	public void SetEndCallback(Action callback)
	{
		m_endCallback = callback;
	}

	/// <summary>ウィンドウだけを隠す。内容とコールバックは残るので、同じダイアログを開き直せる。</summary>
	public void HideWindow()
	{
		if (m_window != null)
		{
			m_window.SetActive(false);
		}
		OnVisibleChanged(false);
	}

	/// <summary>ダイアログを閉じ、終了コールバック、続いて callback を呼ぶ</summary>
	public void Exit(Action callback = null)
	{
		HideWindow();
		m_leftCallback = null;
		m_rightCallback = null;
		// Cleared before it is called, so an end callback that calls Exit again does not run
		// itself a second time.
		Action end = m_endCallback;
		m_endCallback = null;
		if (end != null)
		{
			end();
		}
		if (callback != null)
		{
			callback();
		}
	}

	private void OnClickLeft()
	{
		Press(m_leftCallback);
	}

	private void OnClickRight()
	{
		Press(m_rightCallback);
	}

	/// <summary>ウィンドウを隠してからコールバックを呼ぶ。コールバックが無ければそのまま閉じる。</summary>
	private void Press(Action callback)
	{
		// Hidden before the callback runs, so a callback that reopens the dialog with Open is not
		// hidden afterward.
		HideWindow();
		if (callback != null)
		{
			callback();
		}
		else
		{
			// With no callback, Exit also clears the other button's callback and fires any end
			// callback.
			Exit();
		}
	}

	/// <summary>表示状態が変わった時に呼ばれる</summary>
	protected virtual void OnVisibleChanged(bool visible)
	{
	}
}
