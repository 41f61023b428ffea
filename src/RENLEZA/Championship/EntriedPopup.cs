/*
 * Popup that announces a championship entry result. Setup shows the one announce object matching
 * the Announce value and rebuilds the award grid, filling it only for SucceededExtends when
 * AwardItems is set. While the popup is open, a tap or back press raises Tapped, then closes the
 * popup if OnTap is Close.
 */
using UnityEngine;

namespace RENLEZA.Championship
{
	/// <summary>
	/// 大会エントリーの結果（成功・失敗・報酬付き成功）を知らせるポップアップ
	/// </summary>
	public class EntriedPopup : Popups.BlackWindowPopup
	{
		/// <summary>知らせる内容</summary>
		public enum Announce
		{
			Failed,
			Succeeded,
			SucceededExtends,
		}

		/// <summary>タップされた時の処理</summary>
		public enum TapProcess
		{
			// 知らせるだけ
			None,
			// 閉じる
			Close,
		}

		public delegate void TappedEventHandler(EntriedPopup popup);

		/// <summary>タップされた</summary>
		public event TappedEventHandler Tapped;

		[SerializeField, Header("Announce の並びで出すオブジェクト")]
		private GameObject[] m_announceObjects;

		[SerializeField, Header("報酬欄（報酬付き成功の時）")]
		private GameObject m_awardItemPrefab;
		[SerializeField]
		private UIGrid m_awardGrid;

		/// <summary>タップされた時の処理</summary>
		public TapProcess OnTap { get; set; }

		/// <summary>エントリー報酬（無ければ null）</summary>
		public AwardItem[] AwardItems { get; set; }

		/// <summary>
		/// 知らせる内容を設定する。報酬付き成功なら報酬を並べる
		/// </summary>
		public void Setup(Announce announce)
		{
			for (int i = 0; i < m_announceObjects.Length; i++)
			{
				// m_announceObjects must follow the Announce order. For example, Succeeded (1)
				// activates only element 1.
				m_announceObjects[i].SetActive(i == (int)announce);
			}

			// Old award rows are destroyed on every call, so any announce other than
			// SucceededExtends leaves the grid empty.
			foreach (Transform child in m_awardGrid.transform)
			{
				Destroy(child.gameObject);
			}
			if (announce == Announce.SucceededExtends && AwardItems != null)
			{
				foreach (AwardItem award in AwardItems)
				{
					GameObject obj = NGUITools.AddChild(m_awardGrid.gameObject, m_awardItemPrefab);
					obj.GetComponent<ItemWindow>().Setup(award.itemId);
					obj.GetComponent<FinalResult.AwardItemIndicator>().Setup(FinalResult.AwardItemIndicator.Kind.Item, award);
				}
			}
			m_awardGrid.Reposition();
		}

		/// <summary>戻る操作はタップと同じ</summary>
		public void Back()
		{
			OnClick();
		}

		private void OnClick()
		{
			if (!IsOpened)
			{
				return;
			}
			// Tapped is raised before any close, so handlers still see the popup as open.
			if (Tapped != null)
			{
				Tapped(this);
			}
			if (OnTap == TapProcess.Close)
			{
				Close();
			}
		}
	}
}
