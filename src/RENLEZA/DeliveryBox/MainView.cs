/*
 * Drives the delivery box list screen, which lists items, players, accessories or medals, either
 * as not yet received or as received history. Display stores the tab and view type on Model and
 * starts the request for the current view list. The model later pushes its arrays back through
 * ShowItems, ShowPlayers, ShowAccessories or ShowMedals. Each of these starts a coroutine that
 * rebuilds the list one row per frame, then refreshes the tabs, page label, count and buttons.
 * m_listLoading and m_showCoroutine are shared so a new list, a tab click or teardown can stop a
 * half-built list. The paging handlers change the page index and call Display again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Network;
using DataBase;
using DataBase.EnumResources;

namespace RENLEZA.DeliveryBox
{
	// 外部から設定を受けるものには [SerializeField] を付けること

	public sealed class MainView : AbstractView
	{
		#region 変数

		/// <summary>
		/// Owns the list rows; every rebuild goes through its DestroyList, Add… and
		/// ArrangeListItems calls.
		/// </summary>
		[SerializeField, Tooltip("【必須】")]
		DeliveryListAdapter m_listAdapter;
			  // リストビューを含むビュー

		[SerializeField, Tooltip("")]
		List<UIButton> m_viewTypeTabList;
			  // 表示している項目種類に応じて見た目が変わる項目種類切り替えパネル

		[SerializeField, Tooltip("【必須】一覧ウィンドウタイトルを表示するラベルを指定します。")]
		UILabel m_windowTitleLabel;
			  // 一覧ウィンドウタイトル

		[SerializeField]
		bool m_listLoading;
			  // リスト（アイテムリスト生成の Instantiate 連発）の読み込み中か

		IEnumerator m_initializeRoutine;
		/// <summary>
		/// Enumerator of the list-building coroutine now running, kept so InterruptListShowing can
		/// stop it; null when none runs or after it was stopped.
		/// </summary>
		IEnumerator m_showCoroutine;

		[Header("アイテム数表示")]
		[SerializeField, Tooltip("【必須】アイテム数を表示するラベルを指定します。")]
		UILabel m_itemCountLabel;

		/// <summary>
		/// Enabled or disabled only by RefreshAllAcquireButton, from the current view list's
		/// IsAllGettingEnabled.
		/// </summary>
		[SerializeField, Tooltip("【必須】一括受け取りボタンを指定します。")]
		UIButton m_allAcquireButton;

		/// <summary>
		/// Its label and icon show the view type a click switches to, not the one now shown.
		/// </summary>
		[Header("未受け取り／履歴切り替え")]
		[SerializeField, Tooltip("【必須】未受け取り／履歴表示切り替えボタンを指定します。")]
		UIButton m_viewChangeButton;

		/// <summary>
		/// Filled from the current view list's filter names; ShowMedals hides it and the other
		/// Show… methods show it again.
		/// </summary>
		[Header("表示項目フィルタリング")]
		[SerializeField, Tooltip("")]
		CTPopupList m_searchPopup;

		#endregion Serialize


		#region システム

		/// <summary>
		/// リストビュー
		/// </summary>
		public DeliveryListAdapter ListAdapter
		{
			get { return m_listAdapter; }
		}

		/// <summary>
		/// 一覧ウィンドウタイトル
		/// </summary>
		public string WindowTitle
		{
			get { return m_windowTitleLabel.text; }
			set { m_windowTitleLabel.text = value; }
		}

		/// <summary>
		/// リストの読み込み中か
		/// </summary>
		public bool IsListLoading {
			get { return m_listLoading; }
		}

		#endregion システム


		#region ビュー初期化

		/// <summary>
		/// Handlers are registered before Display, so the end of the request Display starts already
		/// reaches OnEndCommunication.
		/// </summary>
		protected override void OnInitialize ()
		{
			SetupToBeginUIAnimation();

			// モデルへのイベント登録
			Model.ItemViewList.OnEndCommunication += OnEndCommunication;
			Model.PlayerViewList.OnEndCommunication += OnEndCommunication;
			Model.AccessoryViewList.OnEndCommunication += OnEndCommunication;
			Model.MedalViewList.OnEndCommunication += OnEndCommunication;

			// The scene's initial view and tab pick the first list to request.
			Display( DeliveryBoxScene.InitialViewType, DeliveryBoxScene.InitialTabType );

			// モデル更新フラグ監視ルーチン開始
			m_initializeRoutine = OnInitialize_Internal();
			// Started after Display so the wait covers the communication Display began; the first
			// check runs at once, then once per frame.
			StartCoroutine( m_initializeRoutine );
		}

		protected override void OnUninitialize ()
		{
			// The routine nulls this field itself when it finishes, so a null here means there is
			// nothing left to stop.
			if( m_initializeRoutine != null )
			{
				StopCoroutine( m_initializeRoutine );
				m_initializeRoutine = null;
			}

			// Stops a half-built list so its coroutine does not keep adding rows after teardown.
			InterruptListShowing();

			// モデルへのイベント登録解除
			Model.ItemViewList.OnEndCommunication -= OnEndCommunication;
			Model.PlayerViewList.OnEndCommunication -= OnEndCommunication;
			Model.AccessoryViewList.OnEndCommunication -= OnEndCommunication;
			Model.MedalViewList.OnEndCommunication -= OnEndCommunication;
		}

		/// <summary>
		/// モデルからのタブ更新通知を受け、タブの再描画の制御を行う
		/// </summary>
		public override void ChangeTab (TabType newTab)
		{
			// newTab is not read: the Model.CurrentTabType setter stores the value before it calls
			// here, so the refreshes read it from the model.
			RefreshTabs();
			RefreshPageNumbers();
		}

		/// <summary>
		/// モデルからのエラー発生通知を受け、該当するエラーメッセージ表示の実施を行う
		/// </summary>
		public override bool ShowError (StatusCode statusCode)
		{
			string message = string.Empty;
			// Unlisted codes return false and show nothing; each listed code shows a one-button
			// dialog and returns true. Both item-full codes share one text, and both accessory
			// codes share another.
			switch( statusCode )
			{
			    default:
				{
					return false;
				}

				case StatusCode.USER_PLAYER_COUNT_FULL:
				{
					message = TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_POP_FULL_PLAYER" );
				}
				break;

				case StatusCode.PLAYER_NOT_FOR_SALE:
				{
					message = TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_NOT_SALE" );
				}
				break;

				case StatusCode.USER_ITEM_TYPE_COUNT_FULL:
				{
					message = TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_POP_FULL_ITEM" );
				}
				break;

				case StatusCode.USER_ITEM_STACK_COUNT_FULL:
				{
					message = TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_POP_FULL_ITEM" );
				}
				break;

				case StatusCode.USER_ACCESSORY_COUNT_FULL:
				case StatusCode.USER_ACCESSORY_HAVE_FULL:
				{
					message = TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_POP_FULL_ACCESSORY" );
				}
				break;
			}

			var dialog = SimpleDialogManager.Instance;

			dialog.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT, TextDataManagerBase<TextResources>.Change( "COMMON_BUTTON_OK" ) );
			// The OK button only closes the dialog.
			dialog.PopUp( DialogParam.BUTTON_NUM.ONE, message, () => dialog.Exit() );
			return true;
		}

		/// <summary>
		/// 初期化ルーチン
		/// </summary>
		IEnumerator OnInitialize_Internal ()
		{
			// HasInitialized stays false until OnEndCommunication, from any of the four lists,
			// clears the flag.
			while( Model.IsCommunicating )
			{
				// 通信中
				yield return null;
			}

			// 初期化完了
			HasInitialized = true;
			// Cleared so OnUninitialize does not try to stop a routine that has already ended.
			m_initializeRoutine = null;
		}

		/// <summary>
		/// 項目一覧を描画する
		/// </summary>
		public void Display ( ViewType newViewType , TabType newTabType )
		{
			Debug.Log( "Display: " + newViewType + ", " + newTabType );
			// Both changes are measured before assignment. Setting CurrentTabType calls ChangeTab
			// at once, and CurrentViewList then follows the new tab. That means the view type
			// check compares against the new tab's own list: switching from Items to Players
			// checks the players list's ViewType.
			bool isTabChanged = Model.CurrentTabType != newTabType;
			Model.CurrentTabType = newTabType;
			bool isViewTypeChanged = Model.CurrentViewList.ViewType != newViewType;
			Model.CurrentViewList.ViewType = newViewType;

			// Runs after the model is updated so the button shows the target of the next switch.
			RefreshViewChangeButton();

			if( isTabChanged || isViewTypeChanged )
			{
				// Rebuilt only on a real change, so paging, which repeats the same tab and view
				// type, keeps the popup's selection.
				RefreshSearchPopup();
			}

			// 一覧ウィンドウタイトル
			m_windowTitleLabel.text = Model.CurrentViewList.TitleText;

			// アイテム情報通信
			switch( Model.CurrentViewList.ViewType )
			{
				case ViewType.NotReceived:
				{
					Model.CurrentViewList.CommunicateToGetNotReceivedList();
				}
				break;

				case ViewType.ReceivedHistory:
				{
					Model.CurrentViewList.CommunicateToGetHistory();
				}
				break;
			}

			// Arranged now; the rows themselves arrive later through the Show… callbacks.
			ListAdapter.ArrangeListItems();
		}

		/// <summary>
		/// リスト読み込み中なら中断する
		/// </summary>
		/// <returns> 中断したかどうか。</returns>
		bool InterruptListShowing ()
		{
			// m_listLoading is true only between the first and last step of a Show…Coroutine.
			if( m_listLoading )
			{
				if( m_showCoroutine != null )
				{
					StopCoroutine( m_showCoroutine );
					m_showCoroutine = null;
				}
				// A stopped coroutine never reaches its own reset, so the flag is cleared here;
				// otherwise IsListLoading would stay true and OnClickTab would ignore every click.
				m_listLoading = false;
				return true;
			}

			return false;
		}

		/// <summary>
		/// モデルからのアイテム情報更新通知を受け、アイテムの再描画を実施する
		/// </summary>
		public override void ShowItems ( DeliveryBoxItemData[] items )
		{
			// Stops any earlier build first, so two coroutines never add rows to the same adapter.
			InterruptListShowing();

			m_showCoroutine = ShowItemsCoroutine( items );
			// The coroutine's first step runs inside this call, up to its first yield, so the old
			// rows are gone before the refreshes below.
			StartCoroutine( m_showCoroutine );

			RefreshTabs();
			RefreshPageNumbers();
			RefreshItemCountNumber();
			RefreshAllAcquireButton();
			// Shown again here because ShowMedals hides the popup and disables the switch button.
			ShowSearchPopup();
			ShowViewChangeButton();
		}

		/// <summary>
		/// モデルからの選手情報更新通知を受け、選手の再描画を実施する
		/// </summary>
		public override void ShowPlayers ( DeliveryBoxPlayerData[] players )
		{
			InterruptListShowing();

			m_showCoroutine = ShowPlayersCoroutine( players );
			StartCoroutine( m_showCoroutine );

			RefreshTabs();
			RefreshPageNumbers();
			RefreshItemCountNumber();
			RefreshAllAcquireButton();
			ShowSearchPopup();
			ShowViewChangeButton();
		}

		/// <summary>
		/// モデルからの装備情報更新通知を受け、装備の再描画を実施する
		/// </summary>
		public override void ShowAccessories ( DeliveryBoxInventoryItemData[] _accessories )
		{
			InterruptListShowing();

			m_showCoroutine = ShowAccessoriesCoroutine( _accessories );
			StartCoroutine( m_showCoroutine );

			RefreshTabs();
			RefreshPageNumbers();
			RefreshItemCountNumber();
			RefreshAllAcquireButton();
			ShowSearchPopup();
			ShowViewChangeButton();
		}

		/// <summary>
		/// モデルからのメダル情報更新通知を受け、メダルの再描画を実施する
		/// </summary>
		public override void ShowMedals ( DeliveryBoxInventoryItemData[] _medals )
		{
			InterruptListShowing();

			m_showCoroutine = ShowMedalsCoroutine( _medals );
			StartCoroutine( m_showCoroutine );

			// In the medal tab there is no filter and no switch to history from this screen.
			m_searchPopup.gameObject.SetActive( false );
			m_viewChangeButton.isEnabled = false;

			RefreshTabs();
			RefreshPageNumbers();
			RefreshItemCountNumber();
			RefreshAllAcquireButton();
		}

		/// <summary>
		/// Re-arranges the rows and shows the empty label when the model's ItemCount is zero or
		/// less. It reads the model, not the rows built so far, so the label is right even
		/// mid-build.
		/// </summary>
		void RefreshList ()
		{
			ListAdapter.ArrangeListItems();
			ListAdapter.SetNoItemsLabel( Model.CurrentViewList.ItemCount <= 0, Model.CurrentViewList.NoItemsText );
		}

		/// <summary>
		/// （リスト用）アイテム一覧表示ルーチン
		/// </summary>
		IEnumerator ShowItemsCoroutine ( DeliveryBoxItemData[] items )
		{
			// Destroys the old rows, yields once, then adds one row per frame. For 20 items that
			// is 21 yields before the flag clears, which spreads the Instantiate cost over frames.
			m_listLoading = true;

			ListAdapter.DestroyList();
			RefreshList();
			yield return null;

			for( int i = 0; i < items.Length; i++ )
			{
				ListAdapter.AddDeliveryItem( items[i] );
				RefreshList();
				yield return null;
			}

			m_listLoading = false;
		}

		/// <summary>
		/// （リスト用）選手一覧表示ルーチン
		/// </summary>
		IEnumerator ShowPlayersCoroutine ( DeliveryBoxPlayerData[] players )
		{
			m_listLoading = true;

			ListAdapter.DestroyList();
			RefreshList();

			yield return null;

			for( int i = 0; i < players.Length; i++ )
			{
				ListAdapter.AddDeliveryPlayer( players[i] );
				RefreshList();
				yield return null;
			}

			m_listLoading = false;
		}

		/// <summary>
		/// （リスト用）装備一覧表示ルーチン
		/// </summary>
		IEnumerator ShowAccessoriesCoroutine ( DeliveryBoxInventoryItemData[] _accessories )
		{
			m_listLoading = true;

			ListAdapter.DestroyList();
			RefreshList();

			yield return null;

			for( int i = 0; i < _accessories.Length; i++ )
			{
				ListAdapter.AddDeliveryAccessory( _accessories[i] );
				RefreshList();
				yield return null;
			}

			m_listLoading = false;
		}

		/// <summary>
		/// （リスト用）メダル一覧表示ルーチン
		/// </summary>
		IEnumerator ShowMedalsCoroutine ( DeliveryBoxInventoryItemData[] _medals )
		{
			m_listLoading = true;

			ListAdapter.DestroyList();
			RefreshList();

			yield return null;

			for( int i = 0; i < _medals.Length; i++ )
			{
				// Medals arrive as DeliveryBoxInventoryItemData, the same type as accessories, and
				// are added through the accessory row method.
				ListAdapter.AddDeliveryAccessory( _medals[i] );
				RefreshList();
				yield return null;
			}

			m_listLoading = false;
		}

		/// <summary>
		/// モデル（のビューリスト）から通信終了通知を受け、処理中フラグを通信していないに切り替える
		/// </summary>
		void OnEndCommunication ()
		{
			Debug.Log( "<color=gray>OnEndCommunication</color>" );
			// Shared by all four view lists, so the end of any one list's communication clears the
			// flag.
			Model.IsCommunicating = false;
		}

		/// <summary>
		/// タブの再描画の制御を行う
		/// </summary>
		void RefreshTabs ()
		{
			TabButton tabButton = null;
			ViewListBasic viewList = null;

			// Each entry without a TabButton component is skipped.
			for( int i = 0; i < m_viewTypeTabList.Count; i++ )
			{
				tabButton = m_viewTypeTabList[i].GetComponent<TabButton>();
				if( tabButton == null ) { continue; }

				// Only the tab matching Model.CurrentTabType is selected; the setter redraws only
				// on change.
				tabButton.IsSelected = tabButton.Type == Model.CurrentTabType;

				viewList = Model.GetViewListOf( tabButton.Type );
				// The badge count is refreshed only for lists in the NotReceived view; in history
				// view the badge keeps its last value. The list is null for Unknown.
				if( ( viewList != null ) && ( viewList.ViewType == ViewType.NotReceived ) )
				{
					tabButton.BadgeNumber = viewList.TotalItemCount;
				}
			}
		}

		/// <summary>
		/// 項目種類切り替えパネル ［アイテム切り替えタブ］
		/// </summary>
		public void OnClickTab ()
		{
			// 選手かアイテムの別を簡単に変もできるのに加え、
			// Proj-S 側でもやもやした動きをしないように、
			// リスト表示の間の操作は受け付けないようにしておく。
			if( IsListLoading ) { return; }

			// UIButton.current is the button whose click is being handled, so one handler serves
			// every tab.
			UIButton button = UIButton.current;
			var tabType = button.GetComponent<TabButton>().Type;
			Debug.Log( "<color=gray>項目種類切り替え（" + tabType + "）</color>" );
			// The previous tab's view type is carried over, so switching tabs while in history
			// shows the new tab's history.
			Display( Model.CurrentViewList.ViewType, tabType );
		}

		/// <summary>
		/// アイテム数表示
		/// </summary>
		void RefreshItemCountNumber ()
		{
			// The text resource is used as a format string, with the current list's TotalItemCount
			// as its argument.
			m_itemCountLabel.text = string.Format( TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_NON_RECEPT" ), Model.CurrentViewList.TotalItemCount );
		}

		/// <summary>
		/// 一括受け取りボタンの更新を行う
		/// </summary>
		void RefreshAllAcquireButton ()
		{
			bool isEnabled = Model.CurrentViewList.IsAllGettingEnabled;
			m_allAcquireButton.isEnabled = isEnabled;
		}

		/// <summary>
		/// 一括受け取りボタン
		/// </summary>
		public void OnClickAllAcquire ()
		{
			Debug.Log( "<color=gray>一括受け取り</color>" );
			Model.CurrentViewList.CommunicateToAcquireAll();
		}

		/// <summary>
		/// 未受け取り／履歴切り替えボタンの更新を行う
		/// </summary>
		void RefreshViewChangeButton ()
		{
			string text = string.Empty;

			ViewType viewType = Model.CurrentViewList.ViewType;
			// Label and icon describe nextViewType, which is what a click on the button leads to.
			ViewType nextViewType = viewType.GetSwitchNextViewType();

			text = TextDataManagerBase<TextResources>.Change( nextViewType.GetTextResourceKey() );

			// テキスト更新
			var label = m_viewChangeButton.GetComponentInChildren<UILabel>();
			// A missing label or icon, or a view type without a sprite attribute, is skipped.
			if( label != null )
			{
				label.text = text;
			}

			// スプライト更新
			var spriteAttr = nextViewType.GetSpriteAttribute();
			var icon = m_viewChangeButton.gameObject.SearchComponentInChildren<UISprite>( "Icon" );
			if( ( icon != null ) && ( spriteAttr != null ) )
			{
				icon.spriteName = spriteAttr.SpriteName;
			}
		}

		/// <summary>
		/// 未受け取り／履歴切り替えボタン
		/// </summary>
		public void OnClickViewChange ()
		{
			// Any view type other than the two below switches to NotReceived.
			ViewType nextViewType = ViewType.NotReceived;

			switch( Model.CurrentViewList.ViewType )
			{
				case ViewType.NotReceived: {
					nextViewType = ViewType.ReceivedHistory;
				} break;

				case ViewType.ReceivedHistory: {
					nextViewType = ViewType.NotReceived;
				} break;
			}

			Debug.Log( "<color=gray>項目一覧内容切り替え（" + nextViewType + "）</color>" );
			// The tab is kept; only the view type changes.
			Display( nextViewType, Model.CurrentTabType );
		}

		/// <summary>
		/// 未受け取り／履歴切り替えボタンの表示制御を行う
		/// </summary>
		void ShowViewChangeButton ()
		{
			m_viewChangeButton.isEnabled = true;
		}

		/// <summary>
		/// 検索ポップアップリストの更新を行う
		/// </summary>
		void RefreshSearchPopup ()
		{
			var filterTypeNames = Model.CurrentViewList.GetFilterTypeNames();
			// Cleared first, so a list with no filter names leaves the popup empty.
			m_searchPopup.items.Clear();

			if( 0 < filterTypeNames.Count )
			{
				m_searchPopup.items.AddRange( filterTypeNames );
				// FilterValue is used as an index into the names, so it must lie between 0 and
				// Count − 1.
				m_searchPopup.value = filterTypeNames[ Model.CurrentViewList.FilterValue ];
			}

			// Both side sprites get the same height. With fontSize 20 and 5 names that is 23 × 5 +
			// 60 = 175; with no names it is 60.
			m_searchPopup.m_SpriteLSize.y = m_searchPopup.m_SpriteRSize.y = (m_searchPopup.fontSize + 3) * filterTypeNames.Count + 60;
		}

		/// <summary>
		/// 表示項目種類フィルタリング ［検索ドロップダウンリスト］
		/// </summary>
		public void OnClickSearch ()
		{
			if( Model == null ) { return; }

			Debug.Log( "<color=gray>検索</color>" );
			var popupList = CTPopupList.current;
			// The filter is set from the selected display string, not from an index.
			Model.CurrentViewList.SetFilter( popupList.value );
		}

		/// <summary>
		/// 検索ポップアップリストの表示制御を行う
		/// </summary>
		void ShowSearchPopup ()
		{
			m_searchPopup.gameObject.SetActive( true );
		}

		#endregion ビュー初期化


		#region ページ操作
		[Header("★ ページ操作")]
		[SerializeField, Tooltip("【必須】")]
		UILabel m_pageLabel;

		[SerializeField, Tooltip("【必須】次ページボタン")]
		UIButton m_nextPageButton;

		[SerializeField, Tooltip("【必須】前ページボタン")]
		UIButton m_previousPageButton;

		[SerializeField, Tooltip("【必須】最初のページボタン")]
		UIButton m_firstPageButton;

		[SerializeField, Tooltip("【必須】最後のページボタン")]
		UIButton m_lastPageButton;


		/// <summary>
		/// ページ番号表示
		/// </summary>
		void RefreshPageNumbers ()
		{
			int pageNumber = Model.CurrentViewList.CurrentPageIndex + 1; // 表示上のページ番号であり、内部的なページ番号はpageNumber-1
			// At least 1, so an empty list shows page 1 of 1 rather than 1 of 0.
			int pageNumberMax = Mathf.Max( 1, Model.CurrentViewList.TotalPageCount );
			m_pageLabel.text = string.Format( TextDataManagerBase<TextResources>.Change( "DELIVERYBOX_PAGECOUNT" ), pageNumber, pageNumberMax );

			// Last page follows next, and first page follows previous: on page 1 both back buttons
			// are off.
			m_nextPageButton.isEnabled = Model.CurrentViewList.IsNextPageEnabled;
			m_lastPageButton.isEnabled = Model.CurrentViewList.IsNextPageEnabled;
			m_previousPageButton.isEnabled = Model.CurrentViewList.IsPreviousPageEnabled;
			m_firstPageButton.isEnabled = Model.CurrentViewList.IsPreviousPageEnabled;
		}

		/// <summary>
		/// 次ページボタン
		/// </summary>
		public void ShowNextPage ()
		{
			// Guarded because the handler can be reached while the button is disabled. Display
			// repeats the same tab and view type, so the search popup is not rebuilt.
			if( !Model.CurrentViewList.IsNextPageEnabled ) { return; }

			Model.CurrentViewList.CurrentPageIndex++;
			RefreshPageNumbers();
			Display( Model.CurrentViewList.ViewType, Model.CurrentTabType );
		}

		/// <summary>
		/// 前ページボタン
		/// </summary>
		public void ShowPreviousPage ()
		{
			if( !Model.CurrentViewList.IsPreviousPageEnabled ) { return; }

			Model.CurrentViewList.CurrentPageIndex--;
			RefreshPageNumbers();
			Display( Model.CurrentViewList.ViewType, Model.CurrentTabType );
		}

		/// <summary>
		/// 最初のページボタン
		/// </summary>
		public void ShowFirstPage ()
		{
			// Uses the previous-page rule, so on page 1 this does nothing.
			if( !Model.CurrentViewList.IsPreviousPageEnabled ) { return; }

			Model.CurrentViewList.CurrentPageIndex = 0;
			RefreshPageNumbers();
			Display( Model.CurrentViewList.ViewType, Model.CurrentTabType );
		}

		/// <summary>
		/// 最後のページボタン
		/// </summary>
		public void ShowLastPage ()
		{
			if( !Model.CurrentViewList.IsNextPageEnabled ) { return; }

			// Zero-based: with 5 pages the index becomes 4.
			Model.CurrentViewList.CurrentPageIndex = Model.CurrentViewList.TotalPageCount - 1;
			RefreshPageNumbers();
			Display( Model.CurrentViewList.ViewType, Model.CurrentTabType );
		}

		#endregion ページ操作

		#region UIアニメーション
		void SetupToBeginUIAnimation ()
		{
			// 左にMainPanelのwidthの分移動させた位置へ、最初にこの画面を移動させる
			Vector3 destPosition = Vector3.left * MainPanel.width;
			// A duration of 0 places the screen off to the left at once; RunBeginUIAnimation later
			// slides it back to zero.
			float duration = 0.0f;
			TweenUtils.MoveTo( this, destPosition, duration );

			// SearchPopupの親であるパネルを取得してMainPanelと同様の左にwidthの分移動させる
			UIPanel panel = m_searchPopup.GetComponentInParent<UIPanel>();
			// The search popup sits under its own panel, so that panel is moved separately by its
			// own width.
			TweenUtils.MoveTo( panel, Vector3.left * panel.width, duration );
		}

		/// <summary>
		/// 表示後、アニメーション開始
		/// </summary>
		public void RunBeginUIAnimation ()
		{
			// アニメーション後にアイテムボックス画面を移動させる位置
			Vector3 destPosition = Vector3.zero;
			// Both the screen and the popup panel ease to the origin over the same 0.5 s, so they
			// move together.
			float duration = 0.5f;
			UITweener.Method method = UITweener.Method.EaseOut;
			TweenUtils.MoveTo( this, destPosition, duration, method );

			// SearchPopupも合わせて移動
			UIPanel panel = m_searchPopup.GetComponentInParent<UIPanel>();
			TweenUtils.MoveTo( panel, Vector3.zero, duration, method );
		}

		#endregion
	}
}
