/*
 * Base for attributes that attach text to enum members; subclasses such as LabelAttribute pass the
 * text up, and Get reads it back for one chosen subclass.
 */
using System;

/// <summary>
/// enum のメンバーに文字列を付ける属性の基底
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public abstract class LabelAttributeBase : Attribute
{
    public string Text { get; private set; }

    protected LabelAttributeBase(string text)
    {
        Text = text;
    }

    /// <summary>
    /// value に付いた TAttribute の文字列。無ければ null
    /// </summary>
    public static string Get<TAttribute>(Enum value) where TAttribute : LabelAttributeBase
    {
        TAttribute attribute = value.GetAttribute<TAttribute>();
        // A member without that attribute type gives null, not an empty string.
        return attribute != null ? attribute.Text : null;
    }
}
