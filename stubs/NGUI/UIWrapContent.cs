// Stand-in for NGUI: lays a scroll view's children out in a row or column of itemSize steps
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    /// <summary>Orders the children by their place along the scroll direction and spaces them itemSize apart.</summary>
    public void SortBasedOnScrollMovement()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        bool vertical = sv != null && sv.movement == UIScrollView.Movement.Vertical;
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

    // Items are only moved round when the view scrolls, and it never does.
    public void WrapContent() { }
}
