/*
 * Fills one row of a pooled player list from a UserPlayerData: name, level, main-position icon and
 * a striped background. A click forwards the row index through callBack. The lifecycle overrides
 * only defer to the base class.
 */
using UnityEngine;

public class PlayerListInfo : CListBaseObj
{

    public delegate void ButtonCallBack( int _index );
    public ButtonCallBack callBack;

    public UILabel m_LvLabel;   // レベルラベル
    public UISprite m_PositionSprite;   // ポジション表示
    public UISprite m_BgSprite; // 背景

    protected override void init()
    {
        base.init();
    }

    // Use this for initialization
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {
        // Visibility is rechecked only on frames where moveCheck reports true.
        if ( moveCheck() == true )
        {
            checkVisibilty();
        }
    }

    protected override void checkVisibilty()
    {
        base.checkVisibilty();
    }

    protected override void kill()
    {
        base.kill();
    }

    void OnDestroy()
    {
        kill();
    }

    public override bool verifyVisibility()
    {
        return base.verifyVisibility();
    }

    protected override bool moveCheck()
    {
        return base.moveCheck();
    }

    public override void setUpListData( object in_listOneData )
    {
        if ( in_listOneData == null )
        {
            return;
        }

        // An object of any other type gives null here.
        Network.UserPlayerData userPlayerData = in_listOneData as Network.UserPlayerData;
        // 選手のマスターデータ取得
        DataBase.PlayerData playerData = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get( userPlayerData.player_id );

        m_baseLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId( playerData.same_player_id );
        m_LvLabel.text = "Lv." + userPlayerData.level.ToString();
        // メインポジションから画像を設定する
        m_PositionSprite.spriteName = PlayerDataUtility.GetPositionIconName( playerData.position_id_main );

        // 背景の設定
        if ( itemDataIndex % 2 == 0 )
        {
            // Rows with an even index use bg01 and odd rows use bg02, so indices 0, 2 and 4 share
            // a colour. The button's normal sprite is set too, so it shows the same background.
            m_BgSprite.spriteName = "Table_bg01";
            m_BgSprite.gameObject.GetComponent<UIButton>().normalSprite = "Table_bg01";
        }
        else
        {
            m_BgSprite.spriteName = "Table_bg02";
            m_BgSprite.gameObject.GetComponent<UIButton>().normalSprite = "Table_bg02";
        }
    }

    public void OnListButton()
    {
        // Does nothing when no callback is set. Otherwise it passes itemDataIndex, the row's
        // position in the data list.
        if ( callBack != null )
        {
            callBack( itemDataIndex );
        }
    }
}
