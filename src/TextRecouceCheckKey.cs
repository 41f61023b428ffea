/// <summary>
/// TextResourcesの指定したキーがあるかどうかを判別し、エラー防止用の文字を出力する
/// </summary>
public static class TextRecouceCheckKey
{
	#region function

	/// <summary>
	/// 指定したキーがあるかどうかを判別し、エラー防止用の文字を出力する
	/// </summary>
	/// <param name="in_key"> テキストに反映したいキー文字列 </param>
	/// <param name="in_dammyText"> キーが無い場合に代わりに使われる文字列 </param>
	/// <returns> 結果文字列 </returns>
	public static string CheckTextResourcesKey(this string in_key, string in_dammyText)
    {
        string result = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(in_key);
        // An unchanged return from Change is treated as a missing key, so a text whose value
        // equals its own key also gets the fallback.
        if (result == in_key)
        {
            return in_dammyText;
        }
        return result;
    }
    /// <summary>
    /// 指定したキーがあるかどうかを判別し、エラー防止用の文字を出力する
    /// </summary>
    /// <param name="in_key"> テキストに反映したいキー文字列 </param>
    /// <param name="in_dammyText"> キーが無い場合に代わりに使われる文字列(複数文字指定可能) </param>
    /// <returns> 結果文字列 </returns>
    public static string CheckTextResourcesKey(this string in_key, string in_dammyText,params object[] in_args)
    {
        string result = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(in_key);
        if (result == in_key)
        {
            // The fallback is formatted with the same arguments, so it needs placeholders matching
            // in_args or string.Format throws.
            return string.Format(in_dammyText,in_args);
        }
        return string.Format(result, in_args);
    }

	#endregion
}
