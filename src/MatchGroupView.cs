/*
 * Builds the scrolling list of match group rows and reuses pooled MatchGroup rows across calls.
 * Each group is paired with its two gachas and filtered by unlock state and by whether the group
 * or either gacha is open now. The result is then fed row by row to MatchGroup.Setup. When
 * enabled, a normal-match row is kept as the last pooled row, and m_IsNormal records that it
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility = Network.Utility;

public class MatchGroupView : MatchViewBase
{
	[SerializeField]
	GameObject groupPrefab;

	[SerializeField]
	UIScrollView scrollView;

	[SerializeField]
	UIGrid grid;

	[SerializeField]
	RaidRankingPopup mRaidRankingPopup;

	List<MatchGroup> groupItems;

	bool m_IsNormal;

	public override IEnumerator Setup()
	{
		groupItems = groupItems ?? new List<MatchGroup>();

		// 開催されてるレイドボスとスペシャルマッチと紐づくガチャ一覧
		var groups = scene.Groups;
		var gachas = scene.Gachas;
		var now    = DateTime.Now;
		var items  = groups
			.Select(group => new
			{
				group = group,
				gacha1 = gachas.FirstOrDefault(gacha => gacha.gacha_group_id == group.gacha_group_id1),
				gacha2 = gachas.FirstOrDefault(gacha => gacha.gacha_group_id == group.gacha_group_id2),
			})
			.Where(n =>
			{
				// 未解曜は除去
				if (n.group is Network.RaidGroupData)
				{
					// Raid groups are listed only when the user has a result entry for that raid
					// group. Everything else is treated as a special match and is listed when it
					// has no unlock requirement or the user has completed the group named by
					// unlock_id.
					return scene.UserRaidGroupResults.Any(result => result.raid_group_id == n.group.group_id);
				}
				else
				{
					var specialMatchGroup = n.group as Network.SpecialMatchGroupData;
					return specialMatchGroup.unlock_id == 0 ||
					       scene.UserGroups.Any(user => user.special_match_group_id == specialMatchGroup.unlock_id && user.complete_flg == 1);
				}
			})
			.Where(n => // n の表示期間を含む場所を探す
				{
					// A group outside its own period is still kept if either linked gacha is
					// running now.
					if (now < n.group.start_at_time || now > n.group.end_at_time)
					{
						if (n.gacha1 == null || n.gacha1.start_at_time > now || n.gacha1.end_at_time < now)
						{
							if (n.gacha2 == null || n.gacha2.start_at_time > now || n.gacha2.end_at_time < now)
							{
								return false;
							}
						}
					}
					return true;
				})
			.ToArray();

		// rowCount counts only group rows and leaves out the trailing normal row. Example: 3
		// pooled rows including the normal row, with 4 items, give rowCount 2. Rows 0 and 1 are
		// reused, new rows are inserted at indexes 2 and 3, and the normal row moves to index 4.
		int rowCount = groupItems.Count - (m_IsNormal ? 1 : 0);
		for (int i = 0; i < items.Length || i < rowCount; ++i)
		{
			// Surplus group rows are hidden rather than destroyed, so a later call can reuse them.
			if (items.Length <= i)
			{
				groupItems[i].gameObject.SetActive(false);
				continue;
			}

			if (rowCount <= i)
			{
				var item = GameObject.Instantiate(groupPrefab) as GameObject;
				Utility.SetParent(item, grid);
				var temp = item.GetComponent<MatchGroup>();
				groupItems.Insert(i, temp);
				++rowCount;
			}

			var n  = items[i];
			groupItems[i].gameObject.name = i.ToString();
			groupItems[i].gameObject.SetActive(true);
			groupItems[i].Setup(scene, n.group, n.gacha1, n.gacha2);
		}

		var normalMatchEnableConstant = DataBase.GameConstants.Get("ENABLE_NORMAL_MATCH");
		if (normalMatchEnableConstant != null && normalMatchEnableConstant.intValue != 0)
		{
			if(!m_IsNormal)
			{
				var item = GameObject.Instantiate(groupPrefab) as GameObject;
				Utility.SetParent(item, grid);
				var temp = item.GetComponent<MatchGroup>();
				groupItems.Add(temp);

				m_IsNormal = true;
			}

			var group = new Network.NormalMatchGroupListData();
			// Relies on the normal row being last; the loop above inserts new group rows before it.
			var normal = groupItems.Last();
			normal.gameObject.name = groupItems.IndexOf(normal) + "(NormalMatch)";
			normal.gameObject.SetActive(true);
			normal.Setup(scene, group, null, null);
		}

		// The raid effect shows when any raid group open now has a user raid boss for it whose
		// expires_at is still in the future.
		scene.ShowRaidEffect = scene.Groups.Where(n => (null != n as Network.RaidGroupData) )
			.Where(n => n.start_at_time <= now && n.end_at_time >= now)
			.Any(n => scene.UserRaidBosses.Any(m => (m.raid_group_id == n.group_id && m.expires_at > now)));

		// ResetPosition runs after the grid lays out, so the scroll view fits the new set of rows.
		grid.onReposition = scrollView.ResetPosition;
		grid.Reposition();

		SetupRankingAwardPopup();

		yield return true;
	}

	void SetupRankingAwardPopup()
	{
		if(scene.PreviousUserRaidGroupResult != null)
		{
			mRaidRankingPopup.Initial(scene.PreviousUserRaidGroupResult);
			// Clearing the scene's result makes the ranking popup appear only once.
			scene.PreviousUserRaidGroupResult = null;
		}
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public override void Back()
	{
		if (mRaidRankingPopup.IsOnPopUp())
		{
			mRaidRankingPopup.ClosePopUp();
			return;
		}
		
		Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top, false);
	}
}
