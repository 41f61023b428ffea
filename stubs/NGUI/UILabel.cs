// Stand-in for NGUI: a text widget (text, font size, alignment, gradient, overflow)
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] string mText = "";

    public int fontSize = 16;
    public NGUIText.Alignment alignment;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public Overflow overflowMethod;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>Size of the text without colour tags: half the font size per narrow character, the full size per wide one.</summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-)\]", "").Split('\n');
            float w = 0f;
            foreach (string line in lines)
            {
                float lw = 0f;
                foreach (char c in line)
                {
                    lw += c < 0x100 ? fontSize * 0.5f : fontSize;
                }
                w = System.Math.Max(w, lw);
            }
            return new Vector2(w, lines.Length * fontSize);
        }
    }

    // Text is not laid out, so there are no print settings to refresh.
    public void UpdateNGUIText() { }
}
