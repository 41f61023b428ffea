// Stand-in for NGUI: a button; a click (the OnClick message) runs its onClick delegates while it is enabled
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick delegates are running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;

    [SerializeField] string mNormalSprite;

    /// <summary>The sprite shown normally; setting it shows it on the object's sprite.</summary>
    public string normalSprite
    {
        get
        {
            UISprite sp = GetComponent<UISprite>();
            return string.IsNullOrEmpty(mNormalSprite) && sp != null ? sp.spriteName : mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sp = GetComponent<UISprite>();
            if (sp != null)
            {
                sp.spriteName = value;
            }
        }
    }

    /// <summary>Enabled, and its collider (when it has one) enabled.</summary>
    public bool isEnabled
    {
        get
        {
            BoxCollider col = GetComponent<BoxCollider>();
            return enabled && (col == null || col.enabled);
        }
        set
        {
            BoxCollider col = GetComponent<BoxCollider>();
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
        }
    }

    void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}
