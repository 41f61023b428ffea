using System;

/// <summary>
/// BeginDisable で始めた編集不可の範囲をここで終える
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EndDisableAttribute : Attribute
{
}
