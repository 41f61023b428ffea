/*
 * Runs an NGUI carousel of team logo buttons that scrolls horizontally or vertically, taking its
 * direction from the scroll view. Init fills m_useOriginalTeamId with one conference's teams, and
 * InitAllTeam fills it with a given ID list. Both then call InitCommon, which reuses or
 * instantiates one logo button per list slot, names each "logo_<slot>", removes slots whose team
 * is no longer listed, builds the center and side rects, and resets the scroll. Once m_isRun is
 * set, Update restyles every logo each frame by the rect it lies in, takes the selected slot from
 * the centered logo's name, and reports changes before Moving advances any step animation started
 * by the left or right buttons. Kill or OnDestroy tears everything down, and Init must run again
 * before use.
 */
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Util;

public class SelectTeam : MonoBehaviour
{
	#region デリゲート
	/// <summary>
	/// Always invoked with the original team ID of the centered team, not a slot index: once from a
	/// click on the already centered logo and once from OnNameButton.
	/// </summary>
	public delegate void CallbackSelectTeamLogo ( int in_index );

	/// <summary>
	/// Receives the centered team's ID; playSe is false for the first report made by InitCommon and
	/// true when Update sees the centered slot change.
	/// </summary>
	public delegate void CallbackChangeTeamLogo ( int in_index , bool playSe );
	#endregion

	// 選択決定した時の動作
	private CallbackSelectTeamLogo m_decideCallback;

	// 値を変更した時の動作
	private CallbackChangeTeamLogo m_onChangedCallback;

	/// <summary>
	/// Each instance's child UISprite goes into m_TeamLogoDictionary, and that sprite's parent is
	/// treated as the button root, so the root must carry the UIButton and BoxCollider that
	/// InitCommon and ChangeTeamLogo use.
	/// </summary>
	[Header("---チームロゴ用のボタンプレハブ")]
	[SerializeField]private GameObject TeamLogoButtonPrefab;

	[Header("---スクロールオブジェクト")]
	[SerializeField]private GameObject ScrollView;

	/// <summary>
	/// Its itemSize sets both the distance of one left or right step and the size of each
	/// classification rect; the logo roots are reparented under it.
	/// </summary>
	[Header("---無限スクロール用コンポーネント")]
	[SerializeField]private UIWrapContent WrapContent;

	/// <summary>
	/// The Current* values are applied each frame to whichever logo lies in m_centerRect, together
	/// with alpha 1.
	/// </summary>
	[Header("---チームロゴ類の設定")]
	[SerializeField]private Vector2 CurrentIconScale = new Vector2( 1.0f , 1.0f ); 

	[SerializeField]private Vector2 CurrentIconCollidarSize = new Vector2( 220.0f , 220.0f ); 

	[SerializeField]private Vector2 CurrentIconPosOffset = new Vector2( 0.0f , 0.0f ); 

	/// <summary>
	/// Centered collider offset, applied on y when scrolling horizontally and on x when scrolling
	/// vertically.
	/// </summary>
	[SerializeField]private float CurrentIconCollidarCenterY = 35.0f;

	/// <summary>
	/// Passed to ChangeTeamLogo as its offset and used only in vertical mode, where it shifts the
	/// centered logo's x position.
	/// </summary>
	[SerializeField]private float CurrentIconOffset = 0.0f;

	/// <summary>
	/// Shifts all three rects along y, and only in vertical mode.
	/// </summary>
	[SerializeField]private float IconSelectedOffset = 0.0f;


	/// <summary>
	/// With the defaults 3, 2 and 1 the centered logo draws above its neighbors, and they draw
	/// above the rest.
	/// </summary>
	[SerializeField]private int CurrentIconDepth = 3;

	/// <summary>
	/// Used for logos in either side rect, which are drawn at alpha 0.6.
	/// </summary>
	[SerializeField]private Vector2 NeighborIconScale = new Vector2( 0.75f , 0.75f ); 

	[SerializeField]private Vector2 NeighborIconCollidarSize = new Vector2( 170.0f , 170.0f ); 

	[SerializeField]private int NeighborIconDepth = 2;

	/// <summary>
	/// Used for every logo outside all three rects, drawn at alpha 0.3.
	/// </summary>
	[SerializeField]private Vector2 OtherIconScale = new Vector2( 0.5f , 0.5f ); 

	[SerializeField]private Vector2 OtherIconCollidarSize = new Vector2( 130.0f , 130.0f ); 

	[SerializeField]private int OtherIconDepth = 1;

	// 無効核設定するとRepositionが呼ばれなくなる
	[SerializeField]private bool EnableReposition = true;


	// 縦スクロールかどうか
	private bool                m_verticalScroll = false;

	// ロゴ用のパネル
	private Dictionary<int, UISprite>  m_TeamLogoDictionary = new Dictionary<int, UISprite>();

	// 使用するチームID
	private List<int>                  m_useOriginalTeamId = new List<int>();

	// スクロールビューのパネル
	private UIPanel                    m_scrollViewPanel;

	/// <summary>
	/// Mirrors activeSelf rather than activeInHierarchy; the setter toggles the whole selector
	/// object.
	/// </summary>
	public bool Active
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive( value ); }
	}

	/// <summary>
	/// Gates Update: InitCommon sets it last and Kill clears it, so no per-frame work runs before
	/// setup or after teardown.
	/// </summary>
	private bool m_isRun = false;

	[Header("---チーム名")]
	[SerializeField]private UILabel TeamNameLabel;

	[Header("---画面下部のアイコン群")]
	[SerializeField]private NavigationIconCreator NavigationIcon;

	[Header("---ボタンの画像(黒い方)")]
	[SerializeField] private UISprite ButtonBackgroundSprite;

	[Header("---ボタンのコライダー")]
	[SerializeField] private BoxCollider ButtonCollider;

	/// <summary>
	/// Compared with conference_id when SetupOriginalTeamId builds its lists.
	/// </summary>
	private enum eConferenceType
	{
		EASTERN = 1 ,
		WESTERN = 2 , 
	}

	// チームが入るrect
	public  Rect m_centerRect;

	/// <summary>
	/// The cells one itemSize before and after the center; in vertical mode the left rect lies
	/// below the center and the right rect above it.
	/// </summary>
	public Rect m_leftSideRect;

	public Rect m_rightSideRect;

	// チームのボタンを押した時
	private Vector3 m_startPos;

	/// <summary>
	/// m_startPos and m_endPos are ScrollView local positions that Moving interpolates between; the
	/// button handlers and SetSelectedIndex write them.
	/// </summary>
	private Vector3 m_endPos;

	private bool m_isMoveing;

	/// <summary>
	/// Animation progress from 0 to 1; the button handlers reset it to 0 and Moving clamps it at 1.
	/// </summary>
	private float m_moveValue;

	/// <summary>
	/// Built lazily and never rebuilt once non-null; InitAllTeam makes the eastern and western
	/// fields share one list.
	/// </summary>
	private List<int> m_westernTeamList = null;

	private List<int> m_easternTeamList = null;

	// 東西チーム
	private UIButton EasternButton;

	private UIButton WesternButton;

	// 開始フレームだけで処理をする
	private bool isStart = false;

	/// <summary>
	/// Index into m_useOriginalTeamId of the centered logo, parsed in Update from the logo name
	/// "logo_&lt;index&gt;".
	/// </summary>
	private int m_selectIndex;

	/// <summary>
	/// While this drop-down is open the left and right buttons are ignored.
	/// </summary>
	[SerializeField] private DropDownList dropdownList;


	void Start(){
	}

	/*******************************************************
		Destroy
	********************************************************/
	void OnDestroy()
	{		
		// Passing true skips resetting the scroll panel while the object is being destroyed.
		Kill( true );
	}

	/*******************************************************
		辞書を削除
	********************************************************/
	void DictionaryDelete(){
		
		// ロゴの辞書を削除
		if ( m_TeamLogoDictionary != null ){

			// Keys are copied to an array and the loop bound equals its length, because nothing is
			// removed during the loop.
			var keys = m_TeamLogoDictionary.Keys;
	        var keyArray = new int[keys.Count];

	        // 生成されているチームが1以上対象
	        if ( m_TeamLogoDictionary.Count != 0 )
	        {
		        // Destroys each button root, meaning the sprite's parent that the prefab
		        // instantiated, not just the sprite.
		        keys.CopyTo(keyArray, 0); // ここの配列に何かを突っ込む

		        for ( int i = 0; i < m_TeamLogoDictionary.Count; i++ ){
		        	// 要素の有無を確認
		        	if ( m_TeamLogoDictionary.ContainsKey(keyArray[i]) == true ){
			        	// ロゴの要素を削除
			        	Destroy(m_TeamLogoDictionary[keyArray[i]].transform.parent.gameObject);
			        }
		        }
	        }

			m_TeamLogoDictionary.Clear();
			// The null dictionary is safe only because Kill then clears m_isRun; InitCommon
			// creates a new dictionary.
			m_TeamLogoDictionary = null;
	    }
	}

	/*******************************************************
		削除
	********************************************************/
	public void Kill( bool in_isDestory = false )
	{
		// Order: logos first, then navigation icons, the scroll reset and the ID list. Init and
		// InitAllTeam recreate the list when it is null.
		DictionaryDelete();

		// ナビゲーションの消去
		if ( NavigationIcon != null ){
			NavigationIcon.Kill();
		}

		// スクロールビューの初期化
		if ( in_isDestory == false && m_scrollViewPanel != null ) {
			// Position and clip offset are reset together; they are always set as a pair, the clip
			// offset being the negated position, so the clipped window stays in place.
			m_scrollViewPanel.transform.localPosition = new Vector3( 0.0f , 0.0f , 0.0f );
			m_scrollViewPanel.clipOffset              = new Vector2( 0.0f , 0.0f );
		}

		if( m_useOriginalTeamId != null ){
			m_useOriginalTeamId.Clear();
			m_useOriginalTeamId.TrimExcess();
			m_useOriginalTeamId = null;
		}

		// 実行しない
		m_isRun         = false;

		// 移動値の初期化
		m_moveValue     = 0.0f;
		m_isMoveing     = false;
	}

	/*******************************************************
		ロゴのゲームオブジェクト一覧を取得
	********************************************************/
	public List<GameObject> GetTeamLogoList(){
		// The roots come back in dictionary enumeration order, which need not match slot order.
		List<GameObject> ret_list = new List<GameObject>();

		foreach( UISprite logoSprite in m_TeamLogoDictionary.Values ){
			ret_list.Add(logoSprite.transform.parent.gameObject);
		}

		return ret_list;
	}

	/*******************************************************
		選択されているチームIDを取得
	********************************************************/
	public int GetSelectedTeamId()
	{
		// Valid only between an init call and Kill, since Kill sets the list to null.
		return m_useOriginalTeamId[m_selectIndex];
	}

	/*******************************************************
		Selectedのindexを指定する
	********************************************************/
	public void SetSelectedIndex(int index){

		// Jumps without animation by index * itemSize from the current position. With itemSize 150
		// and index 2 from x 0, x becomes 300 and clipOffset.x becomes -300. m_selectIndex updates
		// on the next Update, when a logo lands in m_centerRect.
		m_startPos = ScrollView.transform.localPosition;

		if ( m_verticalScroll == false ) {
			m_endPos = new Vector3( m_startPos.x + (index *  WrapContent.itemSize) , m_startPos.y , m_startPos.z );
		}
		else {
			m_endPos = new Vector3( m_startPos.x , m_startPos.y + (index * WrapContent.itemSize) , m_startPos.z );
		}

		// m_endPos is written but m_isMoveing stays false, so Moving does not animate this jump.
		if ( m_verticalScroll == false ){
			ScrollView.transform.localPosition     = new Vector3( m_endPos.x , m_startPos.y , m_startPos.z );
			m_scrollViewPanel.clipOffset           = new Vector2( -m_endPos.x , m_scrollViewPanel.clipOffset.y );
		}
		else {
			ScrollView.transform.localPosition = new Vector3( m_startPos.x , m_endPos.y , m_startPos.z );
			m_scrollViewPanel.clipOffset       = new Vector2( m_scrollViewPanel.clipOffset.x , -m_endPos.y );
		}


	}

	/*******************************************************
		Selectedのindexを取得
	********************************************************/
	public int GetSelectedIndex(){
		return m_selectIndex;
	}

	/*******************************************************
		西が押された時
	********************************************************/
	public void OnWesternClick() {

		// スプリングパネルの終了
		SpringPanel sp = this.ScrollView.GetComponent<SpringPanel>();
		// A still-running spring is redirected to the origin, the same point InitCommon resets the
		// panel to.
		if ( sp != null && sp.enabled )
		{
			sp.target = new Vector3( 0.0f , 0.0f , 0.0f );
		}

		// Reuses the stored callbacks, so an earlier Init or InitAllTeam call must have set them.
		this.Init(true,m_decideCallback,m_onChangedCallback);
	}	

	/*******************************************************
		東が押された時
	********************************************************/
	public void OnEasternClick() {

		// スプリングパネルの終了
		SpringPanel sp = this.ScrollView.GetComponent<SpringPanel>();
		if ( sp != null && sp.enabled )
		{
			sp.target = new Vector3( 0.0f , 0.0f , 0.0f );
		}

		this.Init(false,m_decideCallback,m_onChangedCallback);
	}

	/*******************************************************
		内部使用するチームIDを設定
	********************************************************/
	private void SetupOriginalTeamId(bool  in_isWestern){

		// 西カンファレンス
		if ( in_isWestern == true ) {
			// The list is built once per conference; later calls reuse it.
			if ( m_westernTeamList == null ) {
				// ソート用のリスト
				List<DataBase.OriginalTeamData> temp = new List<DataBase.OriginalTeamData>();

				m_westernTeamList = new List<int>();

				// Reads records in AllData order and stops at the first one whose original_team_id
				// is 31 or more, so any record after it is skipped even when its ID is lower.
				foreach( DataBase.OriginalTeamData data in ManagerBase<OriginalTeams,OriginalTeamData>.AllData ){
					if ( data.original_team_id >= 31 ) {
						break;
					}

					if ( data.conference_id == (int)eConferenceType.WESTERN ) {
						temp.Add(data);
					}
				}

				// ソートを設定
				temp.Sort( ( DataBase.OriginalTeamData a, DataBase.OriginalTeamData b ) => { return a.sequence - b.sequence; } );

				// After sorting by ascending sequence only the IDs are kept. List.Sort is not
				// stable, so the relative order of records with equal sequence is not guaranteed.
				foreach(DataBase.OriginalTeamData data in temp ){
					m_westernTeamList.Add(data.original_team_id);
				}


				
			}
		}
		// 東カンファレンス
		else {
			if ( m_easternTeamList == null ) {
				// ソート用のリスト
				List<DataBase.OriginalTeamData> temp = new List<DataBase.OriginalTeamData>();

				m_easternTeamList = new List<int>();

				foreach( DataBase.OriginalTeamData data in ManagerBase<OriginalTeams,OriginalTeamData>.AllData ){
					if ( data.original_team_id >= 31 ) {
						break;
					}

					if ( data.conference_id == (int)eConferenceType.EASTERN ) {
						temp.Add(data);
					}
				}

				// ソートを設定
				temp.Sort( ( DataBase.OriginalTeamData a, DataBase.OriginalTeamData b ) => { return a.sequence - b.sequence; } );

				foreach(DataBase.OriginalTeamData data in temp ){
					m_easternTeamList.Add(data.original_team_id);
				}
			}

		}

	}

	/*******************************************************
		ボタンの有効化/無効化
	********************************************************/
	private void WigetColorChange(GameObject in_obj,bool in_isActive){

		// Every UIWidget under the object gets either white or white at half alpha.
		foreach(UIWidget widget in in_obj.GetComponentsInChildren<UIWidget>()){
			widget.color = in_isActive ? Color.white : new Color(1.0f,1.0f,1.0f,0.5f);
		}
	}


	/*******************************************************
		初期化
	********************************************************/
	public void Init( bool in_isWestern , CallbackSelectTeamLogo in_callBack , CallbackChangeTeamLogo in_changedCallback )
	{
		if ( EasternButton == null ){
			// Each button is looked up once by child name and then cached in its field.
			EasternButton = this.transform.FindChild("Eastern").GetComponentInChildren<UIButton>();

		}
		if ( WesternButton == null ){
			WesternButton = this.transform.FindChild("WesTern").GetComponentInChildren<UIButton>();
		}

		// リストをクリア
		if ( m_useOriginalTeamId == null ){
			m_useOriginalTeamId = new List<int>(); 
		}
		// The list is emptied in place and then refilled from the selected conference's cached
		// list.
		m_useOriginalTeamId.Clear();


		// チームIDの初期化
		SetupOriginalTeamId(in_isWestern);

		// The chosen conference's button is drawn at full alpha and the other at half, both
		// through UIButton.defaultColor and through its widgets.
		if ( in_isWestern == true ) {
			
			// 使用するチームIDを更新
			m_useOriginalTeamId.AddRange(m_westernTeamList);

			// 東のボタンを無効化
			EasternButton.defaultColor = new Color( 1.0f , 1.0f , 1.0f , 0.5f );
			WigetColorChange(EasternButton.gameObject,false);

			// 西のボタンを有効化
			WesternButton.defaultColor = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
			WigetColorChange(WesternButton.gameObject,true);
		}
		else {
			// 使用するチームIDを更新
			m_useOriginalTeamId.AddRange(m_easternTeamList);

			// 東のボタンを有効化
			EasternButton.defaultColor = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
			WigetColorChange(EasternButton.gameObject,true);

			// 西のボタンを無効化
			WesternButton.defaultColor = new Color( 1.0f , 1.0f , 1.0f , 0.5f );
			WigetColorChange(WesternButton.gameObject,false);
		}

		// 共通部分初期化
		InitCommon(in_callBack,in_changedCallback);
	}

	/*******************************************************
		キャンペーン用 
	********************************************************/
	public void InitAllTeam ( List<int> teamIdArray , CallbackSelectTeamLogo in_callBack , CallbackChangeTeamLogo in_changedCallback ){
		
		// リストをクリア
		if ( m_useOriginalTeamId == null ){
			m_useOriginalTeamId = new List<int>(); 
		}
		m_useOriginalTeamId.Clear();

		// Builds the list from the given IDs in the given order. Assigning the same list to
		// m_easternTeamList means later conference clicks show these teams, and
		// SetupOriginalTeamId will not rebuild either list.
		m_westernTeamList = new List<int>();

		foreach ( int teamId in teamIdArray ){
			
			DataBase.OriginalTeamData data = DataBase.ManagerBase<DataBase.OriginalTeams,DataBase.OriginalTeamData>.Get(teamId);

			m_westernTeamList.Add(data.original_team_id);

		}

		m_easternTeamList = m_westernTeamList;
		
		// 使用するチームIDを更新
		m_useOriginalTeamId.AddRange(m_westernTeamList);

		// 共通部分初期化
		InitCommon(in_callBack,in_changedCallback);

	}

	/*******************************************************
		共通部分の初期化
	********************************************************/
	private void InitCommon ( CallbackSelectTeamLogo in_callBack,CallbackChangeTeamLogo in_changedCallback ) {

		// コールバック関数を設定
		m_decideCallback    = in_callBack;
		m_onChangedCallback = in_changedCallback;

		// スクロールの種類を受け取る
		if ( ScrollView.GetComponent<UIScrollView>().movement == UIScrollView.Movement.Vertical ) {
			// Any movement other than Vertical is treated as horizontal.
			m_verticalScroll = true;
		}
		else {
			m_verticalScroll = false;
		}

		// 辞書がない時は生成する
		if ( m_TeamLogoDictionary == null ){
			m_TeamLogoDictionary = new Dictionary<int,UISprite>();
		}

		// チーム配列の生成
		for ( int i = 0; i < m_useOriginalTeamId.Count; i++ )
		{
			// Slots are keyed 0..Count-1. An existing instance is reused, and only missing slots
			// are instantiated, so switching lists keeps the existing objects.
			if ( m_TeamLogoDictionary.ContainsKey( i ) == false )
			{
				GameObject TeamLogoButton     = Instantiate( TeamLogoButtonPrefab ) as GameObject;
				m_TeamLogoDictionary.Add( i , TeamLogoButton.GetComponentInChildren<UISprite>() );
				// Moves the new button onto this selector's layer so the same camera renders it.
				TeamUtility.ChangeLayersChildlen(TeamLogoButton, LayerMask.LayerToName(this.gameObject.layer));
			}

			Transform TeamLogoTransform   = m_TeamLogoDictionary[i].gameObject.transform.parent;
			TeamLogoTransform.parent      = WrapContent.gameObject.transform;
			// This spacing of i * 150 is provisional; the WrapContent pass further down lays the
			// children out again.
			TeamLogoTransform.localPosition = new Vector3( 0 + i * 150 , 0 , 0 );
			TeamLogoTransform.localScale    = new Vector3(1,1,1);
			// The name is load-bearing: the click handler and Update both parse the slot index
			// from the text after the first underscore.
			TeamLogoTransform.gameObject.name = "logo_" + i;

			TeamLogoTransform.gameObject.SetActive( true );

			// Looks up the sprite for the slot's team from its team record.
			m_TeamLogoDictionary[i].spriteName = ManagerBase<OriginalTeams,OriginalTeamData>.Get(m_useOriginalTeamId[i]).team_logo_id;

			NormalMatchTeamLogoButton logoButton = TeamLogoTransform.gameObject.GetComponent<NormalMatchTeamLogoButton>();

			if ( logoButton != null ) {
				logoButton.TeamId = m_useOriginalTeamId[i];
			}


			UIButton button = TeamLogoTransform.gameObject.GetComponent<UIButton>();
			// The handler finds the clicked slot from UIButton.current's name instead of capturing
			// i. It calls the decide callback only when that slot is already centered, so clicking
			// a side logo does not decide.
			EventDelegate.Add( button.onClick , delegate()
			{
				int selectedIndex = int.Parse( UIButton.current.name.Split('_')[1] );
				if ( m_selectIndex == selectedIndex )
				{
					m_decideCallback( m_useOriginalTeamId[ selectedIndex ] );
				}
			} );
		}

		// 削除対象のリスト
		List<int> eraseList = new List<int>();

		// 表示をしていないチームのオブジェクトを削除する
		foreach ( int key in m_TeamLogoDictionary.Keys ){

			// Each slot's team comes from NormalMatchTeamLogoButton.TeamId, or else from the third
			// underscore-separated field of its sprite name; a name like "a_b_12" gives 12. Going
			// from 15 teams to 14, slot 14 keeps its old team and is removed here unless that team
			// is also in the new list.
			int teamId = -1;

			UISprite logoSprite = m_TeamLogoDictionary[key];

			GameObject parentObject = logoSprite.transform.parent.gameObject;

			NormalMatchTeamLogoButton normalMatchTeamLogoButton = parentObject.GetComponent<NormalMatchTeamLogoButton>();


			// Inspectorから設定されている時
			if ( normalMatchTeamLogoButton != null ){
				teamId = normalMatchTeamLogoButton.TeamId;
			}
			// 設定されていない時はファイル名からチームを設定する
			else {
				teamId = int.Parse( logoSprite.spriteName.Split('_')[2] );
			}

			// チームリストに入ってない時は削除
			if (! m_useOriginalTeamId.Contains(teamId) ){
				// Keys are collected first, because removing from a Dictionary while enumerating
				// its Keys throws.
				eraseList.Add(key);
			}
		}

		// 確認してたものを削除
		for ( int i = 0; i < eraseList.Count; i++ ){
			if ( m_TeamLogoDictionary[eraseList[i]] != null ){
				Transform Toparent = m_TeamLogoDictionary[eraseList[i]].transform.parent;
				Destroy(Toparent.gameObject);
				// Destroy is deferred to the end of the frame, so this child count still includes
				// the root just destroyed.
				Debug.Log("<color=Lime>ts = "+WrapContent.transform.childCount+"</color>");
				m_TeamLogoDictionary.Remove(eraseList[i]);
			}
		}


		// スクロールのパネル
		m_scrollViewPanel = ScrollView.GetComponent<UIPanel>();


		// スクロールの種類を受け取る
		if ( m_verticalScroll == false )
		{
			// With itemSize 200 the center cell spans x -100..100, the left cell -300..-100 and
			// the right cell 100..300, all over y -100..100. Rect.Contains excludes the max edge,
			// so a point on a shared border belongs to the next cell.
			m_centerRect    = new Rect( -WrapContent.itemSize / 2 , -WrapContent.itemSize / 2 , WrapContent.itemSize , WrapContent.itemSize );
			m_leftSideRect  = new Rect( -WrapContent.itemSize - (WrapContent.itemSize / 2) , -WrapContent.itemSize / 2 , WrapContent.itemSize , WrapContent.itemSize );
			m_rightSideRect = new Rect( (WrapContent.itemSize / 2) , -WrapContent.itemSize / 2 , WrapContent.itemSize , WrapContent.itemSize );
		}
		else
		{
			// The vertical layout stacks the same cells along y, moved by IconSelectedOffset, and
			// keeps x at the center column.
			float offset = IconSelectedOffset;

			m_centerRect    = new Rect( -WrapContent.itemSize / 2 , -WrapContent.itemSize / 2 +offset , WrapContent.itemSize , WrapContent.itemSize );
			m_leftSideRect  = new Rect( -WrapContent.itemSize / 2 , -WrapContent.itemSize - (WrapContent.itemSize / 2) +offset  , WrapContent.itemSize , WrapContent.itemSize );
			m_rightSideRect = new Rect( -WrapContent.itemSize / 2 , (WrapContent.itemSize / 2)  +offset, WrapContent.itemSize , WrapContent.itemSize );
		}

		// ソートと無限スクロールの設定
		WrapContent.SortBasedOnScrollMovement();
		// Children are sorted into scroll order before they are wrapped into position.
		WrapContent.WrapContent();

		// スクロールビューの初期化
		m_scrollViewPanel.transform.localPosition = new Vector3( 0.0f , 0.0f , 0.0f );
		m_scrollViewPanel.clipOffset              = new Vector2( 0.0f , 0.0f );

		// ナビゲーションの設定
		if ( NavigationIcon != null )
		{
			// ナビゲーションの削除
			NavigationIcon.Kill();

			// ナビゲーションの作成
			NavigationIcon.SetCreateNavigationIcon( m_useOriginalTeamId.Count );
		}

		// チーム名の更新
		TeamNameLabel.text = TextDataManagerBase<OriginalTeamNames>.Change(m_useOriginalTeamId[ 0 ]);

		// The label above and this call both read index 0, so InitCommon needs at least one team.
		if (m_onChangedCallback != null)
		{
			m_onChangedCallback(m_useOriginalTeamId[ 0 ], false);
		}

		m_isRun = true;
		// Moves the whole selector, including any newly created logos, onto its parent's layer.
		TeamUtility.ChangeLayersChildlen(gameObject, LayerMask.LayerToName(gameObject.transform.parent.gameObject.layer));
	}

	/*******************************************************
														Update
	********************************************************/
	void Update()
	{
		if ( m_isRun == false ){
			return;
		}

		// isStart is never cleared by Kill or Init, so this one-time re-sort, and centering slot 0
		// through UICenterOnChild when that component exists, happens only on the first running
		// frame in this component's lifetime.
		if ( EnableReposition == true && isStart == false ) {
			isStart = true;
			WrapContent.SortBasedOnScrollMovement();
			WrapContent.WrapContent();
			var component = WrapContent.GetComponent<UICenterOnChild>();

			if (component != null)
			{
				component.CenterOn(m_TeamLogoDictionary[0].gameObject.transform);
			}
		}

		// Every frame, each logo's position along the scroll axis is its root's local position
		// plus the ScrollView offset. A logo at x 300 with the ScrollView at x -300 gives pos.x 0,
		// which lies in m_centerRect.
		var keys = m_TeamLogoDictionary.Keys;
        var keyArray = new int[keys.Count];

        // 生成されているチームが1以上対象
        if ( m_TeamLogoDictionary.Count != 0 )
        {
	        keys.CopyTo(keyArray, 0); // ここの配列に何かを突っ込む

	        for( int i = 0; i < keyArray.Length; i++ )
			{
				Vector2 pos;

				if ( m_verticalScroll == false )
				{
					pos = new Vector2(
						m_TeamLogoDictionary[keyArray[i]].gameObject.transform.parent.localPosition.x + ScrollView.transform.localPosition.x ,
						m_TeamLogoDictionary[keyArray[i]].gameObject.transform.parent.localPosition.y );
				}
				else
				{
					pos = new Vector2( 
						m_TeamLogoDictionary[keyArray[i]].gameObject.transform.parent.localPosition.x ,
						m_TeamLogoDictionary[keyArray[i]].gameObject.transform.parent.localPosition.y + ScrollView.transform.localPosition.y );
				}

				if ( m_centerRect.Contains( pos ) )
				{
					// Only active logos are restyled, in all three branches.
					if( m_TeamLogoDictionary[keyArray[i]].gameObject.activeSelf == true )
					{
						ChangeTeamLogo( i , CurrentIconScale , CurrentIconCollidarSize , CurrentIconDepth , 1.0f , CurrentIconCollidarCenterY , CurrentIconOffset );
						string name           = m_TeamLogoDictionary[keyArray[i]].gameObject.transform.parent.name;
						int tmp_m_selectIndex = m_selectIndex;
						// The index is parsed from the name, so it matches the list order whatever
						// order the dictionary is enumerated in.
						m_selectIndex         = int.Parse( name.Split('_')[1] );
						TeamNameLabel.text = TextDataManagerBase<OriginalTeamNames>.Change(m_useOriginalTeamId[ m_selectIndex ]);

						// ボタンの背景画像がある時はサイズをそっちに合わせる
						if ( ButtonBackgroundSprite != null ){
							// When a background sprite exists, the shared button collider is
							// resized to it every frame.
							ButtonCollider.size = new Vector3(ButtonBackgroundSprite.width,ButtonBackgroundSprite.height,1);
						}

						if ( NavigationIcon != null ){
							NavigationIcon.ChangeNavigationIcon(i);
						}

						// Fires only when the centered slot actually changed, so a logo resting in
						// the center does not repeat the callback.
						if ( tmp_m_selectIndex != m_selectIndex && m_onChangedCallback != null )
						{
							m_onChangedCallback( m_useOriginalTeamId[ m_selectIndex ] , true);
						}
					}
				}
				else if ( m_leftSideRect.Contains( pos ) || m_rightSideRect.Contains( pos ) )
				{
					if( m_TeamLogoDictionary[keyArray[i]].gameObject.activeSelf == true )
					{
						ChangeTeamLogo( keyArray[i] , NeighborIconScale , NeighborIconCollidarSize , NeighborIconDepth,0.6f,0.0f, 0.0f );
					}
				}
				else
				{
					if( m_TeamLogoDictionary[keyArray[i]].gameObject.activeSelf == true )
					{
						ChangeTeamLogo( keyArray[i] ,OtherIconScale , OtherIconCollidarSize , OtherIconDepth,0.3f,0.0f , 0.0f);
					}
				}
			}
		}

		// Runs after classification, so a step's new position is classified on the next frame.
		Moving();

	}

	/*******************************************************
		チーム名がクリックされた時
	********************************************************/
	public void OnNameButton()
	{
		// Gives the same result as clicking the centered logo.
		m_decideCallback( m_useOriginalTeamId[ m_selectIndex ] );
	}



	/*******************************************************
		選択されているチームのみ拡大
	********************************************************/
	private void ChangeTeamLogo ( int in_index,Vector2 in_localScale,Vector2 in_dimensions,int in_depth , float in_alpha , float in_center, float offset )
	{
		// The collider changed here is the nearest BoxCollider from the sprite upward, which is
		// the button root.
		UISprite logoSprite                 = m_TeamLogoDictionary[ in_index ];
		logoSprite.transform.localScale     = new Vector3( in_localScale.x , in_localScale.y );
		logoSprite.alpha                    = in_alpha;
		logoSprite.depth                    = in_depth;
		logoSprite.GetComponentInParent<BoxCollider>().size = new Vector3( in_dimensions.x , in_dimensions.y );

		// The collider center moves across the scroll axis: along y when scrolling horizontally,
		// along x when scrolling vertically.
		if ( m_verticalScroll == false ){
			logoSprite.GetComponentInParent<BoxCollider>().center = new Vector3(0.0f, in_center);
		}
		else {
			logoSprite.GetComponentInParent<BoxCollider>().center = new Vector3(in_center, 0.0f);

			// ロゴの場所
			var pos = logoSprite.transform.localPosition;

			// 選択されているものではないとき
			if ( offset <= 0.0f ){
				// An offset of 0 or less snaps x straight to the offset, which is 0 for neighbor
				// and other logos.
				pos.x = offset;
			}
			else {
				// A positive offset closes a third of the remaining gap on each call: from x 0
				// toward 30 it goes 10, then about 16.7, approaching 30 over frames.
				pos.x = pos.x + (offset - pos.x) * 0.333f;
			}

			logoSprite.transform.localPosition = pos;

			// In vertical mode the child sprites draw one depth above the logo.
			UISprite[] childSprites = logoSprite.gameObject.GetComponentsInChildren<UISprite>();
			foreach(UISprite childSprite in childSprites){
				if (childSprite != logoSprite){
					childSprite.depth = in_depth + 1;
				}
			}
		}



	}

	/*******************************************************
		左が押された時
	********************************************************/
	public void OnLeftButtron()
	{
		if ( dropdownList != null && dropdownList.DropDownActive == true ){
			return;
		}

		// Only one step can run at a time, and a press during a step is dropped.
		if ( m_isMoveing == true ){
			return;
		}

		// In vertical mode any running spring is snapped to its target and disabled so it does not
		// fight the step animation.
		if ( m_verticalScroll == true ) {
			SpringPanel sp = ScrollView.GetComponent<SpringPanel>();
			if ( sp && sp.enabled ){
				ScrollView.transform.localPosition = sp.target;
				sp.enabled = false;
			}
		}

		m_startPos = ScrollView.transform.localPosition;

		if ( m_verticalScroll == false ) {
			// A left step moves the content by -itemSize: from x 0 with itemSize 150 it ends at
			// -150.
			m_endPos = new Vector3( m_startPos.x - WrapContent.itemSize , m_startPos.y , m_startPos.y );
		}
		else {
			m_endPos = new Vector3( m_startPos.x , m_startPos.y - WrapContent.itemSize , m_startPos.y );
		}

		m_moveValue = 0.0f;
		m_isMoveing = true;
	}

	/*******************************************************
		右が押された時 
	********************************************************/
	public void OnRightButton()
	{
		if ( dropdownList != null && dropdownList.DropDownActive == true ){
			return;
		}

		if ( m_isMoveing == true ){
			return;
		}

		if ( m_verticalScroll == true ) {
			SpringPanel sp = ScrollView.GetComponent<SpringPanel>();
			if ( sp && sp.enabled ){
				ScrollView.transform.localPosition = sp.target;
				sp.enabled = false;
			}
		}

		m_startPos = ScrollView.transform.localPosition;

		if ( m_verticalScroll == false ) {
			// A right step moves the content by +itemSize along the scroll axis.
			m_endPos = new Vector3( m_startPos.x + WrapContent.itemSize , m_startPos.y , m_startPos.y );
		}
		else {
			m_endPos = new Vector3( m_startPos.x , m_startPos.y + WrapContent.itemSize , m_startPos.y );
		}

		m_moveValue = 0.0f;
		m_isMoveing = true;
	}

	/*******************************************************
		移動中
	********************************************************/
	void Moving()
	{
		if ( m_isMoveing == true ){
			if ( m_verticalScroll == false ) {
				// A step lasts |distance| / 300 seconds, so a 150 step takes 0.5 s; each frame
				// adds deltaTime divided by that duration.
				m_moveValue += Time.deltaTime / Mathf.Abs( (m_endPos.x - m_startPos.x) / 300.0f );
			}
			else {
				m_moveValue += Time.deltaTime / Mathf.Abs( (m_endPos.y - m_startPos.y) / 300.0f );
			}

			// Clamping lands the final frame exactly on m_endPos and ends the step.
			if ( m_moveValue >= 1.0f ){
				m_isMoveing = false;
				m_moveValue = 1.0f;
			}

			if ( m_verticalScroll == false ) {
				// Moves the ScrollView and sets the panel's clip offset to the negated position
				// together, as SetSelectedIndex does, so the visible window stays fixed while the
				// content shifts.
				float x                                = Lerp.EaseInOutCubic( m_moveValue , m_startPos.x , m_endPos.x );
				ScrollView.transform.localPosition     = new Vector3( x , m_startPos.y , m_startPos.z );
				m_scrollViewPanel.clipOffset           = new Vector2( -x , m_scrollViewPanel.clipOffset.y );
			}
			else {
				float y                           = Lerp.EaseInOutCubic( m_moveValue , m_startPos.y , m_endPos.y );
				ScrollView.transform.localPosition     = new Vector3( m_startPos.x , y , m_startPos.z );
				m_scrollViewPanel.clipOffset           = new Vector2( m_scrollViewPanel.clipOffset.x , -y );
			}
		}
	}

	public void SetScrollViewEnabled(bool flag)
	{
		// Enables or disables only the UIScrollView component; button steps still work because
		// Moving sets the transform directly.
		var scrollView = ScrollView.GetComponent<UIScrollView>();

		if (scrollView != null)
		{
			scrollView.enabled = flag;
		}
	}
}
