/*
 * Shows one skill through a name label and a level label, switching both to their unknown text
 * when there is no skill.
 */
using UnityEngine;
using DataBase;

/// <summary>
/// 選手のスキル一つ分の表示（スキル名とレベル、変化後の表示）
/// </summary>
public class PlayerSkillIndicator : MonoBehaviour
{
	[SerializeField, Tooltip("スキル名")]
	private ParameterStringLabel m_skillName;

	[SerializeField, Tooltip("スキルレベル")]
	private ParameterIntLabel m_skillLevel;

	[SerializeField, Tooltip("スキルが変化した時に表示するグループ")]
	private GameObject m_afterGroup;

	public ParameterStringLabel SkillName { get { return m_skillName; } }

	public ParameterIntLabel SkillLevel { get { return m_skillLevel; } }

	/// <summary>変化後の表示を出すか</summary>
	public bool IsAfterGroupVisible
	{
		get { return m_afterGroup != null && m_afterGroup.activeSelf; }
		set
		{
			if (m_afterGroup != null)
			{
				// Without a group the value is ignored and the getter reports false.
				m_afterGroup.SetActive(value);
			}
		}
	}

	/// <summary>スキルを表示する。null なら空にする</summary>
	public void Setup(SkillData skill)
	{
		if (skill == null)
		{
			SetupToEmpty();
			return;
		}
		// Each value is set before IsUnknown is cleared; every setter refreshes, so the label ends
		// on the real text.
		m_skillName.Value = TextDataManagerBase<SkillNames>.Change(skill.skill_id);
		m_skillName.IsUnknown = false;
		m_skillLevel.Value = skill.level;
		m_skillLevel.IsUnknown = false;
	}

	/// <summary>スキル無しの表示にする</summary>
	public void SetupToEmpty()
	{
		m_skillName.IsUnknown = true;
		m_skillLevel.IsUnknown = true;
		// The empty state also hides the after group, while Setup leaves its visibility unchanged.
		IsAfterGroupVisible = false;
	}
}
