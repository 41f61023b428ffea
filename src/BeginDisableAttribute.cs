using System;

/// <summary>
/// インスペクタ上で、この項目から EndDisable までを編集不可にする（実行時の効果なし）
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class BeginDisableAttribute : Attribute
{
}
