/*
 * A playoff sub-page that shows the user's entry category for the current phase and then slides
 * in.
 */
using UnityEngine;
using Network;
using RENLEZA.Championship.FinalResult;

/// <summary>
/// プレイオフ画面の大会カテゴリー（参加区分）のページ
/// </summary>
public class CategoryInfo : PlayOffSubPage
{
	[SerializeField, Tooltip("カテゴリー名")]
	private UILabel m_categoryName;

	[SerializeField, Tooltip("カテゴリーのアイコン")]
	private UISprite m_categoryIcon;

	/// <summary>今のフェーズのカテゴリーを出す</summary>
	public void OnCategoryButton()
	{
		ChampionshipCurrentScheduleData schedule = GameStateManager.Instance.CurrentChampionship;
		ChampionshipPhaseScheduleData phase = schedule == null ? null : schedule.GetNowPhaseData();
		// A missing schedule, phase or user result falls back to category 0 instead of failing.
		int category = (phase == null || phase.user_result == null) ? 0 : phase.user_result.entry_category;
		m_categoryName.text = CategoryUtility.GetName(category, false);
		m_categoryIcon.spriteName = CategoryUtility.GetCategorySpriteName(category);
		SlideIn();
	}
}
