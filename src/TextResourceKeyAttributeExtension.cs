/*
 * Finds a text resource key on an enum value by scanning its TextResourceKey attributes for a
 * matching Index.
 */
using System;

/// <summary>
/// TextResourceKey 属性を読む拡張メソッド
/// </summary>
public static class TextResourceKeyAttributeExtension
{
    /// <summary>Index 0 のキー。無ければ null</summary>
    public static string GetTextResourceKey(this Enum value)
    {
        return value.GetTextResourceKey(0);
    }

    /// <summary>指定 Index のキー。無ければ null</summary>
    public static string GetTextResourceKey(this Enum value, int index)
    {
        foreach (TextResourceKeyAttribute attribute in value.GetAttributes<TextResourceKeyAttribute>())
        {
            if (attribute.Index == index)
            {
                // If several attributes share the index, the first one found wins; if none match,
                // null is returned.
                return attribute.Text;
            }
        }
        return null;
    }
}
