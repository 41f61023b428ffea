// Stand-in for NGUI: forwards the OnPress message to a delegate
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public BoolDelegate onPress;

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}
