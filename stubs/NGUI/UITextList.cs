// Stand-in for NGUI: a list of text lines shown on the object's label
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    readonly List<string> lines = new List<string>();

    public void Add(string text)
    {
        lines.Add(text);
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = string.Join("\n", lines);
        }
    }
}
