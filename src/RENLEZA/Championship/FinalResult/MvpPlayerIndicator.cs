/*
 * Shows one MVP entry in the final-result list: the crown colour and title for the MVP kind, the
 * player's card and face, score, rarity, owner name and how many others also earned the award.
 * Setup fills everything from StatsMvpData, then shows the positive group or the negative group.
 * The negative group is used when the data is null or its player is missing from the player table.
 * The child PlayerWindow and PlayerFace and the parent Flow are looked up on first access and
 * cached, and the detail button passes the set-up player and team to Flow.
 */
using DataBase;
using Network;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 最優秀選手の情報を表示します．
	/// </summary>
	public class MvpPlayerIndicator : AbstractPlayerListItem
	{
		private Flow m_flow;
		private PlayerWindow m_playerIndicator;
		private PlayerFace m_playerFace;
		/// <summary>
		/// Set by Setup. The MvpScore and OthersNumber accessors read and write it, so Setup must
		/// have run with non-null data before they are used.
		/// </summary>
		private StatsMvpData m_statsMvp;

		public Flow Flow
		{
			get
			{
				if ( m_flow == null ) {
					m_flow = GetComponentInParent<Flow>();
				}
				return m_flow;
			}
		}

		public PlayerWindow PlayerIndicator
		{
			get
			{
				if ( m_playerIndicator == null ) {
					m_playerIndicator = Utility.GetComponentInChildren<PlayerWindow>( this, true );
				}
				return m_playerIndicator;
			}
		}

		public PlayerFace PlayerFace
		{
			get
			{
				if ( m_playerFace == null ) {
					m_playerFace = Utility.GetComponentInChildren<PlayerFace>( this, true );
				}
				return m_playerFace;
			}
		}

		public Color CrownColor
		{
			get
			{
				return m_mvpCrownSprite.color;
			}
			set
			{
				m_mvpCrownSprite.color = value;
			}
		}

		public string MvpName
		{
			get
			{
				return m_mvpName.text;
			}
			set
			{
				m_mvpName.text = value;
			}
		}

		public int MvpScore
		{
			get
			{
				return m_statsMvp.score;
			}
			set
			{
				m_statsMvp.score = value;
				// Groups thousands with commas, so 12345 shows as 12,345.
				m_mvpScoreLabel.text = string.Format( "{0:#,0}", m_statsMvp.score );
			}
		}

		public int PlayerRarity
		{
			get
			{
				return m_playerRarity;
			}
			set
			{
				m_playerRarity = value;
				// Prefixes a star, so rarity 5 shows as ★5.
				m_playerRarityLabel.text = string.Format( "★{0:#,0}", m_playerRarity );
			}
		}

		public string OwnerName
		{
			get
			{
				return m_ownerNameLabel.text;
			}
			set
			{
				m_ownerNameLabel.text = value;
			}
		}

		public int OthersNumber
		{
			get
			{
				return m_statsMvp.other_mvp_cnt;
			}
			set
			{
				m_statsMvp.other_mvp_cnt = value;
				var l = m_othersLabel.GetComponent<CTLocalize>();
				// The format text comes from the CTLocalize key on the label and receives the
				// count.
				l.Label.text = string.Format( TextDataManagerBase<TextResources>.Change( l.Key ), m_statsMvp.other_mvp_cnt );
				// The label is hidden when no other player shares the award, that is when the
				// count is 0.
				l.Label.gameObject.SetActive( 0 < m_statsMvp.other_mvp_cnt );
			}
		}

		[SerializeField]
		private GameObject m_positiveGroup;

		[SerializeField]
		private GameObject m_negativeGroup;

		[SerializeField]
		private int m_playerRarity;

		[SerializeField]
		private UISprite m_mvpCrownSprite;

		[SerializeField]
		private UILabel m_mvpName;

		[SerializeField]
		private UILabel m_mvpScoreLabel;

		[SerializeField]
		private UILabel m_playerRarityLabel;

		[SerializeField]
		private UILabel m_ownerNameLabel;

		[SerializeField]
		private UILabel m_othersLabel;

		public void Setup( StatsMvpData statsMvp, MvpKind kind, MonoBehaviour coroutineTarget )
		{
			m_statsMvp = statsMvp;
			var isThereMvp = statsMvp != null;
			if ( isThereMvp ) {
				// Crown colour and title are set whenever data exists, even if the player lookup
				// below fails.
				CrownColor = kind.GetColor();
				MvpName = kind.GetName();
				var player = ManagerBase<Players, PlayerData>.Get( statsMvp.user_player.player_id );
				isThereMvp = isThereMvp && player != null;
				if ( isThereMvp ) {
					MvpScore = statsMvp.score;
					OwnerName = statsMvp.nickname;
					OthersNumber = statsMvp.other_mvp_cnt;

					var shoesImageId = PlayerDataUtility.GetUserPlayerFromShoesImageID( statsMvp.user_player );
					PlayerIndicator.Setup( statsMvp.user_player );
					PlayerFace.Model3DCoroutineTarget = coroutineTarget;
					PlayerFace.Setup( player.player_id, statsMvp.original_team_id, shoesImageId );

					var playerRarity = ManagerBase<Rarities, RarityData>.Get( player.rarity_id );
					PlayerRarity = playerRarity.rarity;
					m_playerRarityLabel.color = PlayerDataUtility.GetPlayerRarityColor( player.player_id );
				}
			}
			m_positiveGroup.SetActive( isThereMvp );
			m_negativeGroup.SetActive( !isThereMvp );
			// The MVP kind's numeric value doubles as the list index, which picks the alternating
			// background.
			ItemDataIndex = (int)kind;
			SetBackgroundAlternately( ItemDataIndex );
		}

		/// <summary>
		/// 詳細ボタンがクリックされた時に呼ばれます．
		/// </summary>
		public void OnClickDetail()
		{
			Debug.Log( "<color=gray>OnClickDetail</color> '" + this + "'" );
			// Uses the player and team that Setup gave to the card and the face.
			Flow.OpenPlayerDetail( PlayerIndicator.UserPlayer, PlayerFace.TeamId );
		}

		protected override void init()
		{
		}

		protected override bool moveCheck()
		{
			// Always false for this item.
			return false;
		}

		public override void setUpListData( object in_listOneData )
		{
		}
	}
}
