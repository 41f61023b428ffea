/*
 * Starts NGUI position, alpha, colour and scale tweens on a component's game object in one call.
 * Each method gets its tween from Begin, sets the start value, and hands the tween to Setup, which
 * sets easing, play style and delay and attaches the finish callback. The shorter overloads play
 * once with no delay. The TweenInfoAdvanced overloads take style and delay from the info, and the
 * alpha one attaches no callback.
 */
using System;
using UnityEngine;

/// <summary>
/// NGUI のトゥイーンを一行で始めるための関数
/// </summary>
public static class TweenUtils
{
	/// <summary>今の位置から to へ動かす</summary>
	public static void MoveTo(Component target, Vector3 to, float duration, UITweener.Method method = UITweener.Method.Linear, Action onFinished = null)
	{
		MoveTo(target, target.transform.localPosition, to, duration, method, onFinished);
	}

	/// <summary>from から to へ動かす</summary>
	public static void MoveTo(Component target, Vector3 from, Vector3 to, float duration, UITweener.Method method, Action onFinished)
	{
		// The object is moved to from right away. FadeTo and ScaleTo only set the tween's from
		// value and leave the object as it is.
		target.transform.localPosition = from;
		TweenPosition tween = TweenPosition.Begin(target.gameObject, duration, to);
		tween.from = from;
		Setup(tween, method, UITweener.Style.Once, 0f, onFinished);
	}

	/// <summary>透明度を from から to へ変える</summary>
	public static void FadeTo(Component target, float from, float to, float duration, UITweener.Method method = UITweener.Method.Linear, Action onFinished = null)
	{
		TweenAlpha tween = TweenAlpha.Begin(target.gameObject, duration, to);
		tween.from = from;
		Setup(tween, method, UITweener.Style.Once, 0f, onFinished);
	}

	public static void FadeTo(Component target, TweenInfoAdvanced<float> info)
	{
		TweenAlpha tween = TweenAlpha.Begin(target.gameObject, info.Duration, info.To);
		tween.from = info.From;
		Setup(tween, info.Method, info.Style, info.Delay, null);
	}

	/// <summary>今の色から to へ変える</summary>
	public static void TintTo(Component target, Color to, float duration, UITweener.Method method = UITweener.Method.Linear, Action onFinished = null)
	{
		UIWidget widget = target.GetComponent<UIWidget>();
		// With no UIWidget on the target, the start colour is to, so the colour stays the same for
		// the whole tween.
		TintTo(target, new TweenInfoAdvanced<Color> { From = widget != null ? widget.color : to, To = to, Duration = duration, Method = method }, onFinished);
	}

	public static void TintTo(Component target, TweenInfoAdvanced<Color> info, Action onFinished = null)
	{
		TweenColor tween = UITweener.Begin<TweenColor>(target.gameObject, info.Duration);
		tween.from = info.From;
		tween.to = info.To;
		Setup(tween, info.Method, info.Style, info.Delay, onFinished);
	}

	/// <summary>大きさ（x, y）を from から to へ変える</summary>
	public static void ScaleTo(Component target, float from, float to, float duration, UITweener.Method method, Action onFinished)
	{
		// Only x and y change, and z stays 1 at both ends: for example, from 0.5 to 2 runs from
		// (0.5,0.5,1) to (2,2,1).
		TweenScale tween = TweenScale.Begin(target.gameObject, duration, new Vector3(to, to, 1f));
		tween.from = new Vector3(from, from, 1f);
		Setup(tween, method, UITweener.Style.Once, 0f, onFinished);
	}

	private static void Setup(UITweener tween, UITweener.Method method, UITweener.Style style, float delay, Action onFinished)
	{
		tween.method = method;
		tween.style = style;
		tween.delay = delay;
		if (onFinished == null)
		{
			return;
		}
		// Begin samples the end value and disables a tween whose duration is 0 or less, and a
		// disabled tween never fires SetOnFinished.
		if (tween.enabled)
		{
			// SetOnFinished replaces any finish handler already on this tween component, which
			// Begin reuses if the object has one.
			tween.SetOnFinished(onFinished.Invoke);
		}
		else
		{
			// 時間 0 のトゥイーンはもう終わっている
			onFinished();
		}
	}
}
