using System;

/// <summary>
/// JsonHelper が読み書きしないフィールド
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class JsonNonSerializedAttribute : Attribute
{
}
