/*
 * Controls the paging, title and switch button of a history window that toggles between two kinds
 * of history. A ViewData holding PageNum and PageMax is kept for each view type and looked up by
 * the enum's integer value. SetHistoryPage derives the page count from an item count, and the page
 * buttons move PageNum. RefreshPageInformations then updates the label and button states and
 * raises PageInfoChanged so listeners can load that page. Setting CurrentViewType refreshes the
 * title and switch-button text. Start must run before any paging call, because it creates the
 * ViewData instances.
 */
using System;
using UnityEngine;
using Utility = Network.Utility;

namespace Shop{
	/// <summary>
	/// 購入とプレゼントの履歴を管理するクラス.
	/// </summary>
	public class History : MonoBehaviour{
		public delegate void PageInfoChangedDelegate( History sender, HistoryViewType viewType );
		/// <summary>
		/// Raised only from RefreshPageInformations, after PageNum has changed. SetHistoryPage does
		/// not raise it.
		/// </summary>
		public event PageInfoChangedDelegate PageInfoChanged;
		protected virtual void OnPageInfoChanged( HistoryViewType viewType ){
			if( this.PageInfoChanged != null ){
				this.PageInfoChanged( this, viewType );
			}
		}

		/// <summary>
		/// The setter refreshes the title and switch button but not the page information;
		/// SwitchList does that as a separate step.
		/// </summary>
		public HistoryViewType CurrentViewType{
			get{
				Debug.Log( "CurrentViewType: " + this.m_viewType + " (" + (int)(this.m_viewType) + ")" );
				return this.m_viewType;
			}
			set{
				this.m_viewType = value;
				this.RefreshTitle();
				this.RefreshSwitchButton();
			}
		}

		/// <summary>
		/// These indexes are passed to GetTextResourceKey to pick either the title text or the
		/// switch-button text of a view type.
		/// </summary>
		public const int ViewTypeTextResourceIndexTitle = 0;
		public const int ViewTypeTextResourceIndexSwitchButton = 1;
		public const int MaxViewType = 2;
		/// <summary>
		/// Number of history entries per page, used for the page count.
		/// </summary>
		private const int DRAW_LIST_MAX = 20;

		[SerializeField]
		[Header( "--- History Window UI ---" )]
        private UILabel		m_TitleLabel;		// タイトル

		[SerializeField]
		private UILabel		m_PagesLabel;		// "1/3"
		
		[SerializeField]
		private UILabel		m_AllHitoryLabel;	// "全??件"
		
		[SerializeField]
		private UILabel		m_NonHistory;
		
		[SerializeField]
		private UIButton	m_SwitchButton;		// 消費アイテム/IAP　切替ボタン

		[SerializeField]
		[Header( "--- Page Control Buttons ---" )]
		private UIButton	m_toFirstPageButton;	// |<
		
		[SerializeField]
		private UIButton	m_toLastPageButton;		// >|

		[SerializeField]
		private UIButton	m_previousPageButton;	// <	
		
		[SerializeField]
		private UIButton	m_nextPageButton;	// >	

		[SerializeField]
		private UIEventListener	m_leftArrowEvent;
		
		[SerializeField]
		private UISprite	m_leftArrow;	// 左矢印
		
		[SerializeField]
		private UIEventListener	m_rightArrowEvent;
		
		[SerializeField]
		private UISprite	m_rightArrow;	// 右矢印

		[Serializable]
		public class ViewData{
			public int PageNum = 1;
			public int PageMax = 1;

			public override string ToString(){
				return Utility.ToDefaultString( this );
			}
		}
		/// <summary>
		/// Two slots, indexed by (int)viewType, so the view types in use must cast to 0 or 1. The
		/// entries stay null until Start fills them.
		/// </summary>
		private ViewData[] m_viewDatas = new ViewData[2];

		[Tooltip("表示されている履歴の種類を表します。")]
		[SerializeField]
		private HistoryViewType m_viewType = HistoryViewType.None;

		[Tooltip("はじめに表示する履歴の種類を指定します。")]
		[SerializeField]
		private HistoryViewType m_initialViewType = HistoryViewType.None;


		void Start(){
			// 必要な分のViewDataクラスを生成しておく。
			for( int i = 0; i < this.m_viewDatas.Length; i++ ){
				this.m_viewDatas[i] = new ViewData();
			}
			this.m_leftArrowEvent.onPress  += this.OnPressLeftArrow;
			this.m_rightArrowEvent.onPress += this.OnPressRightArrow;
			// Assigned through the property so that the title and switch button are filled once
			// the ViewData slots exist.
			this.CurrentViewType = this.m_initialViewType;
		}

		void OnDestroy(){
			this.m_leftArrowEvent.onPress  -= this.OnPressLeftArrow;
			this.m_rightArrowEvent.onPress -= this.OnPressRightArrow;
		}

		/// <summary>
		/// 表示する履歴の種類を切り替えます。
		/// </summary>
		public void SwitchList()
		{
			// Toggles between the two types. Any type other than ConsumableItems, including None,
			// switches to ConsumableItems.
			this.CurrentViewType = History.GetNextViewTypeOf( this.CurrentViewType );
			RefreshPageInformations();
		}

		/// <summary>
		/// 最大ページ数を更新します。
		/// </summary>
		public void SetHistoryPage( int _itemCount, int _currentPageNumber ){
			Debug.Log( "SetHistoryPage: itemCount: " + _itemCount + ", currentPageNumber: " + _currentPageNumber );
			var	viewData = this.GetViewData( this.CurrentViewType );

			// Ceiling division: 45 items give 45 / 20 = 2 plus 1 for the remainder 5, so 3 pages;
			// 40 items give exactly 2; 0 items give 0, which is clamped to 1 below.
			viewData.PageMax = (_itemCount / DRAW_LIST_MAX) + ((_itemCount % DRAW_LIST_MAX) > 0 ? 1 : 0);
			viewData.PageNum = _currentPageNumber;
			this.m_NonHistory.gameObject.SetActive( false );
			if( viewData.PageMax <= 0 ){
				viewData.PageMax = 1;
			}
			// A page number of zero or less is how an empty history is signalled. The page is
			// clamped to 1 and the "no history" label is shown.
			if( viewData.PageNum <= 0 ){
				viewData.PageNum = 1;
				this.m_NonHistory.gameObject.SetActive( true );
			}
			this.ChangePageButtonEnable( viewData );
			// Formats the caller's raw _currentPageNumber rather than the clamped PageNum, so an
			// empty history shows 0 as the current page.
			this.m_PagesLabel.text   = string.Format( DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "DELIVERYBOX_PAGECOUNT" ),
			                                         _currentPageNumber,
			                                         viewData.PageMax );
			this.m_AllHitoryLabel.text = string.Format( "{0:N0} {1}", _itemCount, 
			                                           DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_HISTORY_NUMBER" ) );

			Debug.Log( this.m_PagesLabel.text + ", " + this.m_AllHitoryLabel.text );
		}

		/// <summary>
		/// 指定された履歴の種類に対してのページング情報を取得します。
		/// </summary>
		public ViewData GetViewData( HistoryViewType viewType ){
			// A view type whose integer value is outside 0 to 1 throws IndexOutOfRangeException.
			return this.m_viewDatas[(int)viewType];
		}

		/// <summary>
		/// 履歴の最初のページへジャンプします。
		/// </summary>
		public void OnClickHistoryStartPage(){
			ViewData	viewData = this.GetViewData( this.CurrentViewType );
			Debug.Log( viewData );
			// Already on the first page: nothing changes and no event is raised.
			if( viewData.PageNum <= 1 ){ return; }

			viewData.PageNum = 1;
			this.RefreshPageInformations();
		}

		/// <summary>
		/// 履歴の最後のページへジャンプします。
		/// </summary>
		public void OnClickHistoryEndPage(){
			ViewData	viewData = this.GetViewData( this.CurrentViewType );
			if( viewData.PageNum >= viewData.PageMax ){ return; }

			viewData.PageNum = viewData.PageMax;
			this.RefreshPageInformations();
		}

		/// <summary>
		/// 履歴を1ページ戻します。
		/// </summary>
		public void OnClickHistoryLeft(){
			ViewData	viewData = this.GetViewData( this.CurrentViewType );
			Debug.Log( viewData );
			if( viewData.PageNum <= 1 ){ return; }

			viewData.PageNum--;
			this.RefreshPageInformations();
		}

		/// <summary>
		/// 履歴を1ページ進めます。
		/// </summary>
		public void OnClickHistoryRight(){
			ViewData	viewData = this.GetViewData( this.CurrentViewType );
			Debug.Log( viewData );
			if( viewData.PageNum >= viewData.PageMax ){ return; }

			viewData.PageNum++;
			this.RefreshPageInformations();
		}

		/// <summary>
		/// 現在表示されているページ情報を更新して表示します。
		/// </summary>
		private void RefreshPageInformations(){
			ViewData	viewData = this.GetViewData( this.CurrentViewType );
			Debug.Log( viewData );
			this.m_PagesLabel.text = string.Format( DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "DELIVERYBOX_PAGECOUNT" ), viewData.PageNum, viewData.PageMax );
			this.ChangePageButtonEnable( viewData );
			// Raised last so that listeners read the already updated PageNum and labels.
			this.OnPageInfoChanged( this.CurrentViewType );
		}

		private void ChangePageButtonEnable( ViewData in_viewData ){
			bool	isEnable;

			// 先頭ページボタン
			if( this.m_toFirstPageButton != null ){
				// The first and previous buttons are enabled only when PageNum > 1, and the last
				// and next buttons only when PageNum < PageMax, so with a single page all four are
				// disabled.
				isEnable = 1 < in_viewData.PageNum;
				// Only the first and last buttons also tint their child widgets (white when
				// enabled, 50% grey when disabled); the previous and next buttons only toggle
				// isEnabled.
				this.ChangeColor( this.m_toFirstPageButton.GetComponentsInChildren<UIWidget>(), isEnable );
				this.m_toFirstPageButton.isEnabled = isEnable;
			}

			// 最終ページボタン
			if( this.m_toLastPageButton != null ){
				isEnable = in_viewData.PageNum < in_viewData.PageMax;
				this.ChangeColor( this.m_toLastPageButton.GetComponentsInChildren<UIWidget>(), isEnable );
				this.m_toLastPageButton.isEnabled = isEnable;
			}

			if( this.m_previousPageButton != null ){
				this.m_previousPageButton.isEnabled = ( 1 < in_viewData.PageNum );
			}
			if( this.m_nextPageButton != null  ){
				this.m_nextPageButton.isEnabled = in_viewData.PageNum < in_viewData.PageMax;
			}
		}

		private void ChangeColor( UIWidget[] in_widgetArray, bool in_isEnable ){
			foreach( var widget in in_widgetArray ){
				widget.color = in_isEnable ? new Color( 1f, 1f, 1f ): new Color( 0.5f, 0.5f, 0.5f );
			}
		}

		/// <summary>
		/// 左が押された時のアニメーションを表示する。
		/// </summary>
		public void OnPressLeftArrow(GameObject in_go, bool in_isPress)
		{
			// Shows the glowing sprite while the arrow is held and restores the normal sprite on
			// release.
			m_leftArrow.spriteName = in_isPress ? "arrow1_ glow" : "arrow1";
		}
		
		/// <summary>
		/// 右が押された時のアニメーションを表示する。
		/// </summary>
		public void OnPressRightArrow(GameObject in_go, bool in_isPress)
		{
			m_rightArrow.spriteName = in_isPress ? "arrow1_ glow" : "arrow1";
		}

		/// <summary>
		/// タイトルを更新します。
		/// </summary>
		public void RefreshTitle(){
			if( this.m_TitleLabel != null ){
				// The text key is read for the current view type at the title index and then
				// resolved through the text resources.
				string textResourceKey = TextResourceKeyAttributeExtension.GetTextResourceKey( this.CurrentViewType, History.ViewTypeTextResourceIndexTitle );
				this.m_TitleLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( textResourceKey );
			}
		}

		/// <summary>
		/// 切り替えボタンを更新します。
		/// </summary>
		public void RefreshSwitchButton(){
			if( this.m_SwitchButton != null ){
				var targetLabel = this.m_SwitchButton.GetComponentInChildren<UILabel>();
				if( targetLabel != null ){
					// The button is labelled with the type it would switch to, not the one
					// currently shown.
					var nextViewType = History.GetNextViewTypeOf( this.CurrentViewType );
					string textResourceKey = TextResourceKeyAttributeExtension.GetTextResourceKey( nextViewType, History.ViewTypeTextResourceIndexSwitchButton );
					targetLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( textResourceKey );
				}
			}
		}

		public static HistoryViewType GetNextViewTypeOf( HistoryViewType viewType )
		{
			switch( viewType ){
			case HistoryViewType.ConsumableItems:
				return HistoryViewType.InAppPurchaseItems;

			default:
				return HistoryViewType.ConsumableItems;
			}
		}
	};
}
