/*
 * The new TabType hides the raid tab's type with an arena enum read from a serialized field, and
 * ArenaRankingView picks subviews by it.
 */
using UnityEngine;

/// <summary>
/// アリーナランキングのタブ。見た目の切り替えはレイドランキングのタブと同じ
/// </summary>
public class ArenaRankingTabButton : RaidRankingTabButton
{
	public new enum TabType
	{
		Unknown,
		Ranking,
		Grade,
		Award,
		Mission,
	}

	[SerializeField]
	private TabType m_arenaTabType;

	public new TabType Type
	{
		get { return m_arenaTabType; }
	}
}
