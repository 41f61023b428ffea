// Stand-in for NGUI: centres a scroll view on a child; with nothing drawn it arrives at once and calls onFinished
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    /// <summary>
    /// Moves the scroll view above, along its direction, so that target sits at its panel's centre (the clip offset
    /// moving the other way, as a spring's move does), then calls onFinished.
    /// </summary>
    public void CenterOn(Transform target)
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null && sv.panel != null && target != null)
        {
            UIPanel panel = sv.panel;
            Vector3 offset = target.position - panel.transform.position - (Vector3)panel.clipOffset;
            offset = sv.movement == UIScrollView.Movement.Vertical ? new Vector3(0f, offset.y, 0f) : new Vector3(offset.x, 0f, 0f);
            panel.transform.localPosition -= offset;
            panel.clipOffset = new Vector2(panel.clipOffset.x + offset.x, panel.clipOffset.y + offset.y);
        }
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
