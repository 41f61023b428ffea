// Stand-in for NGUI: tweens the alpha of the object's widget or panel
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public UIRect cachedRect { get { return GetComponent<UIRect>(); } }

    public float value
    {
        get { UIRect r = cachedRect; return r != null ? r.alpha : 1f; }
        set
        {
            UIRect r = cachedRect;
            if (r != null)
            {
                r.alpha = value;
            }
        }
    }

    /// <summary>
    /// Unclamped here, while NGUI's TweenAlpha uses Mathf.Lerp, which clamps factor to 0 to 1.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
