// Stand-in for NGUI: plays the tweens of its tween group on its object and children, and runs onFinished when they are done
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public int tweenGroup;
    public Direction playDirection = Direction.Forward;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive;

    /// <summary>Plays the group forward (or, with playDirection Reverse, backward); PingPong tweens are not waited for.</summary>
    public void Play(bool forward)
    {
        bool fwd = playDirection == Direction.Reverse ? !forward : forward;
        mActive = 0;
        foreach (UITweener tw in GetComponentsInChildren<UITweener>())
        {
            if (tw.tweenGroup != tweenGroup)
            {
                continue;
            }
            if (tw.style == UITweener.Style.Once)
            {
                ++mActive;
                EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
            }
            tw.Play(fwd);
        }
        if (mActive == 0)
        {
            EventDelegate.Execute(onFinished);
        }
    }

    void OnTweenFinished()
    {
        if (--mActive == 0)
        {
            EventDelegate.Execute(onFinished);
        }
    }
}
