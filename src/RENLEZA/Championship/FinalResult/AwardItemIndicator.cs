/*
 * Shows one award's count and replays its child tweens after a start delay.
 */
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 褒賞欄の一つ分（個数の表示と出現アニメーション）
	/// </summary>
	public class AwardItemIndicator : MonoBehaviour
	{
		/// <summary>褒賞の種類</summary>
		public enum Kind
		{
			Item,
		}

		[SerializeField, Header( "--- 個数 ---" )]
		private UILabel m_numberLabel;

		/// <summary>
		/// 褒賞の個数を表示する
		/// </summary>
		public void Setup( Kind kind, AwardItem awardItem )
		{
			m_numberLabel.text = "×" + awardItem.number;
		}

		/// <summary>
		/// delay 秒後に出現アニメーションを最初から再生する
		/// </summary>
		public void PlayAnimations( float delay )
		{
			// Includes inactive children. Each tween is rewound before the new delay is set, so
			// repeated calls restart from the beginning.
			foreach ( var tween in GetComponentsInChildren<UITweener>( true ) ) {
				tween.ResetToBeginning();
				tween.delay = delay;
				tween.PlayForward();
			}
		}
	}
}
