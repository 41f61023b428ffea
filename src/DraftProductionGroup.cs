/*
 * Plays the draft reveal. Initial, run as a coroutine, shows each drawn player's name, season and
 * rarity for a fixed time and then moves the scene back a step. m_isRunning is shared with
 * StepChange and OnBackStepFinish, which clear it so the coroutine stops after its current wait.
 */
using System;
using System.Collections;
using UnityEngine;
using DataBase;

/// <summary>
/// ドラフトの演出。引いた選手を一人ずつ見せ、終わったらシーンを結果へ進める
/// </summary>
public class DraftProductionGroup : MonoBehaviour
{
	[SerializeField, Header("演出の UIRoot")]
	private GameObject m_uiRootObj;

	[SerializeField, Header("UIRoot の再セットアップ")]
	private UIRootScale m_uiRootScale;

	[SerializeField, Header("選手名")]
	private UILabel m_playerName;

	[SerializeField, Header("レアリティ（星一つ 21 ピクセル）")]
	private UISprite m_rarity;

	[SerializeField, Header("課金ドラフト時だけ出す演出")]
	private GameObject m_chargeEffect;

	[SerializeField, Header("一人を見せる秒数")]
	private float m_showSeconds = 1.5f;

	private bool m_isOneRun;
	private bool m_isRunning;

	public void UIRootInit()
	{
		// The UIRoot setup runs at most once per component.
		if (!m_isOneRun)
		{
			m_isOneRun = true;
			m_uiRootScale.Setup();
		}
	}

	/// <summary>演出のステップでだけ表示する</summary>
	public void StepChange(DraftScene.eDraftState in_eDraftState)
	{
		bool isProduction = in_eDraftState == DraftScene.eDraftState.DRAFT_Production;
		m_uiRootObj.SetActive(isProduction);
		if (!isProduction)
		{
			m_isRunning = false;
		}
	}

	/// <summary>
	/// 引いた選手を順に見せ、最後まで見せたらシーンを結果へ進める
	/// </summary>
	public IEnumerator Initial(DraftScene in_scene, PlayerData[] in_players, bool in_isCharge)
	{
		m_isRunning = true;
		if (m_chargeEffect != null)
		{
			m_chargeEffect.SetActive(in_isCharge);
		}
		foreach (PlayerData player in in_players)
		{
			// Null entries are skipped without a wait.
			if (player == null)
			{
				continue;
			}
			m_playerName.text = PlayerNames.ChangeFromSamePlayerId(player.same_player_id) + " [" + player.season + "]";
			// The star strip is 21 pixels wide per rarity step, so rarity 3 gives a 63 by 21
			// sprite.
			m_rarity.SetDimensions(21 * Rarities.Get(player.rarity_id).rarity, 21);
			m_rarity.color = PlayerDataUtility.GetPlayerRarityColor(player.player_id);
			yield return new WaitForSeconds(m_showSeconds);
			// 途中で演出を抜けた
			if (!m_isRunning)
			{
				// Ends without calling BackDraftStep.
				yield break;
			}
		}
		m_isRunning = false;
		in_scene.BackDraftStep();
	}

	/// <summary>
	/// 演出を打ち切り、in_onFinished を呼ぶ
	/// </summary>
	public void OnBackStepFinish(Action in_onFinished)
	{
		m_isRunning = false;
		if (in_onFinished != null)
		{
			in_onFinished();
		}
	}
}
