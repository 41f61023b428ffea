// Stand-in for NGUI: springs a scroll view to a target position (target held only)
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
}
