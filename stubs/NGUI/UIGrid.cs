// Stand-in for NGUI: places its active children on a grid of cellWidth x cellHeight cells
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI's UIGrid repositions once at Start. This stub places children only when Reposition runs or
/// repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Vertical,
        Custom,
    }

    public Arrangement arrangement;
    public Sorting sorting;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Sorts the active children and places them in lines of maxPerLine (0 = one line), then calls onReposition.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        if (sorting == Sorting.Alphabetic)
        {
            // Ordinal comparison here, while NGUI's alphabetic sort uses string.Compare, which is
            // culture-sensitive and can order names differently.
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }
        else if (sorting == Sorting.Vertical)
        {
            list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
        else if (sorting == Sorting.Custom && onCustomSort != null)
        {
            list.Sort(onCustomSort);
        }

        float maxX = 0f, minY = 0f;
        Vector3[] pos = new Vector3[list.Count];
        for (int i = 0; i < list.Count; ++i)
        {
            int a = maxPerLine > 0 ? i % maxPerLine : i;
            int b = maxPerLine > 0 ? i / maxPerLine : 0;
            float x = arrangement == Arrangement.Horizontal ? a * cellWidth : b * cellWidth;
            float y = arrangement == Arrangement.Horizontal ? -b * cellHeight : -a * cellHeight;
            pos[i] = new Vector3(x, y, list[i].localPosition.z);
            maxX = Math.Max(maxX, x);
            minY = Math.Min(minY, y);
        }
        // The pivot says which point of the block of cells sits at the grid's origin.
        Vector2 po = NGUITools.PivotOffset(pivot);
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].localPosition = new Vector3(pos[i].x - maxX * po.x, pos[i].y - minY * (1f - po.y), pos[i].z);
        }

        if (onReposition != null)
        {
            onReposition();
        }
    }
}
