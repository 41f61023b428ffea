/*
 * Draws one row of a pooled player list. setUpListData takes a Network.UserPlayerData and fills
 * the row from master data: icons, rarity width, name, level, breakthrough toggles, total power
 * and a striped background. Rows at maximum level are marked unselectable. Unity's Start, Update
 * and OnDestroy forward to the CListBaseObj init, visibility and kill hooks, and every override
 * here only calls its base. A row click goes back to the list creator through itemClicked, and the
 * inner button goes through itemIsPushButton.
 */
using UnityEngine;

public class UseItemPlayerListItem : CListBaseObj {
	[SerializeField]
	private UISprite SB_IconSprite; 
	[SerializeField]
	private UISprite PositionIconSprite;   // ポジションアイコン
	[SerializeField]
	private UISprite RaritySprite;         // レア度
	[SerializeField]
	private UILabel LevelLabel;            // 現在のレベルと最大レベルのテキスト
	[SerializeField]
	private UISprite BackgroundSprite;     // 背景のスプライト
	[SerializeField]
	private UILabel PowerLabel;            // 総合力
    [SerializeField]
    private UISprite SelectBackLight;	   // 選択中状態を表す背景
    [SerializeField]
    private UIButton PushButton;              // 中にある押すボタン

    [SerializeField]
    private UIToggle[] BreakthroughToggle;// ブレイクスルーの段階

    [SerializeField]
    private GameObject mCannotSelectColliderObject;// 選択不可のコライダーオブジェクト

    [SerializeField]
    private UILabel mCannotSelectLabel;    // 選択不可のテキストオブジェクト

    /// <summary>
    /// Copied from the bound data in setUpListData and stays 0 until then.
    /// </summary>
    private int m_userPlayerId  = 0;       // ユニークID
    /// <summary>
    /// Read only during setUpListData, so changing it takes effect the next time the row is set up.
    /// </summary>
    private int m_selectPlayerId = 0;	   // 選択中の選手のユニークID
    private Network.UserPlayerData m_userPlayerData = null; // 選手データ
    public int UserPlayerID {
    	get { return m_userPlayerId; }
    }
    public Network.UserPlayerData UserPlayerData {
    	get { return m_userPlayerData; }
    }
    private bool m_isStatusPosition = true;
    protected override void init ()
    {
        base.init ();
    }

    protected override void kill ()
    {
        base.kill ();
    }

    protected override bool moveCheck ()
    {
        return base.moveCheck ();
    }

    protected override void checkVisibilty ()
    {
        base.checkVisibilty ();
    }
    
    public override bool verifyVisibility ()
    {
        return base.verifyVisibility ();
    }

    void Start ()
    {
        init ();
    }

    void OnDestroy ()
    {
        kill ();
    }

    /// <summary>
    /// Runs the visibility check only on frames where moveCheck returns true.
    /// </summary>
    void Update ()
    {
        if( moveCheck() )
        {
            checkVisibilty ();
        }
    }

    /// <summary>
    /// アイテムがクリックされた時の挙動.
    /// </summary>
    void OnClick ()
    {
        // 選択不可の場合は処理しない
        if (mCannotSelectColliderObject.activeSelf)
        {
            return;
        }
        
        // The collider object doubles as the unselectable flag. setUpListData activates it for
        // rows at maximum level, so clicks on those rows never reach the list creator.
        base.m_listCreator.itemClicked ( ItemDataIndex );
    }

    /// <summary>
    /// リスト内の押すボタン(詳細を表示するボタン)がクリックされた時の処理
    /// </summary>
    public void OnPush() {
        // The list creator's push event lets a handler read this button's name from
        // UIButton.current; that name carries the user player id set in setUpListData.
        base.m_listCreator.itemIsPushButton ();
    }

    /// <summary>
    /// 選択中状態を表す背景 のアクティブ状態を切り替え.
    /// </summary>
    public void changeBackLightActive( bool in_isActive )
    {
        SelectBackLight.gameObject.SetActive( in_isActive );

    }
    
    /// <summary>
    /// 選択中状態にするかどうか.
    /// </summary>
    public void SetSelectUserPlayerId ( int userPlayerId )
    {
        m_selectPlayerId = userPlayerId;
    }
    

    public void setStatusChangeFlg( bool in_isPositionDraw )
    {
    	// setUpListData turns the position icon back on, so hiding it must come after setup.
    	m_isStatusPosition = in_isPositionDraw;
    	
    	if( m_isStatusPosition )
    	{
    		PositionIconSprite.gameObject.SetActive( true );
    	}
    	else
    	{
    		PositionIconSprite.gameObject.SetActive( false );
    	}
    }
    
    /// <summary>
    /// リストアイテムのセットアップ
    /// </summary>
    public override void setUpListData ( object in_listOneData )
    {
        m_userPlayerData = in_listOneData as Network.UserPlayerData;

        // Data that is not a Network.UserPlayerData is logged with its index, and the row keeps
        // its previous content.
        if (m_userPlayerData == null)
        {
            Debug.LogError( "Null Data memberListItem + " + itemDataIndex );
            return;
        }

        // The button name is "button_" plus the user player id, e.g. "button_42", which
        // detail-click handlers parse back.
        PushButton.gameObject.name = "button_" + m_userPlayerData.user_player_id;
        m_userPlayerId = m_userPlayerData.user_player_id;
        
        // スタメン・ベンチのアイコンアップデート
        if ( SB_IconSprite.gameObject.activeSelf ) {
            setUpSBIcon(m_userPlayerData);
        }

        DataBase.PlayerData playerData 
            = DataBase.Players.Get( m_userPlayerData.player_id );

        DataBase.RarityData rarityData
            = DataBase.Rarities.Get( m_userPlayerData.rarity_id );
        
        PositionIconSprite.spriteName
            = PlayerDataUtility.GetPositionIconName( playerData.position_id_main );
        
        // The rarity sprite grows 21 pixels wide per rarity step, so rarity 3 gives 63 by 21.
        RaritySprite.SetDimensions( ( 21 * rarityData.rarity ), 21 );
        
        RaritySprite.color
            = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);

        m_baseLabel.text
            = DataBase.PlayerNames.ChangeFromSamePlayerId(
                playerData.same_player_id );
        
        // Shows the COMMON_LV text, the level, then " / " and the rarity's max level, e.g. level
        // 30 of 40 reads as that text followed by "30 / 40". Right after, a level equal to
        // max_level activates the unselectable collider.
        LevelLabel.text =
            DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_LV" ) + " " + m_userPlayerData.level.ToString()
            + " / " + rarityData.max_level;
        // レベルが上限か
        mCannotSelectColliderObject.SetActive(m_userPlayerData.level == rarityData.max_level);

        // ブレイクスルー段階
        int breakthroughStep = rarityData.breakthrough_step;
        // Toggles below breakthrough_step are on, so step 2 with four toggles gives on, on, off,
        // off.
        for ( int i=0;i < BreakthroughToggle.Length;i++ ) {
            BreakthroughToggle[i].value = i<breakthroughStep;
        }


        //　表示している状態を初期化
        PositionIconSprite.gameObject.SetActive( true );
        BackgroundSprite.gameObject.SetActive( true );
        // The highlight follows the stored selected id, but a row at max level is turned off again
        // just below.
        SelectBackLight.gameObject.SetActive(
            m_selectPlayerId == m_userPlayerId);
        // レベルが上限なら選択できない
        if (m_userPlayerData.level == rarityData.max_level)
        {
            SelectBackLight.gameObject.SetActive(false);
        }

        // 総合力算出
        int playerPower = PlayerDataUtility.GetPlayerTotalPower(m_userPlayerData);
        // The power value is preceded by the color prefix from GetColorOfTotalPowerString and
        // closed with NGUI's [-].
        this.PowerLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TOTAL_POWER") + PlayerDataUtility.GetColorOfTotalPowerString(playerPower) + playerPower + "[-]";


        // Even and odd data indices alternate between two background sprites, giving striped rows.
        if( itemDataIndex % 2 == 0 )
        {
            BackgroundSprite.spriteName = "Table_bg01";
        }
        else
        {
            BackgroundSprite.spriteName = "Table_bg02";
        }
    }

    /// <summary>
    /// Team state is taken from the first entry of UserTeams only.
    /// </summary>
    private void setUpSBIcon( Network.UserPlayerData in_userPlayerData ) {
        // チーム状況
        Network.UserTeamData userTeamData = Singleton<GameStateManager>.Instance.UserTeams.Value [ 0 ];

        // Five starter ids and five bench ids are read from that team.
        int[] teamUniqueIds = new int[] { 
                userTeamData.user_player_id1, userTeamData.user_player_id2, 
                userTeamData.user_player_id3, userTeamData.user_player_id4, 
                userTeamData.user_player_id5 
            };
        //Bench
        int[] benchUniqueIds = new int[] { 
                userTeamData.user_player_id_bench1, userTeamData.user_player_id_bench2, 
                userTeamData.user_player_id_bench3, userTeamData.user_player_id_bench4, 
                userTeamData.user_player_id_bench5 
            };

        bool playerTeamFlag = false;
        int  playerTeamNum = 0;
        // Keeps the last matching starter slot as a number from 1 to 5, which picks the position
        // icon; it stays 0 when nothing matches.
        for ( int i=0; i < teamUniqueIds.Length; i++ ) {
            if ( in_userPlayerData.user_player_id == teamUniqueIds[ i ] ) {
                playerTeamFlag = true;
                playerTeamNum  = i + 1;
            }
        }

        bool benchTeamFlag = false;

        for ( int i=0; i < benchUniqueIds.Length; i++ ) {
            if ( in_userPlayerData.user_player_id == benchUniqueIds[ i ] ) {
                benchTeamFlag = true;
            }
        }

        // Starter takes precedence over bench, and a player in neither group has the icon hidden.
        if ( playerTeamFlag == true ) {
            this.SB_IconSprite.enabled = true;
            this.SB_IconSprite.spriteName = PlayerDataUtility.GetPositionIconName2 ( playerTeamNum, false );
        } else if ( benchTeamFlag == true ) {
            this.SB_IconSprite.enabled = true;
            this.SB_IconSprite.spriteName = PlayerDataUtility.GetPositionIconName2 ( 0, true );
        } else {
            this.SB_IconSprite.enabled = false;
        }

    }
}
