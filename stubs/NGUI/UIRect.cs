// Stand-in for NGUI: the base of widgets and panels (alpha and the four anchors)
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: a target and a relative/absolute offset from it.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = (int)System.Math.Floor(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    /// <summary>Anchors all four sides to the object's edges.</summary>
    public void SetAnchor(GameObject go) { SetAnchor(go, 0, 0, 0, 0); }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.Set(0f, left);
        rightAnchor.Set(1f, right);
        bottomAnchor.Set(0f, bottom);
        topAnchor.Set(1f, top);
    }

    // Nothing is laid out on a screen, so anchors are only held.
    public void ResetAnchors() { }

    public void UpdateAnchors() { }
}
