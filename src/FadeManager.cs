/*
 * Covers the screen with a black sprite whose alpha moves in Update from its current value to 1
 * for FadeOut or to 0 for FadeIn. Begin records start, target and duration. Step adds elapsed time
 * and interpolates; at the end it clears IsRunning, deactivates the sprite when it is transparent,
 * and runs the stored callback once. The sprite's collider, switched on each call, decides whether
 * touches are blocked.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面全体を黒で覆うフェード。
/// FadeOut で黒くし、FadeIn で黒を消す。指定時間をかけて Update で進み、終わるとコールバックを呼ぶ。
/// </summary>
public class FadeManager : Singleton<FadeManager>
{
	private UISprite m_fadeSprite;
	private float	m_from;
	private float	m_to;
	private float	m_duration;
	private float	m_time;
	private Action	m_onFinished;

	/// <summary>フェード中か</summary>
	public bool IsRunning { get; private set; }

	/// <summary>画面を覆う黒いスプライト（alpha 1 で真っ黒）</summary>
	public UISprite mFadeSprite
	{
		get
		{
			if (m_fadeSprite == null)
			{
				var go = new GameObject("FadeSprite");
				go.transform.parent = transform;
				go.AddComponent<BoxCollider>();
				m_fadeSprite = go.AddComponent<UISprite>();
				m_fadeSprite.color = Color.black;
				m_fadeSprite.alpha = 0f;
			}
			return m_fadeSprite;
		}
	}

	/// <summary>
	/// 黒くする。time 秒かけて黒くなり、onFinished を呼ぶ。time が 0 以下ならすぐに終わる。
	/// isSkipIfSame が真で既に黒い時は何もせずにコールバックを呼ぶ。isMovieSkip は黒い間タッチを止めるか。
	/// </summary>
	public void FadeOut(float time = 0.5f, Action onFinished = null, bool isSkipIfSame = false, bool isMovieSkip = true)
	{
		Begin(1f, time, onFinished, isSkipIfSame, isMovieSkip);
	}

	/// <summary>黒を消す。引数は FadeOut と同じ。</summary>
	public void FadeIn(float time = 0.5f, Action onFinished = null, bool isSkipIfSame = false, bool isBlockTouch = true)
	{
		Begin(0f, time, onFinished, isSkipIfSame, isBlockTouch);
	}

	private void Begin(float to, float time, Action onFinished, bool isSkipIfSame, bool isBlockTouch)
	{
		mFadeSprite.gameObject.SetActive(true);
		// A finished fade already at the target calls back at once and leaves the collider as it
		// was.
		if (isSkipIfSame && !IsRunning && mFadeSprite.alpha == to)
		{
			Finish(onFinished);
			return;
		}
		// Starting from the current alpha lets a call made mid-fade turn back smoothly; the
		// earlier fade's callback is dropped.
		m_from = mFadeSprite.alpha;
		m_to = to;
		m_duration = time;
		m_time = 0f;
		m_onFinished = onFinished;
		IsRunning = true;
		mFadeSprite.GetComponent<BoxCollider>().enabled = isBlockTouch;
		if (time <= 0f)
		{
			// Zero time finishes right here instead of on the next Update.
			Step(0f);
		}
	}

	private void Update()
	{
		if (IsRunning)
		{
			Step(Time.deltaTime);
		}
	}

	private void Step(float deltaTime)
	{
		m_time += deltaTime;
		// With duration 0.5 and 0.25 s elapsed, ratio is 0.5, so a fade out from 0 sets alpha to
		// 0.5.
		float ratio = m_duration > 0f ? Mathf.Min(m_time / m_duration, 1f) : 1f;
		mFadeSprite.alpha = m_from + (m_to - m_from) * ratio;
		if (ratio < 1f)
		{
			return;
		}
		IsRunning = false;
		// 透明になったらタッチを通す
		if (m_to <= 0f)
		{
			mFadeSprite.gameObject.SetActive(false);
		}
		Action callback = m_onFinished;
		// Cleared before the call so a callback that starts another fade keeps that fade's new
		// callback.
		m_onFinished = null;
		Finish(callback);
	}

	private static void Finish(Action callback)
	{
		if (callback != null)
		{
			callback();
		}
	}
}
