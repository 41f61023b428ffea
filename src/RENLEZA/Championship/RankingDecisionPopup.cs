/*
 * Popup shown while the championship ranking is being tallied. Setup shows the navigator, and a
 * tap or back press raises Tapped, but only while the popup is open.
 */
using UnityEngine;

namespace RENLEZA.Championship
{
	/// <summary>
	/// 大会のランキング集計中を知らせるポップアップ。ナビゲーターのポーズ付き
	/// </summary>
	public class RankingDecisionPopup : Popups.BlackWindowPopup
	{
		public delegate void TappedEventHandler(RankingDecisionPopup popup);

		/// <summary>タップされた</summary>
		public event TappedEventHandler Tapped;

		[SerializeField, Header("ナビゲーター")]
		private NavigatorController m_navigator;

		public NavigatorController Navigator
		{
			get { return m_navigator; }
		}

		/// <summary>表示を整える（ナビゲーターを出す）</summary>
		public void Setup()
		{
			m_navigator.IsVisible = true;
		}

		/// <summary>戻る操作はタップと同じ</summary>
		public void Back()
		{
			OnClick();
		}

		private void OnClick()
		{
			// Unlike EntriedPopup, it never closes itself. The Tapped handler decides what happens
			// next.
			if (IsOpened && Tapped != null)
			{
				Tapped(this);
			}
		}
	}
}
