/*
 * A row for the level-up display. Each property passes straight through to a label's text, for the
 * name, the experience and the level.
 */
using UnityEngine;

namespace TrainingItem
{
	/// <summary>
	/// レベルアップ時に表示するアイテム
	/// </summary>
	public class LvUpPlayerItem : MonoBehaviour
	{
		[SerializeField] private UILabel m_labelName;
		[SerializeField] private UILabel m_labelExp;
		[SerializeField] private UILabel m_labelLevel;

		public string NameLabel { get { return m_labelName.text; } set { m_labelName.text = value; } }
		public string ExpLabel { get { return m_labelExp.text; } set { m_labelExp.text = value; } }
		public string LevelLabel { get { return m_labelLevel.text; } set { m_labelLevel.text = value; } }
	}
}
