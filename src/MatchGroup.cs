/*
 * Fills one tappable row of the match group list from a group record and routes a tap on it to the
 * next view. Setup picks a branch by the record's runtime type (raid, special match or normal
 * match), and each branch writes its own labels, sprites and limit-area colour. The record is kept
 * in GroupData and the scene in scene. OnSelectGroup later reads both to set the scene's selected
 * group and open either the normal-match world view or the match detail view.
 */
using System;
using UnityEngine;

public class MatchGroup : MonoBehaviour
{
	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel matchLimitLabel;
	[SerializeField] UILabel gachaLimitLabel;
	[SerializeField] UILabel categoryLabel;
	[SerializeField] UISprite background;
	[SerializeField] UISprite logo;
	[SerializeField] UISprite limitArea;
	[SerializeField] GameObject limitInfoGroyp;

	SpecialMatchScene scene;
	public Network.MatchGroupData GroupData { get; set; }

	/// <summary>
	/// A record of none of the three types only sets GroupData and changes no widget.
	/// </summary>
	public void Setup(SpecialMatchScene _scene, Network.MatchGroupData _group, Network.GachaData _gacha1, Network.GachaData _gacha2)
	{
		GroupData = _group;

		var raid = _group as Network.RaidGroupData;

		if (raid != null)
		{
			SetupRaid(_scene, raid, _gacha1, _gacha2);
			return;
		}
		var special = _group as Network.SpecialMatchGroupData;

		if (special != null)
		{
			SetupSpecialMatch(_scene, special, _gacha1, _gacha2);
			return;
		}
		var normal = _group as Network.NormalMatchGroupListData;

		if (normal != null)
		{
			SetupNormalMatch(_scene, normal);
			return;
		}
	}

	void SetupSpecialMatch(SpecialMatchScene _scene, Network.SpecialMatchGroupData _group, Network.GachaData _gacha1, Network.GachaData _gacha2)
	{
		scene = _scene;

		nameLabel.text = DataBase.SpecialMatchGroupNames.Change(_group.group_id);

		// Remaining time is the end time minus the local clock, so a group ending 90 minutes from
		// now passes a 01:30:00 span to MatchUtility.GetTimeCount.
		var timeDiff = _group.end_at_time - DateTime.Now;
		matchLimitLabel.text = MatchUtility.GetTimeCount(timeDiff);

		categoryLabel.text = DataBase.TextResources.Change("QUEST_LIST_SPECIAL_MATCH");

		// The first non-null gacha supplies the gacha deadline. With neither present the method
		// stops here, so the gacha label, sprites, limit colour and category visibility keep
		// whatever the prefab or an earlier Setup left.
		var gacha = _gacha1 ?? _gacha2;
		if (gacha == null)
		{
			return;
		}
		timeDiff = gacha.end_at_time - DateTime.Now;
		gachaLimitLabel.text = MatchUtility.GetTimeCount(timeDiff);

		background.spriteName = "Box04_bg";
		logo.spriteName = "bg2";

		limitArea.color = new Color32(47, 47, 47, 255);

		categoryLabel.gameObject.SetActive(true);
	}

	public void SetupRaid(SpecialMatchScene _scene, Network.RaidGroupData _group, Network.GachaData _gacha1, Network.GachaData _gacha2)
	{
		scene = _scene;

		nameLabel.text = DataBase.RaidGroupNames.Change(_group.group_id);

		var timeDiff = _group.end_at_time - DateTime.Now;
		matchLimitLabel.text = MatchUtility.GetTimeCount(timeDiff);

		categoryLabel.text = DataBase.TextResources.Change("QUEST_LIST_RAID_BOSS");

		var gacha = _gacha1 ?? _gacha2;
		if (gacha == null)
		{
			return;
		}
		timeDiff = gacha.end_at_time - DateTime.Now;
		gachaLimitLabel.text = MatchUtility.GetTimeCount(timeDiff);

		background.spriteName = "Box03_bg";
		logo.spriteName = "bg1";

		limitArea.color = new Color32(84, 0, 0, 255);

		categoryLabel.gameObject.SetActive(true);
	}

	public void SetupNormalMatch(SpecialMatchScene _scene , Network.NormalMatchGroupListData _group)
	{
		scene = _scene;

		nameLabel.text = DataBase.TextResources.Change("QUEST_LIST_NORMAL_MATCH_TITLE");

		background.spriteName = "Box04_bg";
		logo.spriteName = "bg2";

		limitArea.color = new Color32(47, 47, 47, 255);

		categoryLabel.gameObject.SetActive(false);
		// Normal matches show no deadline, so the whole limit block is hidden.
		limitInfoGroyp.gameObject.SetActive(false);
	}

	public void OnSelectGroup()
	{
		if (GroupData != null)
		{
			scene.SelectGroup = GroupData;
		}

		if (GroupData == null)
		{
			return;
		}

		// Normal-match rows go to the world view, and raid and special rows go to the detail view.
		if (GroupData is Network.NormalMatchGroupListData)
		{
			scene.NextView<NormalMatchWorldView>();
			return;
		}

		scene.NextView<MatchDetailView>();
	}
}
