/*
 * Holds one view list for each tab type and picks the current one from CurrentTabType. Setting the
 * tab notifies Scene.View at once. The Setup… methods drop expired entries, replace a list's
 * contents and push the same array to the view, so the list and the view hold the same entries.
 * Acquire and transfer calls go to whichever list is current at the time, so Scene and its View
 * must exist before the tab is set or data arrives.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Network;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 配布ボックスのモデル
	/// </summary>
	[Serializable]
	public class Model
	{
		readonly DeliveryBoxScene m_scene;

		readonly ItemViewList m_itemList;
		readonly PlayerViewList m_playerList;
		readonly AccessoryViewList AccessoryList;
		readonly MedalViewList MedalList;

		/// <summary>
		/// Starts as Unknown, so CurrentViewList is null until a tab is set.
		/// </summary>
		TabType m_currentTabType;

		public Model ( DeliveryBoxScene deliveryBoxScene )
		{
			Debug.Log( "<color=gray>DeliveryBox Model コンストラクト (" + deliveryBoxScene + ")</color>" );
			m_scene = deliveryBoxScene;
			m_currentTabType = TabType.Unknown;

			m_itemList = new ItemViewList( this );
			m_playerList = new PlayerViewList( this );
			AccessoryList = new AccessoryViewList( this );
			MedalList = new MedalViewList( this );
		}

		/// <summary>
		/// 親シーン
		/// </summary>
		public DeliveryBoxScene Scene {
			get { return m_scene; }
		}

		/// <summary>
		/// アイテムビューリスト
		/// </summary>
		public ItemViewList ItemViewList {
			get { return m_itemList; }
		}

		/// <summary>
		/// 選手ビューリスト
		/// </summary>
		public PlayerViewList PlayerViewList {
			get { return m_playerList; }
		}

		/// <summary>
		/// 装備ビューリスト
		/// </summary>
		public AccessoryViewList AccessoryViewList {
			get { return AccessoryList; }
		}

		/// <summary>
		/// メダルビューリスト
		/// </summary>
		public MedalViewList MedalViewList {
			get { return MedalList; }
		}

		/// <summary>
		/// 現在表示されているビューリスト
		/// </summary>
		public ViewListBasic CurrentViewList {
			get { return GetViewListOf( CurrentTabType ); }
		}

		/// <summary>
		/// 現在表示されているタブ
		/// </summary>
		public TabType CurrentTabType {
			get { return m_currentTabType; }
			// Notifies the view on every assignment, even when the value is unchanged.
			set {
				m_currentTabType = value;
				Scene.View.ChangeTab( m_currentTabType );
			}
		}

		/// <summary>
		/// 通信中か
		/// </summary>
		public bool IsCommunicating { get; set; }


		/// <summary>
		/// 指定された種類のビューリストを取得する
		/// </summary>
		/// <param name="tabType"> 指定種類 </param>
		public ViewListBasic GetViewListOf ( TabType tabType )
		{
			// Any value other than these four, Unknown included, gives null.
			switch( tabType )
			{
				case TabType.Items: { return m_itemList; }
				case TabType.Players: { return m_playerList; }
				case TabType.Accessories: { return AccessoryList; }
				case TabType.Medals: { return MedalList; }
			}

			return null;
		}

		/// <summary>
		/// アイテムを受け取る
		/// </summary>
		public void AcquireItems ( int[] deliveryIds )
		{
			// Goes to the list of the tab current at the time of the call.
			CurrentViewList.CommunicateToAcquire( deliveryIds );
		}
		/// <summary>
		/// アイテムを受け取る
		/// </summary>
		public void AcquireItems ( string[] _deliveryIds )
		{
			CurrentViewList.CommunicateToAcquire( _deliveryIds );
		}

		/// <summary>
		/// アイテムを転送する
		/// </summary>
		public void TransferItems ( int[] deliveryIds )
		{
			CurrentViewList.CommunicateToTransfer( deliveryIds );
		}

		/// <summary>
		/// アイテムを設定する
		/// </summary>
		public void SetupItems ( IEnumerable<DeliveryBoxItemData> items )
		{
			// The filtered array is both stored and shown, so the list and the view hold the same
			// entries.
			DeliveryBoxItemData[] _items = items.Where( n => !n.IsExpired() ).ToArray();
			// RemoveAll before Add replaces the contents instead of appending.
			m_itemList.RemoveAll();
			m_itemList.Add( _items );
			Scene.View.ShowItems( _items );
		}

		/// <summary>
		/// 選手を設定する
		/// </summary>
		public void SetupPlayers ( IEnumerable<DeliveryBoxPlayerData> players )
		{
			DeliveryBoxPlayerData[] _players = players.Where( n => !n.IsExpired() ).ToArray();
			m_playerList.RemoveAll();
			m_playerList.Add( _players );
			Scene.View.ShowPlayers( _players );
		}

		/// <summary>
		/// 装備を設定する
		/// </summary>
		public void SetupAccessories ( IEnumerable<DeliveryBoxInventoryItemData> Accessories )
		{
			// 有効な時間のものを取得
			var options = Accessories.Where( n => !n.IsExpired() ).ToArray();


			// カテゴリーが4(メダルのカテゴリー番号)と合致しないものを取得
			var accessories = options.Where(n => (n.delivery_category_id != 4)).ToArray();

			// Accessories keep every category except 4 and medals keep only 4, so one inventory
			// data set splits between the two tabs without overlap.
			AccessoryList.RemoveAll();
			AccessoryList.Add( accessories );
			Scene.View.ShowAccessories( accessories );
		}

		/// <summary>
		/// メダルを設定する
		/// </summary>
		public void SetupMedals ( IEnumerable<DeliveryBoxInventoryItemData> _medals )
		{
			// 有効な時間のものを取得
			var options = _medals.Where( n => !n.IsExpired() ).ToArray();

			// カテゴリーが4(メダルのカテゴリー番号)と合致するものを取得
			var medals = options.Where(n => (n.delivery_category_id == 4)).ToArray();

			MedalList.RemoveAll();
			MedalList.Add( medals );
			Scene.View.ShowMedals( medals );
		}
	}
}
