/// <summary>
/// enum メンバーのテキストリソースキー。Index で同じメンバーに複数付けられる
/// </summary>
public class TextResourceKeyAttribute : LabelAttributeBase
{
    /// <summary>
    /// Tells apart several keys on one enum member; the one-argument constructor uses index 0.
    /// </summary>
    public int Index { get; private set; }

    public TextResourceKeyAttribute(string key) : this(0, key) { }

    public TextResourceKeyAttribute(int index, string key) : base(key)
    {
        Index = index;
    }
}
