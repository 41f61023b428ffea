/*
 * Drives the team-formation screen's button strip for either the user's team or the opponent's
 * team. SetTacticsId fills the tactics label, and it enables the tactics button only for the user.
 * SetTotalData reads the chosen team from TeamUtility and pushes its power and rarity totals into
 * count-up labels. The other members toggle the team-switch labels and the all-skip buttons.
 * Callers pass the same in_isUser flag to each method so that the strip matches the team shown.
 */
using UnityEngine;
using DataBase;

/// <summary>
/// チーム編成画面のボタン群（作戦、チーム合計、チーム切り替え、オールスキップ）
/// </summary>
public class TeamButtonGroupAccess : MonoBehaviour
{
	[SerializeField, Header("作戦名")]
	private UILabel m_tacticsLabel;

	[SerializeField, Header("作戦ボタン")]
	private UIButton m_tacticsButton;

	[SerializeField, Header("スタメンの総合力合計")]
	private ParameterIntLabel m_totalPower;

	[SerializeField, Header("スタメンのレアリティ合計")]
	private ParameterIntLabel m_totalRarity;

	[SerializeField, Header("チーム切り替えボタン")]
	private GameObject m_teamChangeButton;

	[SerializeField, Header("チーム切り替えボタンの表記（相手チームへ／自チームへ）")]
	private GameObject m_toOpponentLabel;
	[SerializeField]
	private GameObject m_toUserLabel;

	[SerializeField, Header("オールスキップボタン")]
	private GameObject[] m_allSkipButtons;

	// 合計値のカウントアップ時間
	private const float COUNTUP_DURATION = 0.3f;

	/// <summary>
	/// Reads and writes the button's own active flag, so a hidden parent does not change the value
	/// reported here.
	/// </summary>
	public bool TeamChangeButtonActive
	{
		get { return m_teamChangeButton.activeSelf; }
		set { m_teamChangeButton.SetActive(value); }
	}

	/// <summary>
	/// 作戦名を表示する。相手チームの作戦は伏せる
	/// </summary>
	public void SetTacticsId(bool in_isUser, int in_tacticsId)
	{
		m_tacticsLabel.text = in_isUser ?
			TacticsNames.Change(in_tacticsId) :
			TextDataManagerBase<TextResources>.Change("TEAM_OPPONENT_TACTICS");
		if (m_tacticsButton != null)
		{
			m_tacticsButton.isEnabled = in_isUser;
		}
	}

	/// <summary>
	/// スタメンの総合力とレアリティの合計を表示する。初期化時はカウントアップしない
	/// </summary>
	public void SetTotalData(bool in_isUser, bool in_isInit = false)
	{
		Network.UserTeamData teamData = in_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData;
		// If the chosen team's data is not loaded, nothing changes and the labels keep their
		// previous values.
		if (teamData == null)
		{
			return;
		}
		SetValue(m_totalPower, TeamUtility.GetTeamTotalPower(teamData, in_isUser, true), in_isInit);
		SetValue(m_totalRarity, TeamUtility.GetTotalRarity(teamData, in_isUser), in_isInit);
	}

	/// <summary>
	/// チーム切り替えボタンの表記を、表示中のチームに合わせる
	/// </summary>
	public void ChangeButtonLabel(bool in_isUser)
	{
		m_toOpponentLabel.SetActive(in_isUser);
		m_toUserLabel.SetActive(!in_isUser);
	}

	public void SetActiveAllSkipButton(bool in_isActive)
	{
		foreach (GameObject button in m_allSkipButtons)
		{
			button.SetActive(in_isActive);
		}
	}

	private static void SetValue(ParameterIntLabel in_label, int in_value, bool in_isInit)
	{
		if (in_label == null)
		{
			return;
		}
		// On initialisation, any running count-up is finished first so that it cannot later
		// overwrite the value set directly.
		if (in_isInit)
		{
			in_label.Countup.ForcedFinish();
			in_label.Value = in_value;
			return;
		}
		// Otherwise the label counts up over COUNTUP_DURATION (0.3 seconds) and writes each step's
		// target into Value.
		in_label.SetValueToCountup(in_value, COUNTUP_DURATION, (from, to) => in_label.Value = to);
	}
}
