/*
 * A playoff reward page that slides in from its button and shows a final phase button only when
 * the current phase has the highest phase number.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Network;

/// <summary>
/// プレイオフ画面の順位報酬のページ。決勝フェーズなら決勝の報酬へのボタンも出す
/// </summary>
public class ChampionshipRankReward : PlayOffSubPage
{
	[SerializeField, Tooltip("決勝フェーズの報酬ボタン")]
	private GameObject m_finalPhaseButton;

	[SerializeField, Tooltip("決勝フェーズの報酬のページ")]
	private ChampionshipFinalPhaseReward m_finalPhaseReward;

	/// <summary>今のフェーズが最後（決勝）の時だけ決勝の報酬ボタンを出す</summary>
	public IEnumerator SetupFinalPhaseButton()
	{
		ChampionshipCurrentScheduleData schedule = GameStateManager.Instance.CurrentChampionship;
		// With phases 1 to 3 and current phase 3, the button shows. Count is checked before Max,
		// which throws on an empty list.
		bool isFinal = schedule != null && schedule.phase_schedules != null && schedule.phase_schedules.Count > 0
			&& schedule.current_phase_number == schedule.phase_schedules.Max(n => n.phase_number);
		m_finalPhaseButton.SetActive(isFinal);
		yield break;
	}

	public void OnClickRewardButton()
	{
		SlideIn();
	}

	/// <summary>決勝の報酬ボタン</summary>
	public void OnClickFinalPhaseButton()
	{
		m_finalPhaseReward.Open();
	}
}
