/*
 * Adds rows to the raid ranking lists by calling the base AddItem with the rank or the mission
 * prefab and a callback that initializes that prefab's row component. AddItem's result is
 * returned.
 */
using UnityEngine;
using RaidRanking;

/// <summary>
/// レイドランキングのランキング一覧・ミッション一覧のリスト
/// </summary>
public class RaidRankingListAdapter : RankingListAdapter
{
	[SerializeField] private RaidRankingView m_parentView;
	[SerializeField] private GameObject m_rankItemPrefab;			//!< RaidRankingListItemRank
	[SerializeField] private GameObject m_missionItemPrefab;		//!< RaidRankingListItemMission

	public bool AddRankingData(RankData _data, int _listNo)
	{
		return AddItem(m_rankItemPrefab, obj => obj.GetComponent<RaidRankingListItemRank>().Initilize(
			_data.user_id, _data.nickName, _data.raidPoint, _data.rank, _data.original_team_id, _data.level, m_parentView));
	}

	public bool AddMissionData(PointAwardData _data, int _listNo)
	{
		// Mission rows also get the parent view's m_lastMyRaidPoint and the list number.
		return AddItem(m_missionItemPrefab, obj => obj.GetComponent<RaidRankingListItemMission>().Intiialize(
			_data, m_parentView.m_lastMyRaidPoint, _listNo));
	}
}
