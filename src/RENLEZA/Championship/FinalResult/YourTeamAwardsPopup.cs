/*
 * Shows the rewards the user's team received: at most one award player and a row of item cards.
 * Setup first destroys the item cards from an earlier call. It keeps the first award that has a
 * player id and collects every award that has an item id. It then fills the player card and builds
 * one copy of the item prefab for each item found in the item table. The created objects are
 * remembered so that the Opened handler can start their animations in turn and the next Setup can
 * destroy them.
 */
using DataBase;
using Network;
using ItemData = DataBase.ItemData;
using System.Collections.Generic;
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	public sealed class YourTeamAwardsPopup : AbstractPopup
	{
		/// <summary>
		/// ポップアップ種別を取得します．
		/// </summary>
		public override Kind PopupKind
		{
			get
			{
				return Kind.YourTeamAwards;
			}
		}

		/// <summary>
		/// 褒賞選手の顔を取得します．
		/// </summary>
		public PlayerFace AwardPlayerFace
		{
			get
			{
				if ( m_awardPlayerFace == null ) {
					m_awardPlayerFace = Utility.GetComponentInChildren<PlayerFace>( this, true );
				}
				return m_awardPlayerFace;
			}
		}

		[SerializeField]
		[Header( "--- 選手情報表示 ---" )]
		[Header( "UI" )]
		private PlayerWindow m_awardPlayerIndicator;

		/// <summary>
		/// 褒賞選手の顔です．
		/// </summary>
		private PlayerFace m_awardPlayerFace;

		[SerializeField, Header( "--- アイテム欄UIのプレハブ ---" )]
		private GameObject m_awardItemPrefab;

		[SerializeField, Header( "--- 褒賞欄を整列するグリッド ---" )]
		private UIGrid m_awardsVerticalGrid;

		[Header( "--- アイテム欄を整列するグリッド ---" )]
		[SerializeField]
		private UIGrid m_awardItemsHorizontalGrid;

		private GameObject[] m_awardItemObjects;

		[SerializeField, Header( "--- ウィンドウが開いてからアイテム欄アニメーション開始までの時間（秒単位） ---" )]
		private float m_delayForStart = 0.5f;

		[SerializeField, Header( "--- アイテム欄アニメーション同士の開始間隔（秒単位） ---" )]
		private float m_delayInterval = 0.25f;

		private void Awake()
        {
			// Subscribed in Awake and removed in OnDestroy so the handler does not outlive this
			// popup.
			Opened += OnSelfOpened;
		}

		private void OnDestroy()
        {
			Opened -= OnSelfOpened;
		}

		/// <summary>
		/// 画面に表示する内容を設定します．
		/// 表示内容が無い場合は、表示するモノを空にしモノを抹消します。
		/// </summary>
		/// <param name="awards">褒賞リスト</param>
		public void Setup( IEnumerable<AwardData> awards )
		{
			if ( awards == null ) {
				// With no award list, the popup is skipped and the earlier contents are left in
				// place.
				Skip();
				return;
			}

			ClearDisplayItems();
			// 選手は、
			//   褒賞情報上に１つ以上存在しない場合は選手指標を非表示
			int awardPlayerId = 0;
			int itemAwardsNumber = 0;
			var awardItems = new List<AwardItem>();
			foreach ( var award in awards ) {
				// An award with a player id is treated as a player. Only the first such award is
				// kept; later ones are skipped.
				if ( award.player_id != 0 ) {
					// 選手WIN: 追加
					if ( itemAwardsNumber >= 1 ) {
						// 選手は、0もしくは１のための処理
						continue;
					}
					awardPlayerId = award.player_id;
					itemAwardsNumber++;
				}
				else if ( award.item_id != 0 ) {
					// アイテムWIN: 追加
					awardItems.Add( new AwardItem() { itemId = award.item_id, number = award.cnt } );
				}
			}
			// The player id stays 0 when there is no player award. The indicator is hidden
			// whenever the player lookup returns null.
			SetDisplayPlayer( new AwardPlayer() { playerId = awardPlayerId } );
			SetDisplayItems( awardItems );
			m_awardsVerticalGrid.Reposition();
		}

		/// <summary>
		/// 表彰眠る選手を表示します．
		/// </summary>
		/// <param name="awardPlayer">表彰する選手の報酬情報</param>
		private void SetDisplayPlayer( AwardPlayer awardPlayer )
		{
			var userPlayer = ManagerBase<Players, PlayerData>.Get( awardPlayer.playerId );
			var isPositive = userPlayer != null;
			// Player Indicator
			m_awardPlayerIndicator.Setup( userPlayer );
			if ( isPositive ) {
				AwardPlayerFace.SetupPlayer( userPlayer.player_id, userPlayer.original_team_id );
			}
			m_awardPlayerIndicator.gameObject.SetActive( isPositive );
		}

		/// <summary>
		/// 表示するアイテム群を表示します．
		/// </summary>
		/// <param name="awardItems">獲得したアイテムのリスト</param>
		private void SetDisplayItems( IEnumerable<AwardItem> awardItems )
		{
			int number = 0;
			var objects = new List<GameObject>();
			foreach ( var awardItem in awardItems ) {
				var item = ManagerBase<Items, ItemData>.Get( awardItem.itemId );
				// Items missing from the item table are logged, get no card and are not counted.
				if( item == null ) {
					Debug.LogWarning( "<color=yellow>ItemData not found.</color> (itemId: " + awardItem.itemId + ", number: " + awardItem.number );
					continue;
				}
				Debug.Log( "<color=gray>" + item + "</color>" );
				var itemObj = Instantiate( m_awardItemPrefab ) as GameObject;
				Utility.SetParent( itemObj, m_awardItemsHorizontalGrid );
				// Objects are named by position and item id, for example Item 0 (42).
				itemObj.name = string.Format( "Item {0:D} ({1:D})", number, awardItem.itemId );
				var info = itemObj.GetComponent<ItemWindow>();
				if ( info != null ) {
					info.Setup( item );
				}
				var award = itemObj.GetComponent<AwardItemIndicator>();
				if ( award != null ) {
					award.Setup( AwardItemIndicator.Kind.Item, awardItem );
				}
				objects.Add( itemObj );
				number++;
			}

			m_awardItemObjects = objects.ToArray();
			bool isAward = 0 < number;
			// The item row is hidden when no card was created.
			m_awardItemsHorizontalGrid.gameObject.SetActive( isAward );
			m_awardItemsHorizontalGrid.Reposition();
		}

		private void ClearDisplayItems()
        {
			if ( m_awardItemObjects != null ) {
				foreach ( var obj in m_awardItemObjects ) {
					Destroy( obj );
				}
				m_awardItemObjects = null;
			}
		}

		private void OnSelfOpened( Popups.BlackWindowPopup popup )
        {
			if ( popup == this ) {
				for ( int i = 0 ; i < m_awardItemObjects.Length ; i++ ) {
					var itemObj = m_awardItemObjects[i];
					var info = itemObj.GetComponent<AwardItemIndicator>();
					if ( info == null ) {
						continue;
					}
					// Animations start one after another. With the default 0.5 s start and 0.25 s
					// interval, the cards begin at 0.5, 0.75 and 1.0 s.
					info.PlayAnimations( m_delayForStart + ( i * m_delayInterval ) );
				}
			}
		}
	}
}
