/// <summary>
/// 表示名・シーン名・サウンド名など、enum メンバーの文字列（GetLabel で読む）
/// </summary>
public class LabelAttribute : LabelAttributeBase
{
    public LabelAttribute(string label) : base(label) { }
}
