// Stand-in for NGUI: centres a scroll view on a child; with nothing drawn it arrives at once and calls onFinished
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    public void CenterOn(Transform target)
    {
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
