/*
 * Fills one MVP indicator per category from the stats, and skips the popup when no stats are
 * given.
 */
using Network;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 部門（MvpKind）ごとのトップ選手を並べる表彰ポップアップの基底
	/// </summary>
	public abstract class MvpAwardsPopup : AbstractPopup
	{
		[SerializeField, Header( "--- 部門ごとの選手欄（MvpKind の並び） ---" )]
		private MvpPlayerIndicator[] m_indicators;

		/// <summary>
		/// 部門ごとのトップ選手を表示する．無ければ開かずに飛ばす
		/// </summary>
		/// <param name="mvps">部門ごとのトップ選手</param>
		/// <param name="coroutineTarget">顔の読み込みを動かす対象</param>
		public void Setup( StatsMvps mvps, MonoBehaviour coroutineTarget )
		{
			if ( mvps == null ) {
				Skip();
				return;
			}
			// Ordered like MvpKind, so index i is cast to the category. The loop stops at the
			// shorter of the indicator array and these five entries.
			StatsMvpData[] data = { mvps.point, mvps.rebound, mvps.assist, mvps.steal, mvps.block };
			for ( int i = 0 ; i < m_indicators.Length && i < data.Length ; i++ ) {
				m_indicators[i].Setup( data[i], (MvpKind)i, coroutineTarget );
			}
		}
	}
}
