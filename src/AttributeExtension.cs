/*
 * Reads attributes from enum members by finding the public static field named by the value's
 * ToString and asking that field for attributes of the requested type. GetAttribute and
 * GetAttributes build on this lookup, while GetLabel goes through LabelAttributeBase.
 */
using System;
using System.Reflection;

/// <summary>
/// enum メンバーに付いた属性を読む拡張メソッド
/// </summary>
public static class AttributeExtension
{
    /// <summary>Label 属性の文字列。無ければ null</summary>
    public static string GetLabel(this Enum value)
    {
        return LabelAttributeBase.Get<LabelAttribute>(value);
    }

    /// <summary>Sprite 属性。無ければ null</summary>
    public static SpriteAttribute GetSpriteAttribute(this Enum value)
    {
        return value.GetAttribute<SpriteAttribute>();
    }

    /// <summary>最初の T 属性（派生型を含む）。無ければ null</summary>
    public static T GetAttribute<T>(this Enum value) where T : Attribute
    {
        T[] attributes = value.GetCustomAttributes<T>(false);
        return attributes.Length > 0 ? attributes[0] : null;
    }

    public static T[] GetAttributes<T>(this Enum value) where T : Attribute
    {
        return value.GetCustomAttributes<T>(false);
    }

    /// <summary>
    /// メンバーの T 属性すべて。enum に無い値（キャストした数値）なら空
    /// </summary>
    public static T[] GetCustomAttributes<T>(this Enum value, bool inherit) where T : Attribute
    {
        // An undefined number such as (MyEnum)7, or a combined flags value that prints as "A, B",
        // matches no field name, so an empty array is returned rather than null.
        FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
        if (field == null)
        {
            return new T[0];
        }
        return (T[])field.GetCustomAttributes(typeof(T), inherit);
    }
}
