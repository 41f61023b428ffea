// Stand-in for NGUI: a widget showing a whole texture
public class UITexture : UIBasicSprite
{
    /// <summary>Sizes the widget to its texture.</summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            SetDimensions(mainTexture.width, mainTexture.height);
        }
    }
}
