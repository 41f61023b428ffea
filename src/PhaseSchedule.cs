/*
 * Fills one label per phase of the current championship's schedule, then slides the page in.
 */
using UnityEngine;
using Network;
using Utility = Network.Utility;

/// <summary>
/// プレイオフ画面の大会の日程（フェーズごとの期間）のページ
/// </summary>
public class PhaseSchedule : PlayOffSubPage
{
	[SerializeField, Tooltip("フェーズの行（フェーズ番号の順）")]
	private UILabel[] m_phaseLabels;

	/// <summary>日程を並べて出す。今のフェーズは色を変える</summary>
	public void OnClickScheduleButton()
	{
		ChampionshipCurrentScheduleData schedule = GameStateManager.Instance.CurrentChampionship;
		for (int i = 0; i < m_phaseLabels.Length; i++)
		{
			// Rows past the schedule's phase count, or every row when there is no schedule, are
			// hidden; phases beyond the label array are not shown.
			ChampionshipPhaseScheduleData phase = (schedule == null || schedule.phase_schedules == null || i >= schedule.phase_schedules.Count) ? null : schedule.phase_schedules[i];
			m_phaseLabels[i].gameObject.SetActive(phase != null);
			if (phase != null)
			{
				m_phaseLabels[i].text = phase.phase_number + ". " + Utility.ToDateTimeString(phase.start_at) + "~" + Utility.ToDateTimeString(phase.end_at);
				// The highlight matches phase_number against the current phase, not the row index.
				m_phaseLabels[i].color = phase.phase_number == schedule.current_phase_number ? Color.yellow : Color.white;
			}
		}
		SlideIn();
	}
}
