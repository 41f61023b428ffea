/*
 * Tracks a browser's visible state and URL without drawing any page. Show creates the close button
 * once and reuses it; Close hides the button and fires the stored callback.
 */
using System;
using UnityEngine;

/// <summary>
/// ゲーム内ブラウザ。Show で表示中になり、Close で閉じてコールバックを呼ぶ。
/// （ページは描画しない。表示中は "WebViewCloseButton" で閉じられる）
/// </summary>
public class CTWebView : Singleton<CTWebView>
{
	private Action		m_onClose;
	private GameObject	m_closeButton;

	/// <summary>表示中か</summary>
	public bool Visible { get; private set; }

	/// <summary>読み込んだページのURL</summary>
	public string Url { get; private set; }

	public void LoadUrl(string url)
	{
		Url = url;
	}

	/// <summary>表示する。onClose は閉じた時に呼ばれる。</summary>
	public void Show(Action onClose = null)
	{
		m_onClose = onClose;
		Visible = true;
		if (m_closeButton == null)
		{
			m_closeButton = new GameObject("WebViewCloseButton");
			m_closeButton.transform.parent = transform;
			m_closeButton.AddComponent<BoxCollider>();
			EventDelegate.Set(m_closeButton.AddComponent<UIButton>().onClick, Close);
		}
		m_closeButton.SetActive(true);
	}

	public void Close()
	{
		Visible = false;
		if (m_closeButton != null)
		{
			m_closeButton.SetActive(false);
		}
		// The callback is cleared before it runs, so it fires at most once per Show, and a Show
		// called from inside it keeps its new callback.
		Action callback = m_onClose;
		m_onClose = null;
		if (callback != null)
		{
			callback();
		}
	}
}
