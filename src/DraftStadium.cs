using System.Collections;
using UnityEngine;

/// <summary>
/// ドラフトやリミットブレイクの演出で使うスタジアム。試合のスタジアムを一チームのコートで使う
/// </summary>
public class DraftStadium : Stadium
{
	/// <summary>
	/// parent の下にスタジアムを置き、teamId のコートとロゴ、scrollId の広告を読み込む（1 フレーム待つ）
	/// </summary>
	/// <param name="parent">スタジアムを置く親</param>
	/// <param name="isReverseGoal">ゴールを反対向きにするか</param>
	/// <param name="scrollId">広告の画像</param>
	/// <param name="teamId">チーム ID</param>
	/// <param name="useOpponentCourt">相手側のコートを使うか</param>
	public IEnumerator Initial(GameObject parent, bool isReverseGoal, Scroll.TEXTURE_ID scrollId, int teamId, bool useOpponentCourt)
	{
		Initial(parent, teamId, teamId, useOpponentCourt, (int)scrollId);
		if (isReverseGoal)
		{
			SetReverseGoalObject();
		}
		yield return null;
	}

	/// <summary>ゴールのアニメーター</summary>
	public Animator GetGoalAnimator()
	{
		return GetGoalObject().GetComponent<Animator>();
	}
}
