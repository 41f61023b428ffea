/*
 * Base for list rows that alternate their background sprite by row index.
 */
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 選手一覧の一行の基底クラス。行の背景を一行おきに変える。
	/// </summary>
	public abstract class AbstractPlayerListItem : CListBaseObj
	{
		[SerializeField]
		private UISprite	m_backgroundSprite;
		[SerializeField, Tooltip("偶数行・奇数行の背景スプライト名")]
		private string[]	m_backgroundSpriteNames = { "list_bg_01", "list_bg_02" };

		/// <summary>行の番号に合わせて背景を一行おきに変える</summary>
		protected void SetBackgroundAlternately(int index)
		{
			if (m_backgroundSprite != null && m_backgroundSpriteNames.Length > 0)
			{
				// Abs keeps negative indices in range. With the two default names, index 3 gives 3
				// % 2 = 1, so list_bg_02 is used.
				m_backgroundSprite.spriteName = m_backgroundSpriteNames[Mathf.Abs(index) % m_backgroundSpriteNames.Length];
			}
		}
	}
}
