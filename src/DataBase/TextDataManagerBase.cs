namespace DataBase
{
    /// <summary>
    /// テキストテーブルの基底。Change returns the text of a key, or the key itself when the
    /// table has no such row.
    /// </summary>
    public abstract class TextDataManagerBase<T> : ManagerBase<T, TextData> where T : TextDataManagerBase<T>, new()
    {
        public static string Change(string key)
        {
            TextData data = Get(key);
            return data != null ? data.text ?? string.Empty : key;
        }

        public static string Change(int id)
        {
            return Change(id.ToString());
        }

        /// <summary>
        /// The text of a key used as a format, filled with args.
        /// </summary>
        public static string Change(string key, params object[] args)
        {
            return string.Format(Change(key), args);
        }
    }
}
