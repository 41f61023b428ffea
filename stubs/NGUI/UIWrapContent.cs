// Stand-in for NGUI: lays a scroll view's children out in a row or column of itemSize steps, wrapped round the panel's centre
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    bool IsVertical()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        return sv != null && sv.movement == UIScrollView.Movement.Vertical;
    }

    /// <summary>Orders the children by their place along the scroll direction and spaces them itemSize apart.</summary>
    public void SortBasedOnScrollMovement()
    {
        bool vertical = IsVertical();
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            list.Add(transform.GetChild(i));
        }
        if (vertical)
        {
            list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
        else
        {
            list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        }
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].localPosition = vertical ? new Vector3(0f, -i * itemSize, 0f) : new Vector3(i * itemSize, 0f, 0f);
        }
    }

    // NGUI wraps again whenever the panel's clip moves; the stand-in does so at the end of each frame.
    void LateUpdate()
    {
        WrapContent();
    }

    /// <summary>
    /// Moves each child more than half the row's length from the panel's centre (its clip offset) by the row's
    /// length to the other side, so that the row goes round. Without a panel above, nothing moves.
    /// </summary>
    public void WrapContent()
    {
        UIPanel panel = GetComponentInParent<UIPanel>();
        if (panel == null)
        {
            return;
        }
        bool vertical = IsVertical();
        Vector3 center = (Vector3)panel.clipOffset - (transform.position - panel.transform.position);
        float extents = itemSize * transform.childCount * 0.5f;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            Vector3 pos = t.localPosition;
            float distance = vertical ? pos.y - center.y : pos.x - center.x;
            float shift = distance < -extents ? extents * 2f : (distance > extents ? -extents * 2f : 0f);
            t.localPosition = vertical ? new Vector3(pos.x, pos.y + shift, pos.z) : new Vector3(pos.x + shift, pos.y, pos.z);
        }
    }
}
