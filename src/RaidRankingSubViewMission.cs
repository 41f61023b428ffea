/*
 * Builds the point-reward tab: shows the player's raid points, waits for the list adapter, groups
 * the raid group's point-reward records by threshold, and adds one mission row per threshold in
 * ascending point order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RaidRanking;

/**
 * ランキングのマスタデータを構築していくクラス
 **/
public class RaidRankingSubViewMission : RaidRankingSubView
{
	[SerializeField] 
	RaidRankingListAdapter m_listAdapter;

	[SerializeField]
	UILabel m_labelPoint;

	private void Start()
	{
		// Asks the adapter to reset the scroll view whenever the list is repositioned.
		m_listAdapter.SetScrollViewResetOnReposition(true);
	}

	public override IEnumerator Setup(int raidGroupId)
	{
		IsBusy = true;

		this.m_labelPoint.text = this.m_parentView.m_lastMyRaidPoint + " " + DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_POINTS_ENGLISH);

		while( m_listAdapter.IsInitialized == false )
		{
			yield return null;
		}

		var allRecords = DataBase.RaidPointAwards.GetAwardsData(raidGroupId);

		var tmpDic = new Dictionary<long, PointAwardData>();
		foreach(var record in allRecords)
		{
			// Records with the same raid_point share one entry; each award keeps player, item and
			// inventory fields, and the mission row chooses between them.
			long key = (int)record.raid_point;
			if(! tmpDic.ContainsKey(key))
			{
				tmpDic[key] = new PointAwardData();
				tmpDic[key].raid_point = record.raid_point;
			}

			var award = new AwardData();
			award.player_id = record.player_id;
			award.item_id = record.item_id;
            award.inventory_category_id = record.inventory_category_id;
            award.inventory_value_id = record.inventory_value_id;
            award.count = record.cnt;

			tmpDic[key].awards.Add(award);
		}

		var mergedAwards = new List<PointAwardData>();
		mergedAwards.AddRange(tmpDic.Values);
		mergedAwards.Sort((PointAwardData a, PointAwardData b) =>
		{
			// Maps the difference to -1, 0 or 1: comparing 100 with 500 gives -1, so 100 is listed
			// first.
			if(a.raid_point - b.raid_point > 0)
			{
				return 1;
			}
			else if(a.raid_point - b.raid_point < 0)
			{
				return -1;
			}
			return 0;
		});

		m_listAdapter.DestroyList();
		
		for (int i = 0; i < mergedAwards.Count; i += 1)
		{
			// Each entry is passed with its position in the sorted list.
			m_listAdapter.AddMissionData(mergedAwards[i], i);
		}
		
		m_listAdapter.ArrangeListItems();

		this.IsBusy = false;
	}
}
