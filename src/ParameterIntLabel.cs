/*
 * Shows an int through the ParameterLabel base and counts up through a ParameterCountup on the
 * label's object, adding one on first use; at most one caller handler stays subscribed at a time.
 */
using UnityEngine;

/// <summary>
/// 整数の値をラベルに表示する。カウントアップはラベルの ParameterCountup で行う
/// </summary>
public class ParameterIntLabel : ParameterLabel
{
	private int m_value;

	private ParameterCountup.ChangeCurrentValueHandler m_onChange;

	/// <summary>表示する値</summary>
	public int Value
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
		get { return m_value.ToString(); }
	}

	/// <summary>ラベルのカウントアップ（無ければ付ける）</summary>
	public ParameterCountup Countup
	{
		get
		{
			ParameterCountup countup = Label.GetComponent<ParameterCountup>();
			if (countup == null)
			{
				countup = Label.gameObject.AddComponent<ParameterCountup>();
			}
			return countup;
		}
	}

	/// <summary>
	/// 表示中の値から value まで duration 秒でカウントアップする。途中の値は onChange に渡される（前回渡したものは外す）
	/// </summary>
	public void SetValueToCountup(int value, float duration, ParameterCountup.ChangeCurrentValueHandler onChange)
	{
		ParameterCountup countup = Countup;
		if (m_onChange != null)
		{
			countup.OnChangeCurrentValue -= m_onChange;
		}
		m_onChange = onChange;
		if (onChange != null)
		{
			countup.OnChangeCurrentValue += onChange;
		}
		// The count starts from the label's current text, not from Value, and Value itself is not
		// changed here.
		countup.Run(duration, value);
	}
}
