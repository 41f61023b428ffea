// Stand-in for NGUI: a drawable rectangle's state (colour, alpha, depth, size, texture)
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Texture mainTexture;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public virtual Vector4 border { get { return new Vector4(); } }

    /// <summary>Left, bottom, right, top of the widget around its centre.</summary>
    public Vector4 drawingDimensions { get { return new Vector4(-width * 0.5f, -height * 0.5f, width * 0.5f, height * 0.5f); } }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect() { }
}
