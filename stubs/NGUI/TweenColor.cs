// Stand-in for NGUI: tweens the colour of the object's widget
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
        {
            w.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
                from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
        }
    }
}
