/*
 * Runs the raid ranking screen. Setup opens the top-ranking tab, and each tab click activates one
 * of four sub-views, which then loads its own data for the selected raid group. While the current
 * sub-view reports IsBusy, tab clicks and Back are ignored. DispUserTeamInfo sends a user lookup
 * and points the global back callback at ExitFromOtherUserInfo. On success it builds an owner
 * detail panel over a hidden top group; on failure an error dialog leads to the same exit.
 * ExitFromOtherUserInfo removes the panel and restores the saved back callback, and
 * m_dispOwnerDetail blocks a second lookup until then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using DataBase;

/**
	@brief	レイドランキング画面
 */

public class RaidRankingView : MatchViewBase
{
	/// <summary>
	/// Setup resets m_lastMyRank to -1 and m_lastCountPerPage to 100 each time the screen opens;
	/// m_lastMyRaidPoint is not reset there, and none of the three is read in this class.
	/// </summary>
	public int m_lastMyRank { get; set; }
	public long m_lastMyRaidPoint { get; set; }
	public int m_lastCountPerPage { get; set; }

	/// <summary>
	/// Hidden while an owner detail panel is shown and shown again by ExitFromOtherUserInfo.
	/// </summary>
	[SerializeField] private GameObject m_groupTop;
	
	// 上位ランキング表示用ビュー
	[Header("--- 各タブ ---")]
	[SerializeField] private RaidRankingTabButton m_tabTopRank;
	
	// 自己ランキング表示用ビュー
	[SerializeField] private RaidRankingTabButton m_tabMyRank;
	
	// 報酬一覧表示用ビュー
	[SerializeField] private RaidRankingTabButton m_tabAward;
	
	// ミッション一覧表示用ビュー
	[SerializeField] private RaidRankingTabButton m_tabMission;

	// タブによって切り替わるサブビュー.
	[Header("--- タブによって切り替わるサブビュー ---")]
	[SerializeField] private RaidRankingSubViewRanking m_subViewTopRank;
	/// <summary>
	/// Same sub-view type as the top-rank view, but a separate instance used for the player's own
	/// ranking.
	/// </summary>
	[SerializeField] private RaidRankingSubViewRanking m_subViewMyRank;
	[SerializeField] private RaidRankingSubViewAward m_subViewAward;
	[SerializeField] private RaidRankingSubViewMission m_subViewMission;
	
	// 現在選択中のビュー
	RaidRankingSubView m_currentSubView;
	
	//------------------------------------------------------------
	// オーナー詳細の表示関連.
	//------------------------------------------------------------
	// オーナー詳細のプレハブ.
	[Header("--- オーナー詳細関連 ---")]
	[SerializeField] private GameObject m_ownerDetailPrefab = null;
	
	// オーナー詳細の親.
	[SerializeField] private GameObject m_ownerDetailParent = null;
	
	// オーナー詳細表示オブジェクト.
	private GameObject m_ownerDetail = null;
	
	// オーナー詳細を表示中か.
	private bool m_dispOwnerDetail = false;
	
	// 通信中の処理への割り込みを避けるため、一旦、戻るボタンっぽいコールバックを退避しておく用.
	private Action m_backupBackButtonCallback = null;
	//------------------------------------------------------------
	
	public override IEnumerator Setup()
	{
		// nullを避けるために適当な値を入れておく.
		m_lastMyRank = -1;
		m_lastCountPerPage = 100;
		
		// The screen always opens on the top-ranking tab, which also activates that sub-view and
		// starts its setup.
		ChangeView(RaidRankingTabButton.TabType.TopRanking);
		
		// A single yield is enough because ChangeView starts the sub-view's setup as a separate
		// coroutine, so Setup does not wait for that loading to finish.
		yield return true;
	}
	
	/// <summary>
	/// The bool test on m_currentSubView uses Unity's object check, which is false both for null
	/// and for a destroyed object.
	/// </summary>
	public override void Back()
	{
		// サブビューが通信中の場合は戻らない.
		if( m_currentSubView && m_currentSubView.IsBusy )
		{
			return;
		}
		
		scene.PrevView<MatchDetailView>();
	}
	
	/// 表示切替
	private void ChangeView( RaidRankingTabButton.TabType type )
	{
		// 現在のビューは非アクティブに.
		if( m_currentSubView != null )
		{
			// The old sub-view is deactivated first so that at most one is active. Clicking the
			// tab that is already selected deactivates that view, reactivates it and runs its
			// Setup again.
			m_currentSubView.gameObject.SetActive(false);
			m_currentSubView = null;
		}
		
		// 表示前の色を一応全部初期化しておく.
		m_tabTopRank.IsSelected = false;
		m_tabMyRank.IsSelected = false;
		m_tabAward.IsSelected = false;
		m_tabMission.IsSelected = false;
		
		// サーバコンフィグでON・OFF.
		if( ManagerBase<GameConstants, GameConstantData>.Get( "RAID_POINT_VISIBLE_FLAG" ).intValue != 0 )
		{
			// Any non-zero value of the constant shows the mission tab and zero hides it, and this
			// is checked again on every tab change.
			m_tabMission.gameObject.SetActive(true);
		}
		else
		{
			m_tabMission.gameObject.SetActive(false);
		}
		
		// 渡されたパラメータに合わせて切り替え.
		int raidGroupId = -1;
		
		// If SelectGroup is null, the error is only logged and the sub-view's Setup still receives
		// -1 as the group id.
		MatchGroupData matchGroupData = scene.SelectGroup;
		
		if( matchGroupData != null )
		{
			raidGroupId = matchGroupData.group_id;
		}
		else
		{
			Debug.LogError( "レイドグループIDの取得に失敗しました" );
		}
		
		Debug.Log( "ChangeView - RaidGroupId = " + raidGroupId );
		
		switch( type )
		{
			case RaidRankingTabButton.TabType.TopRanking:
				// 上位ランキング表示用ビュー
				m_currentSubView = m_subViewTopRank;
				
				m_tabTopRank.IsSelected = true;
				break;
			case RaidRankingTabButton.TabType.MyRanking:
				// 自己ランキング表示用ビュー
				m_currentSubView = m_subViewMyRank;
				
				m_tabMyRank.IsSelected = true;
				break;
			case RaidRankingTabButton.TabType.Award:
				// 報酬一覧表示用ビュー
				m_currentSubView = m_subViewAward;
				
				m_tabAward.IsSelected = true;
				break;
			case RaidRankingTabButton.TabType.Mission:
				// ミッション一覧表示用ビュー
				m_currentSubView = m_subViewMission;
				
				m_tabMission.IsSelected = true;
				break;
			// An unknown type leaves m_currentSubView null, so no sub-view is shown and every tab
			// stays deselected.
			default:
				Debug.LogError( "不正なビュータイプ : " + type );
				break;
		}
		
		if( m_currentSubView != null )
		{
			m_currentSubView.gameObject.SetActive(true);
			// The sub-view loads its data for raidGroupId in this coroutine, and the IsBusy checks
			// in Back and OnClickTab guard against interrupting that loading.
			StartCoroutine( m_currentSubView.Setup(raidGroupId) );
		}
	}
	
	// タブがクリックされたら.
	public void OnClickTab()
	{
		// サブビューが通信中の場合は、タブを切り替えない.
		if( m_currentSubView && m_currentSubView.IsBusy )
		{
			return;
		}
		
		// UIButton.current is the button whose click is being handled, so this method only works
		// as a button's click handler, and that button must carry a RaidRankingTabButton.
		UIButton btn = UIButton.current;
		RaidRankingTabButton.TabType type = btn.GetComponent<RaidRankingTabButton>().Type;
		
		ChangeView(type);
	}
	
	// ランキング、詳細表示で指定されたユーザーのユーザー情報を表示する.
	public void DispUserTeamInfo( int userId )
	{
		// Once set, this flag makes further calls do nothing until ExitFromOtherUserInfo clears
		// it.
		if( !m_dispOwnerDetail )
		{
			m_dispOwnerDetail = true;
			
			// The error path calls DestroyForceObj directly, while the success path passes that
			// call to OwnerDetail.Init.
			LoadingManager.Instance.ShortLoadingDraw( true );
			
			// The current back callback is saved and replaced so that pressing back closes the
			// detail instead of leaving the screen. ExitFromOtherUserInfo puts the saved callback
			// back.
			m_backupBackButtonCallback = ( Singleton<GrandMenuManager>.Instance.BackCallback );
			Singleton<GrandMenuManager>.Instance.BackCallback = ExitFromOtherUserInfo;
			
			new MessageUserGetOther( CallbackMessageGetOtherSuccess, CallbackMessageGetOtherError ) { UserId = userId }.Send();
		}
	}
	
	// ユーザー情報取得成功.
	public bool CallbackMessageGetOtherSuccess( Message message )
	{
		// For a null message or one of another type, no panel is built, but the method still
		// returns true.
		if( message != null )
		{
			MessageUserGetOther msg = message as MessageUserGetOther;
			
			if( msg != null )
			{
				// トップは隠す.
				m_groupTop.SetActive( false );
				
				// オーナー詳細表示オブジェクト.
				if( m_ownerDetail != null )
				{
					// Any earlier panel is destroyed so that only one exists at a time.
					GameObject.Destroy( m_ownerDetail );
					m_ownerDetail = null;
				}
				
				m_ownerDetail = GameObject.Instantiate( m_ownerDetailPrefab ) as GameObject;
				// Setting transform.parent keeps the world position, so the local position and
				// scale are reset next to place the panel at the parent's origin at unit scale.
				m_ownerDetail.transform.parent = m_ownerDetailParent.transform;
				m_ownerDetail.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				m_ownerDetail.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				
				// 初期化.
				OwnerDetail ownerDetail = m_ownerDetail.GetComponent<OwnerDetail>();
				
				// フレンドボタンの位置を上に移動する.
				ownerDetail.AdjustFriendGroupY( -20.0f );
				
				// フレンド申請ボタンは非表示.
				ownerDetail.Init(
					msg.User,
					null,
					() => LoadingManager.Instance.DestroyForceObj(),
					false,
					false
				);
			}
		}
		
		return true;
	}
	
	// ユーザー情報取得失敗.
	public bool CallbackMessageGetOtherError( Message message, ErrorType error, StatusCode status )
	{
		// After the loading display is removed, a one-button dialog appears. Its button closes the
		// dialog and runs the same exit as the back button, which restores the top group and the
		// back callback.
		LoadingManager.Instance.DestroyForceObj();
		
		SimpleDialogManager.Instance.PopUp(
			DialogParam.BUTTON_NUM.ONE,
			TextDataManagerBase<TextResources>.Change( "COMMON_ERROR_MESSAGE" ),
			() =>
			{
				SimpleDialogManager.Instance.Exit();
				ExitFromOtherUserInfo();
			},
			null
		);
		
		return true;
	}
	
	// 他人のユーザー情報から抜ける.
	public void ExitFromOtherUserInfo()
	{
		// This exit also works when no panel was built, as on the error path.
		if( m_ownerDetail != null )
		{
			GameObject.Destroy( m_ownerDetail );
			m_ownerDetail = null;
		}
		
		m_groupTop.SetActive( true );
		
		m_dispOwnerDetail = false;
		
		// Restores the callback that DispUserTeamInfo saved.
		Singleton<GrandMenuManager>.Instance.BackCallback = m_backupBackButtonCallback;
	}
}
