using UnityEngine;

/// <summary>
/// GameObject の拡張メソッド
/// </summary>
public static class GameObjectExtension
{
    /// <summary>
    /// 子孫（非アクティブも含む）から名前が name のオブジェクトの T を探す。無ければ null。
    /// </summary>
    public static T SearchComponentInChildren<T>(this GameObject gameObject, string name) where T : Component
    {
        foreach (T component in gameObject.GetComponentsInChildren<T>(true))
        {
            if (component.name == name) { return component; }
        }
        return null;
    }
}
