/*
 * Base for labels that show either a subclass's ValueText or a fallback text while IsUnknown is
 * set; each setter here calls Refresh, which rewrites the label text at once.
 */
using UnityEngine;

/// <summary>
/// 値をラベルに表示する部品の基底。値が不明の間は不明時の文言を出す
/// </summary>
public abstract class ParameterLabel : MonoBehaviour
{
	[SerializeField, Tooltip("値を表示するラベル")]
	private UILabel m_label;

	[SerializeField, Tooltip("値が不明の時に表示する文言")]
	private string m_unknownValueText = "???";

	private bool m_isUnknown;

	/// <summary>値を表示するラベル</summary>
	public UILabel Label
	{
		get
		{
			// Falls back to a UILabel on this object when none is assigned and caches what it
			// finds; a null result is looked up again next time.
			if (m_label == null)
			{
				m_label = GetComponent<UILabel>();
			}
			return m_label;
		}
	}

	/// <summary>ラベルが表示に使えるか</summary>
	public bool IsWidgetEnabled
	{
		get { return Label != null && Label.enabled; }
	}

	/// <summary>値が不明の時に表示する文言</summary>
	public string UnknownValueText
	{
		get { return m_unknownValueText; }
		set
		{
			m_unknownValueText = value;
			Refresh();
		}
	}

	/// <summary>値が不明か</summary>
	public bool IsUnknown
	{
		get { return m_isUnknown; }
		set
		{
			m_isUnknown = value;
			Refresh();
		}
	}

	/// <summary>値を文字にしたもの</summary>
	protected abstract string ValueText { get; }

	/// <summary>ラベルの表示を今の値に合わせる</summary>
	public void Refresh()
	{
		if (Label != null)
		{
			Label.text = m_isUnknown ? m_unknownValueText : ValueText;
		}
	}
}
