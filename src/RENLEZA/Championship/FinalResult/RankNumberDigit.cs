/*
 * Shows one digit of a rank as a sprite and plays its animation, optionally after a delay.
 */
using System.Collections;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 大会の順位の１桁の表示を行うクラスです．
	/// </summary>
	public class RankNumberDigit : MonoBehaviour
    {
		/// <summary>
		/// Set in Awake. Until then every public method returns without doing anything, so calls
		/// made before Awake are lost.
		/// </summary>
		private bool m_awaked;

		[SerializeField, BeginDisable()]
		private UISprite m_sprite;

		[SerializeField]
		private Animation m_animation;

		private void Awake()
        {
			m_sprite = GetComponentInChildren<UISprite>();
			m_animation = GetComponentInChildren<Animation>();
			m_awaked = true;
		}

		/// <summary>
		/// 表示する順位の数値を設定します．
		/// </summary>
		/// <param name="number">順位の数値</param>
		public void SetNumber( int number )
        {
			if ( !m_awaked ) {
				return;
			}
			// The sprite name follows the digit, so 7 selects number_count_7.
			m_sprite.spriteName = string.Format( "number_count_{0:D1}", number );
        }

		/// <summary>
		/// アニメーションを開始します．
		/// </summary>
		/// <param name="delay">アニメーションの開始までの遅延時間</param>
		public void Begin( float delay = 0f )
		{
			if ( !m_awaked ) {
				return;
			}
			if ( delay == 0f ) {
				m_animation.Play();
			}
			else {
				StartCoroutine( RunAnimation( delay ) );
			}
		}

		/// <summary>
		/// アニメーションを停止します．
		/// </summary>
		public void End()
		{
			if ( !m_awaked ) {
				return;
			}
			m_animation.Stop();
		}

		private IEnumerator RunAnimation( float delay )
        {
			// The digit is hidden during the wait so it does not appear before its animation
			// starts.
			m_sprite.enabled = false;
			yield return new WaitForSeconds( delay );
			m_sprite.enabled = true;
			m_animation.Play();
        }
	}
}
