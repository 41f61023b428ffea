/*
 * Shows a stats table built from GameStateManager.Stats. Open stores the close callback, builds
 * the table and plays the open tween. OnClickClose only calls that callback, and OnAnimReverse
 * plays the tween backwards before running a given step. Setup fills a name column and one string
 * column per StatsType, so m_params must be ordered by StatsType value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StatsWindowData;

/// <summary>
/// スタッツウィンドウ。直近の試合のユーザー選手のスタッツを表示する
/// </summary>
public class StatsWindow : MonoBehaviour
{
	[SerializeField, Header("選手名の列")]
	private StatsPlayerName m_playerName;

	[SerializeField, Header("スタッツの列（StatsParam.StatsType の MIN～TO の順）")]
	private StatsParam[] m_params;

	[SerializeField, Header("開閉アニメーション")]
	private UITweener m_tween;

	// 閉じるボタンで呼ぶ処理
	private Action m_onClose;

	public bool Active
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	/// <summary>
	/// スタッツを並べて開く。閉じるボタンが押されたら onClose を呼ぶ
	/// </summary>
	public void Open(Action onClose)
	{
		m_onClose = onClose;
		Setup();
		if (m_tween != null)
		{
			// Replaces any finish handler left by OnAnimReverse, so reopening does not rerun an
			// old close step.
			m_tween.SetOnFinished(delegate { });
			m_tween.PlayForward();
		}
	}

	/// <summary>
	/// 閉じるアニメーションを再生し、終わったら onFinished を呼ぶ
	/// </summary>
	public void OnAnimReverse(Action onFinished)
	{
		if (m_tween == null)
		{
			// With no tween, the step runs at once.
			if (onFinished != null) { onFinished(); }
			return;
		}
		m_tween.SetOnFinished(delegate
		{
			if (onFinished != null) { onFinished(); }
		});
		m_tween.PlayReverse();
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickClose()
	{
		if (m_onClose != null)
		{
			m_onClose();
		}
	}

	private void Setup()
	{
		// A null list shows an empty table.
		List<StatsData> stats = Singleton<GameStateManager>.Instance.Stats ?? new List<StatsData>();
		var players = new PlayerSimpleData[stats.Count];
		// The table is column-major, columns[type][row], so each StatsParam receives one whole
		// column.
		var columns = new string[(int)StatsParam.StatsType.MAX][];
		for (int t = 0; t < columns.Length; t++)
		{
			columns[t] = new string[stats.Count];
		}
		for (int i = 0; i < stats.Count; i++)
		{
			StatsData s = stats[i];
			Network.UserPlayerData userPlayer = PlayerDataUtility.GetUserPlayerData(s.userPlayerId);
			DataBase.PlayerData player = userPlayer != null ? DataBase.Players.Get(userPlayer.player_id) : null;
			// A player that cannot be found is set up with id 0 and position 0.
			players[i].Setup(player != null ? player.player_id : 0, player != null ? player.position_id_main : 0);

			// Efficiency is pts + reb + ast + stl + blk, minus missed field goals, missed free
			// throws and turnovers. For example, 20+5+3+1+0 = 29, minus 7 (8 of 15), 2 (4 of 6)
			// and 2 turnovers, gives 18.
			int eff = s.pts + s.reb + s.ast + s.stl + s.blk
				- (s.fgTry - s.fgSuccess) - (s.freeThrowTry - s.freeThrowSuccess) - s.to;
			columns[(int)StatsParam.StatsType.MIN][i] = s.time.ToString();
			columns[(int)StatsParam.StatsType.PTS][i] = s.pts.ToString();
			columns[(int)StatsParam.StatsType.REB][i] = s.reb.ToString();
			columns[(int)StatsParam.StatsType.AST][i] = s.ast.ToString();
			columns[(int)StatsParam.StatsType.STL][i] = s.stl.ToString();
			columns[(int)StatsParam.StatsType.BLK][i] = s.blk.ToString();
			columns[(int)StatsParam.StatsType.EFF][i] = eff.ToString();
			// Made and attempted are joined with a hyphen, e.g. "8-15".
			columns[(int)StatsParam.StatsType.FGM_A][i] = s.fgSuccess + "-" + s.fgTry;
			columns[(int)StatsParam.StatsType.PM3_A][i] = s.threePointSuccess + "-" + s.threePointTry;
			columns[(int)StatsParam.StatsType.FTM_A][i] = s.freeThrowSuccess + "-" + s.freeThrowTry;
			columns[(int)StatsParam.StatsType.PF][i] = s.pf.ToString();
			columns[(int)StatsParam.StatsType.TO][i] = s.to.ToString();
		}

		if (m_playerName != null)
		{
			m_playerName.Setup(players);
		}
		if (m_params != null)
		{
			// The loop is bounded by both lengths, so a shorter m_params leaves the last types
			// unshown.
			for (int t = 0; t < m_params.Length && t < columns.Length; t++)
			{
				if (m_params[t] != null)
				{
					m_params[t].Setup(columns[t], (StatsParam.StatsType)t);
				}
			}
		}
	}
}
