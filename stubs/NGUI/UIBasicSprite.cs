// Stand-in for NGUI: the base of sprites and textures (fill type, fill amount, flip)
public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Filled,
    }

    public enum Flip
    {
        Nothing,
        Horizontally,
    }

    public Type type;
    public Flip flip;
    public float fillAmount = 1f;
}
