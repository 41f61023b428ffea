// Stand-in for NGUI: a panel (alpha, clip offset, view size)
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public Vector2 clipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    /// <summary>The screen in virtual pixels: the root's active height by the screen's aspect.</summary>
    public Vector2 GetViewSize()
    {
        UIRoot root = GetComponentInParent<UIRoot>();
        if (root == null || Screen.height <= 0)
        {
            return new Vector2(Screen.width, Screen.height);
        }
        return new Vector2((float)root.activeHeight * Screen.width / Screen.height, root.activeHeight);
    }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    /// <summary>With nothing drawn, a widget counts as visible while it is active.</summary>
    public bool IsVisible(UIWidget w) { return w != null && w.gameObject.activeInHierarchy; }
}
