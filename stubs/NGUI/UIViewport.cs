// Stand-in for NGUI: fits a 3D camera into a UI area (held only)
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
}
