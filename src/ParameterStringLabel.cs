/// <summary>
/// 文字列の値をラベルに表示する
/// </summary>
public class ParameterStringLabel : ParameterLabel
{
	/// <summary>
	/// Starts empty rather than null so ValueText gives an empty label text before Value is first
	/// set.
	/// </summary>
	private string m_value = string.Empty;

	/// <summary>表示する値</summary>
	public string Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			Refresh();
		}
	}

	protected override string ValueText
	{
		get { return m_value; }
	}
}
