// Stand-in for NGUI: text settings shared by labels
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Right,
    }
}
