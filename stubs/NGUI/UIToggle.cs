// Stand-in for NGUI: a check box; a click flips its value, and a change runs onChange
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            UIToggle prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
