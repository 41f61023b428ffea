/*
 * Adds a null-or-empty check to any collection; it can be called on a null reference because it is
 * an extension method.
 */
using System.Collections.Generic;

/// <summary>
/// コレクションの拡張メソッド
/// </summary>
public static class ListExtension
{
    /// <summary>null または要素なし</summary>
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }
}
