// Stand-in for NGUI: the root of a UI tree, scaled to the game's 640-pixel virtual height
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int activeHeight { get { return 640; } }
}
