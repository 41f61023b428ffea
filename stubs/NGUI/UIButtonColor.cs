// Stand-in for NGUI: a button's colours (the normal colour is applied to the object's widget)
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    [SerializeField] bool mInit;
    [SerializeField] Color mDefaultColor;

    public Color disabledColor = Color.gray;

    public Color defaultColor
    {
        get
        {
            if (!mInit)
            {
                UIWidget w = GetComponent<UIWidget>();
                mDefaultColor = w != null ? w.color : Color.white;
                mInit = true;
            }
            return mDefaultColor;
        }
        set
        {
            mInit = true;
            mDefaultColor = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
            {
                w.color = value;
            }
        }
    }
}
