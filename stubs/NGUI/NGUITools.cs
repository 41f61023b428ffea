// Stand-in for NGUI: helpers for building UI object trees (children, colliders, depth, layers)
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent, at its origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>A box collider round the object's widgets.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        Vector2 min, max;
        WidgetBounds(go.transform, out min, out max);
        box.center = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, 0f);
        box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
        return box;
    }

    public static void AdjustDepth(GameObject go, int adjustment)
    {
        // NGUI shifts the depth of the object's panels instead when it has a UIPanel; this stub
        // only ever changes widget depths.
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
        {
            w.depth += adjustment;
        }
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null)
            {
                return c;
            }
        }
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>Where the pivot lies in a rectangle: (0,1) top left to (1,0) bottom right.</summary>
    internal static Vector2 PivotOffset(UIWidget.Pivot p)
    {
        return new Vector2((int)p % 3 * 0.5f, 1f - (int)p / 3 * 0.5f);
    }

    /// <summary>The rectangle round the active widgets at and under root, in root's space (rotation ignored).</summary>
    internal static void WidgetBounds(Transform root, out Vector2 min, out Vector2 max)
    {
        min = max = Vector2.zero;
        bool any = false;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            Vector4 d = w.drawingDimensions;
            Vector3 a = new Vector3(d.x, d.y, 0f), b = new Vector3(d.z, d.w, 0f);
            for (Transform t = w.transform; t != root; t = t.parent)
            {
                Vector3 s = t.localScale;
                a = new Vector3(a.x * s.x, a.y * s.y, 0f) + t.localPosition;
                b = new Vector3(b.x * s.x, b.y * s.y, 0f) + t.localPosition;
            }
            if (!any)
            {
                min = new Vector2(a.x, a.y);
                max = min;
                any = true;
            }
            min = new Vector2(System.Math.Min(min.x, System.Math.Min(a.x, b.x)), System.Math.Min(min.y, System.Math.Min(a.y, b.y)));
            max = new Vector2(System.Math.Max(max.x, System.Math.Max(a.x, b.x)), System.Math.Max(max.y, System.Math.Max(a.y, b.y)));
        }
    }
}
