/// <summary>
/// enum メンバーに対応するスプライト名
/// </summary>
public class SpriteAttribute : LabelAttributeBase
{
    public string SpriteName { get { return Text; } }

    /// <param name="atlasName">アトラス名（null なら表示先のアトラスのまま）</param>
    public SpriteAttribute(string spriteName, string atlasName = null) : base(spriteName) { }
}
