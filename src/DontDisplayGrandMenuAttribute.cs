using System;

/// <summary>
/// グランドメニューを表示しないシーン
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DontDisplayGrandMenuAttribute : Attribute
{
}
