/*
 * Shows a shot-clock value on one goal's digit renderers through CGroupNumberAccess.SetNumber,
 * choosing the A or B set by type.
 */
using UnityEngine;

/// <summary>
/// スタジアムのショットクロック（A・B 両ゴールの上）
/// </summary>
public class CAttackTimeAccess : MonoBehaviour
{
	[SerializeField, Header("Aゴール側の桁（一の位から）")]
	private Renderer[] mAGroupDigits;

	[SerializeField, Header("Bゴール側の桁（一の位から）")]
	private Renderer[] mBGroupDigits;

	/// <summary>
	/// ショットクロックの残り秒数を表示する（端数は切り上げ）
	/// </summary>
	public void changeScoreTime(ESCORETIME_TYPE _type, float _seconds)
	{
		// Rounds up and stops at zero: 4.2 seconds shows 5 and −0.5 shows 0. Any other type
		// changes nothing.
		int seconds = Mathf.Max(0, Mathf.CeilToInt(_seconds));
		if (_type == ESCORETIME_TYPE.AGROUP)
		{
			CGroupNumberAccess.SetNumber(mAGroupDigits, seconds, false);
		}
		else if (_type == ESCORETIME_TYPE.BGROUP)
		{
			CGroupNumberAccess.SetNumber(mBGroupDigits, seconds, false);
		}
	}
}
