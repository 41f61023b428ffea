/*
 * Fills the popup from the league up/down part of a monthly result and shows it. Closing only
 * deactivates the object, so the same instance can be popped up again with a new result.
 */
using UnityEngine;
using Network;

/// <summary>
/// クエストの月間結果（順位・スコア・リーグの昇格／降格）を知らせるウィンドウ
/// </summary>
public class AnnouncementWindow : MonoBehaviour
{
	[SerializeField, Header("順位とスコア")]
	private UILabel m_rankLabel;
	[SerializeField]
	private UILabel m_scoreLabel;

	[SerializeField, Header("前のリーグと次のリーグのアイコン")]
	private UISprite m_previousLeague;
	[SerializeField]
	private UISprite m_nextLeague;

	[SerializeField, Header("昇格・残留・降格の表示")]
	private GameObject m_up;
	[SerializeField]
	private GameObject m_stay;
	[SerializeField]
	private GameObject m_down;

	/// <summary>
	/// 月間結果を表示して開く（リーグ ID は小さいほど上位）
	/// </summary>
	public void PopUp(QuestUserMonthlyResultData in_result)
	{
		LeagueUpDownData league = in_result.league_up_down;
		m_rankLabel.text = league.rank.ToString();
		m_scoreLabel.text = league.score.ToString();
		// D2 pads the league ID to two digits, so league 3 gives the sprite icon_league_03.
		m_previousLeague.spriteName = string.Format("icon_league_{0:D2}", league.previous_league_id);
		m_nextLeague.spriteName = string.Format("icon_league_{0:D2}", league.next_league_id);
		// A smaller ID ranks higher, so going from league 3 to league 2 counts as a promotion. The
		// three comparisons exclude each other, so exactly one marker is shown.
		m_up.SetActive(league.next_league_id < league.previous_league_id);
		m_stay.SetActive(league.next_league_id == league.previous_league_id);
		m_down.SetActive(league.next_league_id > league.previous_league_id);
		gameObject.SetActive(true);
	}

	/// <summary>閉じるボタン</summary>
	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
