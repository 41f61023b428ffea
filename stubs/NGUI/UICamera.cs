// Stand-in for NGUI: the UI event camera's shared state (current touch, where unhandled and all events go)
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
    }

    public static MouseOrTouch currentTouch;

    /// <summary>Receives the events that hit no widget.</summary>
    public static GameObject fallThrough;

    /// <summary>Receives a copy of every event.</summary>
    public static GameObject genericEventHandler;
}
