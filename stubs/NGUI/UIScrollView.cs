// Stand-in for NGUI: a scroll view's settings; nothing is drawn, so content is never moved
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    public Movement movement;
    public UIWidget.Pivot contentPivot;

    /// <summary>Drag momentum; there is no dragging, so it stays zero.</summary>
    public Vector3 currentMomentum;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public bool shouldMoveVertically { get { return movement == Movement.Vertical; } }

    public void ResetPosition() { }

    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}
