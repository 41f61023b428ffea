/*
 * Chooses which next-phase announcement to show after a championship phase ends, and fills its
 * labels and sprites. Setup compares the previous result with the current schedule. Different open
 * numbers announce the next tournament with its name and start time. The same open number compares
 * the user's entry category in the ended phase and the next phase. Missing data falls back to the
 * no-plan notice. The chosen Announce value is also the index of the one child of m_announceGroups
 * that stays active.
 */
using DataBase;
using Network;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 次のフェーズ進出ポップアップの制御を行います．
	/// </summary>
	public sealed class NextPhasePopup : AbstractPopup
	{
		public override Kind PopupKind
		{
			get
			{
				return Kind.NextPhase;
			}
		}

		[SerializeField, Header( "--- 終了したフェーズの情報 ---" )]
		[BeginDisable()]
		private Phase m_phase;

		[SerializeField]
		private int m_nextPhaseNumber;

		[SerializeField]
		private int m_nextCategoryNumber;

		[SerializeField, Header( "--- 次回大会の情報 ---" )]
		[EndDisable()]
		private UILabel m_nextLeagueNameLabel;

		[SerializeField]
		private UILabel m_nextLeagueDateTimeLabel;

		[SerializeField]
		private GameObject m_announceGroups;

		[SerializeField]
		private UILabel[] m_nextPhaseCategoryLabels;

		[SerializeField]
		private UISprite[] m_nextCategorySprites;

		public void Setup( ChampionshipPreviousResultData previousResult, ChampionshipCurrentScheduleData schedule )
		{
			// Each branch below replaces Unknown, so the child loop always activates one
			// announcement.
			var announce = Announce.Unknown;
			string leagueName = string.Empty;
			string leagueDateTime = string.Empty;
			if ( schedule == null || previousResult == null ) {
				announce = Announce.NextScheduleNoPlan;
			}
			else if ( schedule.open_number != previousResult.open_number ) {
				announce = Announce.NextSchedule;
				leagueName = TextDataManagerBase<ChampionshipNames>.Change( schedule.open_number );
				// The start time comes from the phase that is current in the new schedule.
				leagueDateTime = Utility.ToDateTimeString( schedule.GetNowPhaseData().start_at );
			}
			else {
				var endedPhase = schedule.GetPreviousPhaseData();
				var nextPhase = schedule.GetNowPhaseData();
				Debug.Log( "Ended Phase: " + endedPhase + "\n" + "Next Phase: " + nextPhase );
				// With no next phase, or no user result in it, there is no category to announce,
				// so the no-plan notice is used.
				if ( nextPhase == null || nextPhase.user_result == null ) {
					announce = Announce.NextScheduleNoPlan;
				}
				else {
					int nextCategory = nextPhase.user_result.entry_category;
					m_nextPhaseNumber = nextPhase.phase_number;
					m_nextCategoryNumber = nextCategory;
					// Without a result for the ended phase there is nothing to compare, so the
					// user is treated as staying.
					if ( endedPhase == null || endedPhase.user_result == null ) {
						Debug.Log( "category: " + nextCategory );
						announce = Announce.NextPhaseStay;
					}
					else {
						int lastCategory = endedPhase.user_result.entry_category;
						Debug.Log( "category: " + lastCategory + " -> " + nextCategory );
						// A smaller category number than before counts as moving up. From category
						// 3 to 2 gives NextPhaseUp; 3 to 3 or 3 to 4 gives NextPhaseStay.
						if ( nextCategory < lastCategory ) {
							announce = Announce.NextPhaseUp;
						}
						else {
							announce = Announce.NextPhaseStay;
						}
					}
				}
			}
			Debug.Log( "<color=gray>Next: " + announce + "</color>" );
			for ( int i = 0 ; i < m_announceGroups.transform.childCount ; i++ ) {
				var child = m_announceGroups.transform.GetChild( i );
				// Children are matched by position, so NextPhaseUp (2) leaves only the third child
				// active.
				child.gameObject.SetActive( i == (int)announce );
			}
			// The name and time stay empty in every case except NextSchedule.
			m_nextLeagueNameLabel.text = leagueName;
			m_nextLeagueDateTimeLabel.text = leagueDateTime;
			switch ( announce ) {
				case Announce.NextScheduleNoPlan:
				case Announce.NextSchedule:
					break;
				case Announce.NextPhaseUp:
				case Announce.NextPhaseStay:
					if ( m_nextPhaseCategoryLabels != null ) {
						// Every non-null category label gets the same text, built with the next
						// phase number.
						string nextCategoryText = string.Format( TextDataManagerBase<TextResources>.Change( "CHAMPIONSHIP_ANNOUNCEMENT_NEXT_CATEGORY" ), m_nextPhaseNumber );
						for ( int i = 0 ; i < m_nextPhaseCategoryLabels.Length ; i++ ) {
							var label = m_nextPhaseCategoryLabels[i];
							if ( label != null ) {
								label.text = nextCategoryText;
							}
						}
						string spriteName = CategoryUtility.GetCategorySpriteName( m_nextCategoryNumber );
						for ( int i = 0 ; i < m_nextCategorySprites.Length ; i++ ) {
							var sprite = m_nextCategorySprites[i];
							if ( sprite != null ) {
								sprite.spriteName = spriteName;
							}
						}
					}
					break;
			}
		}

		[System.Serializable]
		public struct Phase
		{
			public Announce announce;
			public int phaseNumber;
			public string name;   // Name
		}

		public enum Announce
		{
			Unknown = -1,

            NextScheduleNoPlan = 0,

			NextSchedule = 1,

			NextPhaseUp = 2,

			NextPhaseStay = 3,
		}
	}
}
