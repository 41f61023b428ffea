/*
 * Keeps the sibling UILabel's text equal to an integer; setting Number or enabling the component
 * rewrites it, while a disabled component only stores the value.
 */
using UnityEngine;

/// <summary>
/// 数値を同じオブジェクトのラベルに表示する。無効の間はラベルに触れない
/// </summary>
[RequireComponent(typeof(UILabel))]
public class NumberToLabel : MonoBehaviour
{
	private int m_number;

	/// <summary>表示する数値</summary>
	public int Number
	{
		get { return m_number; }
		set
		{
			m_number = value;
			Refresh();
		}
	}

	private void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (enabled)
		{
			GetComponent<UILabel>().text = m_number.ToString();
		}
	}
}
