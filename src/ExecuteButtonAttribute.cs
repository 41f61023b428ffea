using System;

/// <summary>
/// インスペクタに、methodName を実行する label のボタンを出す（実行時の効果なし）
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ExecuteButtonAttribute : Attribute
{
    public ExecuteButtonAttribute(string methodName, string label) { }
}
