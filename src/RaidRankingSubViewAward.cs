/*
 * Builds the rank-reward tab: shows the player's own rank row from the parent view's cached
 * values, waits for the list adapter, then groups the raid group's reward records by rank range
 * and adds one list entry per range in ascending rank order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RaidRanking;

/**
 * ランキングのマスタデータを構築していくクラス
 **/
public class RaidRankingSubViewAward : RaidRankingSubView
{
	[SerializeField]
	private RaidRankingListItemRank m_myTeamInfo;

	[SerializeField]
	private RaidRankingListAdapterAward m_ListAdapter;

	public override IEnumerator Setup(int raidGroupId)
	{
		IsBusy = true;

		var base_data = GameStateManager.Instance.User.Value;

		// 自分の順位情報を表示
		if(m_parentView.m_lastMyRank < 0)
		{
			m_myTeamInfo.gameObject.SetActive(false);
		}
		else
		{
			m_myTeamInfo.gameObject.SetActive(true);
			m_myTeamInfo.Initilize(NetworkManager.Instance.UserId,
									base_data.nickname,
									m_parentView.m_lastMyRaidPoint,
									m_parentView.m_lastMyRank,
									base_data.original_team_id,
									base_data.level,
									m_parentView);
		}

		while( m_ListAdapter.IsInitialized == false )
		{
			yield return null;
		}

		var allRecords = DataBase.RaidRankingAwards.GetAwardsData(raidGroupId);

		var tmpDic = new Dictionary<string, RankAwardData>();
		foreach(var record in allRecords)
		{
			// Records (1,1,A), (1,1,B) and (2,10,C) give keys "1_1" and "2_10": two entries, the
			// first holding two awards.
			var key = string.Format("{0}_{1}", record.rank_start, record.rank_end);
			if(! tmpDic.ContainsKey(key))
			{
				tmpDic[key] = new RankAwardData();
				tmpDic[key].rank_start = record.rank_start;
				tmpDic[key].rank_end = record.rank_end;
			}

			var award = new AwardData();
			award.player_id = record.player_id;
			award.item_id = record.item_id;
			award.count = record.cnt;

			tmpDic[key].awards.Add(award);
		}

		var mergedAwards = new List<RankAwardData>();
		mergedAwards.AddRange(tmpDic.Values);
		// Dictionary value order is not defined, so entries are sorted by rank_start ascending.
		mergedAwards.Sort((RankAwardData a, RankAwardData b) =>
		{
			return a.rank_start - b.rank_start;
		});

		m_ListAdapter.DestroyList();
		foreach( var award in mergedAwards )
		{
			m_ListAdapter.AddAwardData(award);
		}
		
		m_ListAdapter.ArrangeListItems();

		// Busy is cleared only after the list is arranged.
		this.IsBusy = false;
	}
}
