/*
 * Row of the mission list, filled through setUpListData with a MissionListItem.Info. It shows the
 * title, item icon and count, and stripes its background by row index. Cleared missions are greyed
 * out, with the clear and not-clear markers switched to match. Its hint button looks the mission
 * up again by id and opens that mission's page in the in-app web view. The lifecycle overrides
 * only forward to the base class, and Update rechecks visibility only when moveCheck reports
 * movement.
 */
using UnityEngine;
using Network;
using DataBase;

public class MissionListItem : CListBaseObj
{
    /// <summary>
    /// MissionScene builds one of these for each mission; is_clear is true both for missions
    /// already recorded as complete and for ones newly found to meet their condition.
    /// </summary>
    public class Info {
		public int mission_id;
		public string title;
		public string icon;
		public int item_cnt;
		public bool is_clear;
		public string url;
    }

    ///// ----------------------------------------
    ///// インスペクタで設定
    ///// ----------------------------------------

    [SerializeField]
    private UISprite backgroundSprite;
    [SerializeField]
    private UITexture iconSprite;
    [SerializeField]
    private UILabel numberLabel;
    [SerializeField]
    private GameObject ClearSprite;
    [SerializeField]
    private GameObject notClearSprite;
    [SerializeField]
    private UILabel missionLabel;
	
    ///// ----------------------------------------
    ///// 通常変数
    ///// ----------------------------------------

	private Info info;

    ///// ----------------------------------------
    ///// 継承メソッド
    ///// ----------------------------------------

    /** 初期化 */
    protected override void init()
    {
        //数値初期化
        base.init();
    }

    /** 初期化 */
    void Start()
    {
        init();
    }

    /**
     * 毎フレーム毎の更新処理
     */
    void Update()
    {
        if (moveCheck()) checkVisibilty();
    }

    /**
     * 表示非表示の切り替え
     */
    protected override void checkVisibilty()
    {
        base.checkVisibilty();
    }

    /**
     * 一つCListを同じ方向に動かしたかどうか調べる
     */
    public override bool verifyVisibility()
    {
        return base.verifyVisibility();
    }
    /**
     * 使わなくなったときに呼ばれるメソッド
     */
    protected override void kill()
    {
        base.kill();
    }

    /**
     * listからデータを取得セットする
     */
    public override void setUpListData(System.Object list_data)
    {
        // A null entry returns early, so the row keeps whatever it showed before.
        if (list_data == null) return;

        info = list_data as Info;
		
		m_baseLabel.text = info.title;
		ItemUtility.UpdateItemIcon( iconSprite, info.icon );

        numberLabel.text = "×" + info.item_cnt;
		
		// Even indexes get Table_bg01 and odd ones Table_bg02, e.g. index 4 gives bg01 and index 5
		// gives bg02.
		if( itemDataIndex%2 == 0 )
		{
			backgroundSprite.spriteName = "Table_bg01";
        }
        else
        {
			backgroundSprite.spriteName = "Table_bg02";
        }
		
		if( info.is_clear )
		{
			ClearSprite.gameObject.SetActive( true );
			notClearSprite.gameObject.SetActive( false );
			
			// Cleared rows are drawn at half brightness, and the else branch sets full white
			// again, since a row may be set up again with other data.
			backgroundSprite.color = new Color(0.5f,0.5f,0.5f,1.0f);
			missionLabel.color     = new Color(0.5f,0.5f,0.5f,1.0f);
		}else{
			notClearSprite.gameObject.SetActive( true );
			ClearSprite.gameObject.SetActive( false );
			
			backgroundSprite.color = new Color(1.0f,1.0f,1.0f,1.0f);
			missionLabel.color     = new Color(1.0f,1.0f,1.0f,1.0f);
		}
    }

    private void OnClick()
    {
    }
	
	public void OnClickHintButton()
	{
		Debug.Log( "Hint:"+itemDataIndex );
		
		string url;
		
		// The URL comes from the mission record fetched by id, not from info.url, and
		// CombineStaticUrl turns it into the address to load; info must already be set by
		// setUpListData.
		MissionData missionData = Missions.Get( info.mission_id );
		url  = Network.NetworkDefine.CombineStaticUrl( missionData.url );
		Debug.Log( url );
		CTWebView.Instance.LoadUrl( url );
		CTWebView.Instance.Show( null );
	}

}
