// Stand-in for NGUI: a text input (value shown on its label, kept in PlayerPrefs under savedAs, the done-key check that the game sets)
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string savedAs;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Checks the text when the keyboard's done key is pressed; true rejects it, so nothing is submitted.</summary>
    public Func<string, bool> PushedDoneKey;

    [SerializeField] protected string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public void UpdateLabel()
    {
        if (label != null)
        {
            label.text = mValue;
        }
    }

    public void SaveValue()
    {
        if (!string.IsNullOrEmpty(savedAs))
        {
            PlayerPrefs.SetString(savedAs, mValue);
        }
    }

    public void LoadValue()
    {
        if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs))
        {
            value = PlayerPrefs.GetString(savedAs);
        }
    }

    protected virtual void OnSelect(bool isSelected) { }
}
