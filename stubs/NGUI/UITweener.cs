// Stand-in for NGUI: the base of tweens; while enabled, Update moves it from `from` to `to` over duration (linearly), then it disables itself and runs onFinished
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        PingPong,
    }

    public Method method;
    public Style style;
    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    bool mForward = true;
    float mDelayLeft;
    float mFactor;

    /// <summary>Gets or adds the tween T on go and starts it forward from the beginning.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mForward = true;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            return;
        }
        float step = duration > 0f ? dt / duration : 1f;
        mFactor += mForward ? step : -step;
        if (style == Style.PingPong)
        {
            if (mFactor > 1f || mFactor < 0f)
            {
                mFactor = System.Math.Clamp(mFactor > 1f ? 2f - mFactor : -mFactor, 0f, 1f);
                mForward = !mForward;
            }
            Sample(mFactor, false);
        }
        else if (mForward ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = mForward ? 1f : 0f;
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Sets the value at factor (0 = from, 1 = to).</summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward = true)
    {
        mForward = forward;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the current direction, the delay to wait again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
}
