/*
 * Shows the championship final result popups in a fixed order, opening each one when the previous
 * one's Closed event arrives. Initialize must run before BeginFlow: it builds the popup array,
 * subscribes to Closed once and resets the index. BeginFlow fills each popup from game state,
 * which lets some skip themselves, then opens the first popup that was not skipped. IsFinished
 * turns true once the last one is passed. A player detail panel can open over the popups, and a
 * tap closes it before the flow moves on.
 */
using Network;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 大会の最終結果のポップアップを Kind の順に一つずつ出す．
	/// 内容はゲーム状態の前回の大会結果と今の日程から作る
	/// </summary>
	public class Flow : MonoBehaviour
	{
		[SerializeField, Header( "--- 選手詳細を出すパネル ---" )]
		private UIPanel m_panel;

		[SerializeField, Header( "--- ポップアップ ---" )]
		private NextPhasePopup m_nextPhasePopup;
		[SerializeField]
		private YourTeamRankPopup m_yourTeamRankPopup;
		[SerializeField]
		private YourTeamAwardsPopup m_yourTeamAwardsPopup;
		[SerializeField]
		private MvpAwardsPopup m_mvpAwardsPopup;

		private AbstractPopup[] m_popups;
		/// <summary>
		/// -1 means no popup has been opened yet. OpenNext increments the index before using it.
		/// </summary>
		private int m_index = -1;
		private PlayerDetailController m_playerDetail;

		/// <summary>最後のポップアップまで閉じたか</summary>
		public bool IsFinished { get; private set; }

		/// <summary>
		/// ポップアップを隠して始める前の状態にする
		/// </summary>
		public void Initialize()
		{
			// The array and subscriptions are built only on the first call, so repeated Initialize
			// calls add no duplicate Closed handlers.
			if ( m_popups == null ) {
				// The order must match Kind: next phase, rank, awards, then MVP.
				m_popups = new AbstractPopup[] { m_nextPhasePopup, m_yourTeamRankPopup, m_yourTeamAwardsPopup, m_mvpAwardsPopup };
				foreach ( var popup in m_popups ) {
					popup.Closed += OnPopupClosed;
				}
				m_playerDetail = new PlayerDetailController( m_panel );
			}
			foreach ( var popup in m_popups ) {
				popup.gameObject.SetActive( false );
			}
			m_index = -1;
			IsFinished = false;
		}

		/// <summary>
		/// 内容を設定して最初のポップアップを開く（内容の無いものは飛ばす）
		/// </summary>
		public void BeginFlow()
		{
			GameStateManager gameState = GameStateManager.Instance;
			ChampionshipPreviousResultData previous = gameState.ChampionshipPreviousResult;

			m_nextPhasePopup.Setup( previous, gameState.CurrentChampionship );
			// The rank popup is skipped here when there is no user result. The MVP popup skips
			// itself in Setup when given null.
			if ( previous == null || previous.user_result == null ) {
				m_yourTeamRankPopup.Skip();
			}
			else {
				m_yourTeamRankPopup.Setup( previous.user_result );
			}
			m_yourTeamAwardsPopup.Setup( previous == null ? null : previous.ranking_awards );
			m_mvpAwardsPopup.Setup( previous == null ? null : previous.stats_mvps, this );
			OpenNext();
		}

		/// <summary>
		/// 画面タップ：選手詳細が出ていれば閉じ、無ければ今のポップアップを閉じて次へ
		/// </summary>
		public void OnClickNext()
		{
			if ( m_playerDetail.IsOpened ) {
				m_playerDetail.Close();
				return;
			}
			// A tap before BeginFlow, or after the flow has ended, does nothing because the index
			// is out of range.
			if ( 0 <= m_index && m_index < m_popups.Length ) {
				m_popups[m_index].Close();
			}
		}

		/// <summary>
		/// 選手詳細を開く
		/// </summary>
		public void OpenPlayerDetail( UserPlayerData userPlayer, int teamId )
		{
			m_playerDetail.Open( userPlayer, teamId );
		}

		private void OnPopupClosed( Popups.BlackWindowPopup popup )
		{
			// 内容設定中に飛ばしたものは、開く順が来た時に飛ばす
			if ( 0 <= m_index && m_index < m_popups.Length && popup == m_popups[m_index] ) {
				OpenNext();
			}
		}

		private void OpenNext()
		{
			m_index++;
			// Example: with YourTeamRank skipped, closing NextPhase moves the index to 1, passes
			// it, and opens the awards popup at 2.
			while ( m_index < m_popups.Length && m_popups[m_index].IsSkipped ) {
				m_index++;
			}
			if ( m_index < m_popups.Length ) {
				m_popups[m_index].Open();
			}
			else {
				// Reached when the last popup closes or every remaining popup was skipped.
				IsFinished = true;
			}
		}
	}
}
