namespace DataBase
{
    /// <summary>
    /// テキストテーブルの行 (columns key, text)
    /// </summary>
    public class TextData
    {
        public string key;
        public string text;
    }
}
