/*
 * Writes a title and before/after values into labels; the after object is shown whenever the
 * values differ, so a decrease shows it too.
 */
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// レベルアップ前後のパラメータ 1 行（項目名、前の値、後の値。上がった時だけ後の値を出す）
	/// </summary>
	public class ParameterBeforeAfter : MonoBehaviour
	{
		[SerializeField] private UILabel m_titleLabel = null;
		[SerializeField] private ParameterIntLabel m_before = null;
		[SerializeField] private ParameterIntLabel m_after = null;
		[SerializeField] private GameObject m_afterObject = null;

		public ParameterIntLabel Before { get { return m_before; } }
		public ParameterIntLabel After { get { return m_after; } }

		public void Setup(string title, int before, int after)
		{
			m_titleLabel.text = title;
			m_before.Value = before;
			m_after.Value = after;
			// Without an after object both values are still written and only the toggle is
			// skipped.
			if (m_afterObject != null)
			{
				m_afterObject.SetActive(before != after);
			}
		}
	}
}
