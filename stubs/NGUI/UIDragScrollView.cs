// Stand-in for NGUI: passes drags on an item to its scroll view (held only)
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
