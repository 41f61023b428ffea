/*
 * Shorthand for general text lookups: both overloads forward to TextResources, so a missing key
 * comes back as the key itself.
 */
namespace DataBase
{
    /// <summary>
    /// 汎用テキスト取得：TextResources のテキスト
    /// </summary>
    public static class TextDataManager
    {
        public static string Change(string key)
        {
            return TextResources.Change(key);
        }

        public static string Change(string key, params object[] args)
        {
            return TextResources.Change(key, args);
        }
    }
}
