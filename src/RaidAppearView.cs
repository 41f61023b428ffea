/*
 * Fills the raid boss banner from the scene. With a next boss it shows the appear marker and that
 * boss; otherwise it shows the escape marker and the escaped boss.
 */
using System.Collections;
using UnityEngine;
using Network;

/// <summary>
/// レイドボスの出現（または前のボスに逃げられたこと）を知らせる画面。
/// シーンは表示するボスのグループを選んでからこの画面へ進める
/// </summary>
public class RaidAppearView : MatchViewBase
{
	[SerializeField, Header("ボスのグループ名・レベル・HP・残り時間")]
	private UILabel m_groupName;
	[SerializeField]
	private UILabel m_level;
	[SerializeField]
	private UILabel m_hp;
	[SerializeField]
	private UILabel m_limit;

	[SerializeField, Header("出現・逃走の表示")]
	private GameObject m_appear;
	[SerializeField]
	private GameObject m_escape;

	public override IEnumerator Setup()
	{
		// A non-null UserRaidBossNext alone decides between the two markers.
		bool isAppear = scene.UserRaidBossNext != null;
		UserRaidBossData boss = isAppear ? scene.UserRaidBossNext : scene.EscapeBossData;
		m_appear.SetActive(isAppear);
		m_escape.SetActive(!isAppear);
		// With no boss, the labels keep their earlier text.
		if (boss != null)
		{
			m_groupName.text = DataBase.RaidGroupNames.Change(boss.raid_group_id);
			m_level.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + boss.level;
			m_hp.text = string.Format("{0}/{1}", boss.begin_match_hp, boss.max_hp);
			// The remaining time is expires_at minus the local clock; the escape case leaves the
			// label empty.
			m_limit.text = isAppear ? MatchUtility.GetTimeCount(boss.expires_at - System.DateTime.Now) : string.Empty;
		}
		yield return true;
	}

	/// <summary>ボスのマッチ詳細へ</summary>
	public void OnClickNext()
	{
		scene.NextView<MatchDetailView>();
	}

	public override void Back()
	{
		scene.PrevView<NormalMatchWorldView>();
	}
}
