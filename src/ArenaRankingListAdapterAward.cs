/*
 * Adds one reward row per rank band: AddItem instantiates the award prefab and hands the band to
 * its Initialize.
 */
using UnityEngine;

/// <summary>
/// 順位報酬一覧のリスト（レイドランキングの報酬一覧もこの項目を使う）
/// </summary>
public class ArenaRankingListAdapterAward : RankingListAdapter
{
	[SerializeField] private GameObject AwardItemPrefab;		//!< ArenaRankingListItemAward

	public bool AddAwardData(ArenaRanking.RankingAwardData _data)
	{
		return AddItem(AwardItemPrefab, obj => obj.GetComponent<ArenaRankingListItemAward>().Initialize(_data));
	}
}
