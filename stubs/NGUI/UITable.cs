// Stand-in for NGUI: places its active children in rows of `columns` (0 = one row), each child by its widgets' size
using System;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public int columns;
    public bool repositionNow;
    public OnReposition onReposition;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Puts each child's top-left corner after the previous one, wrapping to a new row every `columns` children.</summary>
    public void Reposition()
    {
        float x = 0f, y = 0f, rowHeight = 0f;
        int n = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            if (columns > 0 && n > 0 && n % columns == 0)
            {
                x = 0f;
                y -= rowHeight;
                rowHeight = 0f;
            }
            Vector2 min, max;
            NGUITools.WidgetBounds(t, out min, out max);
            t.localPosition = new Vector3(x - min.x, y - max.y, t.localPosition.z);
            x += max.x - min.x;
            rowHeight = Math.Max(rowHeight, max.y - min.y);
            ++n;
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}
