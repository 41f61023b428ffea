/*
 * Copies the input one character at a time into a builder, swapping four specific characters for
 * set replacements and keeping every other character unchanged.
 */
using System.Text;

/// <summary>
/// 入力文字列の条件に合致する文字を別の文字に置換する
/// </summary>
public static class TextNormalizer
{
	#region function

	/// <summary>
	/// 正規化実行
	/// </summary>
	/// <param name="str"> 入力文字列 </param>
	/// <returns> 処理後の文字列 </returns>
	public static string Normalize(string str)
	{
		// Null or empty input is returned as is, so null never reaches the loop.
		if (string.IsNullOrEmpty(str))
			return str;

		StringBuilder sb = new StringBuilder(str.Length);
		for (int i = 0;  i < str.Length; i++)
		{
			switch (str[i])
			{
			case '¥':
				sb.Append('\\');
				break;

			case '£':
				sb.Append('￡');
				break;

			case '〜':
				sb.Append('~');
				break;

			case '•':
				sb.Append('･');
				break;

			default:
				sb.Append(str[i]);
				break;
			}
		}
		return sb.ToString();
	}

	#endregion
}
