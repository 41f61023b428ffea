/*
 * Shows the outcome of a raid match from the scene's result data: damage dealt, total raid point,
 * rank, and one label per reward. Missing results show 0 or "-". Next, and Back as well, go on to
 * the next boss when there is one, otherwise to the match detail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// レイド戦の結果（与えたダメージ、レイドポイントと順位、獲得した報酬）を見せる画面
/// </summary>
public class RaidResultView : MatchViewBase
{
	[SerializeField, Header("与えたダメージ・累計レイドポイント・順位")]
	private UILabel m_damage;
	[SerializeField]
	private UILabel m_raidPoint;
	[SerializeField]
	private UILabel m_rank;

	[SerializeField, Header("報酬一覧（項目は名前のラベルを持つプレハブ）")]
	private UIGrid m_awardGrid;
	[SerializeField]
	private GameObject m_awardPrefab;

	public override IEnumerator Setup()
	{
		UserRaidBossResultData boss = scene.UserRaidBossResult;
		UserRaidGroupResultData group = scene.UserRaidGroupResult;
		// Damage is the HP at match start minus the HP saved after it: begin 1000 and save 400
		// show 600.
		m_damage.text = boss == null ? "0" : (boss.begin_match_hp - boss.save_match_hp).ToString();
		m_raidPoint.text = group == null ? "0" : group.total_raid_point.ToString();
		// A missing group or a rank of 0 or below is shown as "-".
		m_rank.text = group == null || group.rank <= 0 ? "-" : group.rank.ToString();

		// Rows from an earlier Setup are removed before the new ones are added.
		foreach (Transform child in m_awardGrid.transform)
		{
			Destroy(child.gameObject);
		}
		// Rank rewards come first, then every reward of each reached point total, in list order.
		var awards = new List<AwardData>();
		if (scene.RaidAwards != null)
		{
			awards.AddRange(scene.RaidAwards);
		}
		if (scene.RaidPointAwards != null)
		{
			foreach (PointAwardData pointAward in scene.RaidPointAwards)
			{
				awards.AddRange(pointAward.awards);
			}
		}
		foreach (AwardData award in awards)
		{
			GameObject obj = NGUITools.AddChild(m_awardGrid.gameObject, m_awardPrefab);
			// A positive player_id names a player; otherwise the item name is used.
			string name = award.player_id > 0 ?
				DataBase.PlayerNames.ChangeFromPlayerId(award.player_id) :
				DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(award.item_id);
			obj.GetComponentInChildren<UILabel>().text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_ITEM_NUMBER"), name, award.cnt);
		}
		m_awardGrid.Reposition();
		yield return true;
	}

	/// <summary>次のボスが出ていれば出現画面へ、いなければボスのマッチ詳細へ</summary>
	public void OnClickNext()
	{
		if (scene.UserRaidBossNext != null)
		{
			scene.NextView<RaidAppearView>();
		}
		else
		{
			scene.NextView<MatchDetailView>();
		}
	}

	public override void Back()
	{
		// Back takes the same path as Next.
		OnClickNext();
	}
}
