/*
 * Drives the confirmation popup for a chosen quest, for either normal or special quests.
 * DrawSelectInfo fills in the group and quest names and the first-clear reward slots from the
 * DataBase tables, then plays the TweenScale open animation. The two flags shared by all methods
 * gate input: m_isAnimFinish turns true only when the open animation ends, and m_isOnButton blocks
 * a second press while the close animation runs. Both buttons play the tween in reverse. When it
 * ends, No hides the popup, while Yes fades the screen out, swaps the quest list for the match
 * info and fades back in before starting the match movement.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestSelectInfo : MonoBehaviour {

    //クエスト選択ボタンに触れたかどうか
    private bool m_isOnButton = false;

    public delegate void ButtonCallBack( int _index );
    public GameObject m_QuestSelectRoot;   //自身のルートオブジェクト
    public UILabel m_QuestGroupName;   //クエストグループ名
    public UILabel m_QuestName;        //クエスト名
    public UILabel m_RewordExplanation;    //クエスト紹介文
    public UILabel m_StartCheck;           //クエスト始めますか？
    public QuestGroupListData	m_Group;
    public QuestListData	m_Quest;

    public GameObject m_QuestAll;       //クエスト選択へ進んだら消去
    public GameObject m_MatchAll;       //マッチ情報表示
    public QuestMatchInfo m_MatchInfo;  //マッチ情報表示用
    public GameObject[] m_Awards;       //報酬
    public UITexture[] m_BonusImages;      //初クリアボーナス画像
    public UITexture[] m_BonusIcons;      //初クリアボーナスアイコン
    public TweenButtonCustom YesButton;          //決定ボタン
    public TweenButtonCustom NoButton;           //取り消しボタン

    public ButtonCallBack callBack;  //コールバック
    /// <summary>
    /// Set true only by the open tween's finish handler and set false again on each open and each
    /// accepted click, so clicks during either animation are ignored.
    /// </summary>
    private bool m_isAnimFinish = false;
    public bool IsAnimFinish { get { return m_isAnimFinish; } }
    // Use this for initialization
    void Start () 
    {
        
    }
	
	// Update is called once per frame
	void Update () 
    {
	    
	}


    public void DrawSelectInfo( QuestGroupListData _group , QuestListData _quest , bool isSpecial = false )
    {
        // Cleared first so that a click arriving while the new open animation plays is rejected.
        m_isAnimFinish = false ;
        m_QuestSelectRoot.SetActive( true );
        m_Group = _group;
        m_Quest = _quest;
        if( isSpecial == false )
        {
            m_QuestGroupName.text = DataBase.QuestGroupNames.Change( _group.id );   //クエストグループ名の表示
            m_QuestName.text = DataBase.QuestNames.Change( _quest.questId );        //クエスト名の表示
            List<DataBase.QuestAwardsData> datas = DataBase.QuestAwards.GetFirstAwardDataList( m_Quest.questId );
            // Every slot is hidden first so that slots left over from a previous quest with more
            // rewards do not stay visible.
            for( int i = 0; i < m_Awards.Length; i++ )
            {
                m_Awards[ i ].SetActive( false );
            }
            // Assumes the award list has no more entries than m_Awards, m_BonusImages and
            // m_BonusIcons have elements; a longer list would throw IndexOutOfRangeException here
            // or in the loop below.
            for( int i = 0; i < datas.Count; i++ )
            {
                m_Awards[ i ].SetActive( true );
            }
            int index = 0;
            foreach( DataBase.QuestAwardsData data in datas )
            {
                // A player reward takes priority over an item reward. An entry with both ids zero
                // leaves that slot's image and icon as they were, but index still advances so the
                // later entries stay aligned with their slots.
                if( data.player_id != 0 )
                {
                    m_BonusImages[ index ].gameObject.SetActive( true );
                    m_BonusImages[ index ].mainTexture = TextureManager.GetFaceTexturePlayer(
                        data.player_id
                        , DataBase.Players.Get( data.player_id ).original_team_id , true );
                    // Player rewards show the player's face texture together with a fixed generic
                    // player icon, while item rewards hide the face image and use the item's own
                    // icon.
                    ItemUtility.UpdateItemIcon( m_BonusIcons[ index ], "item_icon00_player" );
                }
                else if( data.item_id != 0 )
                {
                    m_BonusImages[ index ].gameObject.SetActive( false );
                    ItemUtility.UpdateItemIcon( m_BonusIcons[ index ], DataBase.Items.Get( data.item_id ).icon );
                }
                index++;
            }
        }
        else
        {
            // Mirrors the normal branch step for step, but reads names and awards from the special
            // quest tables.
            m_QuestGroupName.text = DataBase.SpecialQuestGroupNames.Change( _group.id );   //クエストグループ名の表示
            m_QuestName.text = DataBase.SpecialQuestNames.Change( _quest.questId );        //クエスト名の表示
            List<DataBase.SpecialQuestAwardsData> datas = DataBase.SpecialQuestAwards.GetFirstAwardDataList( m_Quest.questId );
            for( int i = 0; i < m_Awards.Length; i++ )
            {
                m_Awards[ i ].SetActive( false );
            }
            for( int i = 0; i < datas.Count; i++ )
            {
                m_Awards[ i ].SetActive( true );
            }
            int index = 0;
            foreach( DataBase.SpecialQuestAwardsData data in datas )
            {
                if( data.player_id != 0 )
                {
                    m_BonusImages[ index ].gameObject.SetActive( true );
                    m_BonusImages[ index ].mainTexture = TextureManager.GetFaceTexturePlayer(
                        data.player_id
                        , DataBase.Players.Get( data.player_id ).original_team_id , true );
                    ItemUtility.UpdateItemIcon( m_BonusIcons[ index ], "item_icon00_player" );
                }
                else if( data.item_id != 0 )
                {
                    m_BonusImages[ index ].gameObject.SetActive( false );
                    ItemUtility.UpdateItemIcon( m_BonusIcons[ index ], DataBase.Items.Get( data.item_id ).icon );
                }
                index++;
            }
        }
        // Clearing before adding drops handlers left over from earlier opens or closes. The
        // handler then clears itself, so a later reverse play does not set m_isAnimFinish to true
        // again.
        gameObject.GetComponent<TweenScale>().onFinished.Clear();
        EventDelegate.Add( gameObject.GetComponent<TweenScale>().onFinished, delegate()
        {
            m_isAnimFinish = true;
            gameObject.GetComponent<TweenScale>().onFinished.Clear();
        } );
        // The buttons' tweens are reset and m_isOnButton is cleared after the open animation
        // starts, so the popup accepts exactly one press once opening ends.
        gameObject.GetComponent<TweenScale>().PlayForward();
        YesButton.Reset();
        NoButton.Reset();
        m_isOnButton = false;
    }

    /// <summary>
    /// 取り消しボタン［いいえ］を押した時の処理
    /// </summary>
    public void OnClickNoButton()
    {
        // A press is accepted only once per open; both buttons share this flag, so Yes and No
        // cannot both fire.
        if( m_isOnButton )
        {
            return;
        }
        if( m_isAnimFinish== false )
        {//アニメ終了検出がonになってなければリターン
            return;
        }
        m_isAnimFinish = false;
        m_isOnButton = true;
        // The true argument makes the handler one-shot in NGUI, so it runs only on the end of this
        // reverse play.
        EventDelegate.Add( gameObject.GetComponent<TweenScale>().onFinished, delegate()
        {
            MoveEndWindowToSelect();
        } ,true);
        gameObject.GetComponent<TweenScale>().PlayReverse();
    }


    /// <summary>
    /// 決定ボタン［はい］を押した時の処理
    /// </summary>
    public void OnClickYesButton()
    {
        if( m_isOnButton )
        {
            return;
        }
        if( m_isAnimFinish== false ){//アニメ終了検出がonになってなければリターン
            return;
        }
        m_isAnimFinish = false;
        m_isOnButton = true;
        // Same one-shot pattern as the No button, but on the end of the close animation it
        // continues to the match transition instead of hiding the popup.
        EventDelegate.Add( gameObject.GetComponent<TweenScale>().onFinished, delegate()
        {
            MoveEndWindowToMatch();
        } , true);
        gameObject.GetComponent<TweenScale>().PlayReverse();
    }
    public void MoveEndWindowToSelect()
    {
        m_QuestSelectRoot.SetActive( false );
        m_isOnButton = false;
        return;
    }
       
    public void MoveEndWindowToMatch()
    {
        // Fades out over 0.5 seconds and swaps the screens in FadeOutMatchCallback. m_isOnButton
        // is cleared at once, before the fade finishes.
        FadeManager.Instance.FadeOut( 0.5f, FadeOutMatchCallback, false );
        m_isOnButton = false;
        
    }
    public void FadeOutMatchCallback()
    {
        //ふったものを破棄されないように親オブジェクトを非表示化させる
        GrandMenuManager.Instance.BottomSet.SetActive( false );
        m_QuestSelectRoot.SetActive( false );
        //選択する必要のなくなったものを外した
        m_QuestAll.SetActive( false );
        m_MatchAll.SetActive( true);
        // The match info is loaded with the stored quest and reset while the screen is fully faded
        // out, so the switch is not visible to the player.
        m_MatchInfo.SetMatchInfo( m_Quest );
        m_MatchInfo.ResetMoveInfo();
        m_MatchInfo.ResetVsAlpha();
        
        FadeManager.Instance.FadeIn( 0.5f, FadeInMatchCallback, false );

    }
    /// <summary>
    /// Runs when the fade-in completes, so the match movement starts only once the screen is
    /// visible again.
    /// </summary>
    public void FadeInMatchCallback()
    {
        m_MatchInfo.MoveStart();
    }
}
