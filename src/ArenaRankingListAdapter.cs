/*
 * Adds arena ranking rows through the base AddItem, which instantiates a prefab and initialises
 * its component in the callback. Rank rows get the entry's fields and the parent view.
 * Point-reward rows get the parent view's TotalArenaPoint and the list number.
 */
using UnityEngine;

/// <summary>
/// アリーナランキングのランキング一覧・ポイント報酬一覧のリスト
/// </summary>
public class ArenaRankingListAdapter : RankingListAdapter
{
	[SerializeField] private ArenaRankingView ParentView;
	[SerializeField] private GameObject RankItemPrefab;			//!< ArenaRankingListItemRank
	[SerializeField] private GameObject MissionItemPrefab;		//!< ArenaRankingListItemMission

	public bool AddRankingData(ArenaRankingTabButton.TabType _tab, ArenaRanking.RankData _data, int _listNo)
	{
		return AddItem(RankItemPrefab, obj => obj.GetComponent<ArenaRankingListItemRank>().Initilize(
			_data.user_id, _data.nickName, _data.arenaGradeId, _data.totalArenaPoint, _data.rank,
			_data.original_team_id, _data.matchWins, _data.matchLoses, ParentView));
	}

	public bool AddMissionData(ArenaRankingTabButton.TabType _tab, ArenaRanking.TotalPointAwardData _data, int _listNo)
	{
		return AddItem(MissionItemPrefab, obj => obj.GetComponent<ArenaRankingListItemMission>().Intiialize(
			_data, ParentView.TotalArenaPoint, _listNo));
	}
}
