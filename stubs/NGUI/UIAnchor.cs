// Stand-in for NGUI: anchors an object to a container with a pixel offset (held only)
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public GameObject container;
    public Vector2 pixelOffset;
}
