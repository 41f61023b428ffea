using System;

/// <summary>
/// JsonHelper で JSON と相互変換するクラス（公開フィールドが JSON のキーになる）
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class JsonSerializableAttribute : Attribute
{
}
