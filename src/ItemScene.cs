/*
 * Runs the item screen. Start waits for the scene to finish loading, then asks the server for the
 * user's item stacks and builds a pooled list from them. It then initialises the player and
 * shoes-gacha windows, parks every window off-screen and slides the main window in. Clicking a row
 * picks a mode from the item's effect id and opens the request window, the player list or the
 * shoes-gacha window; point-recovery items are sent to the server, and the reply refreshes the
 * cached user and stack data and shows a result dialog. m_ModeState and m_PreviousModeState are
 * the shared state that the back button, ReverseWindowEnd and IsActiveTween all read.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;

//===============================================================================
//! @file ItemScene.cs
//! @brief アイテムシーン
//! @note
//!
//!
//-------------------------------------------------------------------------------
//===============================================================================

public class ItemScene : MonoBehaviour {

    //*****************************************************************
    // enum
    //*****************************************************************

    /// @enum TagState
    /// @brief フィルター状態
    public enum TagState
    {
        /// <summary>
        /// Starts at Non. This class only ever assigns Tag1 (after the first list arrives) and Tag2
        /// (from OnClickTag2).
        /// </summary>
        Non = 0,    // フィルター未設定
        Tag1,       // フィルター状態１
        Tag2,       // フィルター状態２
        Tag3,       // フィルター状態３
        Tag4,       // フィルター状態４
    }

    /// @enum ModeState
    /// @brief 遷移モード
    public enum ModeState    {
        /// <summary>
        /// Each value names the window in front. GrandMenuBackCallBack, ReverseWindowEnd and
        /// IsActiveTween all switch on these values.
        /// </summary>
        ItemTop = 0,
        ItemSelect = 1,
        PlayerList = 2,
        PlayerDetail = 3,
        ShoesGacha = 4,
    }

    //*****************************************************************
    // inspecter Params
    //*****************************************************************

    #region --- タグウィンドウのタイプ ---

    [Header("--- タグウィンドウのタイプ ---")]

    [SerializeField]
    private TagState m_TagState = default(TagState);

    /// <summary>
    /// Current mode. It starts as ItemTop (value 0) and is changed only through ChangeState, so the
    /// previous value is always recorded.
    /// </summary>
    private ModeState m_ModeState = default(ModeState);

    /// <summary>
    /// Written only by ChangeState. ReverseWindowEnd reads it in ItemSelect to choose between
    /// bringing back the main window and bringing back the request window.
    /// </summary>
    private ModeState m_PreviousModeState = default(ModeState);

    #endregion//--- タグウィンドウのタイプ ---


    #region ---  通常アイテム関連 ---

    /// <summary>
    /// These objects are assigned in the inspector, and Start dereferences all of them, so none may
    /// be left empty.
    /// </summary>
    [Header(" --- 通常アイテム関連 ---")]

    // アイテムメインウィンドウ
    public GameObject m_ItemMainWindow;

    // アイテムリクエストウィンドウ
    public GameObject m_RequestWindow;

    // ローカルのメッセージ関連 ALL/Tag1/Tag2/Tag3

    public UILabel m_NonItemLabel;

    //アイテムタグ１/２のリストボックスオブジェクト/
    public CListPoolCreator m_listCreator;

    // スクロールバー
    public UIScrollBar m_ScrollBer;

    #endregion// --- 通常アイテム関連 ---


    #region --- ガチャ関連 ---

    // 選手選択ウィンドウ
    [SerializeField]
    private ItemPlayerWindow m_ItemPlayerWindow;

    //ルートパネル
    [SerializeField]
    private UIPanel m_RootPanel;

    //プレイヤー詳細ウィンドウ
    [SerializeField]
    private PlayerDetail m_PlayerDetail;

    /// <summary>
    /// Its NewIconActive is cleared after a player detail has been shown.
    /// </summary>
    [SerializeField]
    private PlayerDetailNameGroup m_playerDetailNameGroup;

    //情報ウィンドウ
    [SerializeField]
    private ShoesGachaWindow m_ShoesGachaWindow;

    #endregion//--- ガチャ関連 ---



    #region --- Tween管理 ---

    /// <summary>
    /// Each tween slides one window. Start moves every window to x -1800 and makes that the tween's
    /// start value, so PlayReverse returns the window off-screen. IsActiveTween treats an x of 0 as
    /// settled.
    /// </summary>
    [SerializeField]
    private TweenPosition ItemPlayerWindow_tween;

    [SerializeField]
    private TweenPosition RequestWindow_tween;

    [SerializeField]
    private TweenPosition ItemMainWindow_tween;

    [SerializeField]
    private TweenPosition PlayerDetail_tween;

    [SerializeField]
    private TweenPosition ShoesGachaWindow_tween;

    #endregion//--- Tween管理 ---

    //使用前の時間
    [SerializeField]
    private int m_OldPoint;

    /// <summary>
    /// Start polls this flag. It is set true only at the end of InitItemListCallBack, so Start
    /// stays suspended until the first item list has been received and processed.
    /// </summary>
    private bool mIsFinishNetwork;

    #region--- 汎用パラメータ ---

    //所持数リスト
    private List<ItemData> m_ItemList;

    //受け取った一つのアイテムデータ
    private Network.ItemData m_CurrentItemData;

    #endregion//--- 汎用パラメータ ---


    #region --- 基本処理 ---

    /// <summary>
    /// Runs as a coroutine. Each wait loop below yields once per frame, and the steps are strictly
    /// ordered: scene load, network list, player list, shoes list, window placement, fade-in.
    /// </summary>
    private IEnumerator Start()
    {
        //フェード処理//
        Singleton<FadeManager>.Instance.FadeOut(0f);

        // Waits for the scene to finish loading before any manager or window is used.
        while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
        {
            // Any non-special yielded value makes Unity resume this coroutine on the next frame.
            yield return true;
        }

        DebugManager.GetInstance();

        // ロード開始
        LoadingManager.Instance.SceneChangeLoadingDraw();

        //アイテムスタックリスト取得/
        mIsFinishNetwork = false;
        // The back-button handler and the list request are set up only inside StartGame's
        // callback. Until that callback runs, back presses are not routed to this scene.
        Singleton<GameStateManager>.Instance.StartGame(() =>
        {
            Singleton<GrandMenuManager>.Instance.BackCallback = GrandMenuBackCallBack;

            //アイテムデータを取得してアイテムリストワンドウを作る/
            SendItemStackGetList();
        }, false);

        // Start only continues once the list response has been handled. If no successful response
        // arrives, the loading display stays up.
        while (!mIsFinishNetwork)
        {
            yield return true;
        }

        // 選手選択ウィンドウ初期化///
        m_ItemPlayerWindow.Initial(this);

        // The player window must finish building its list before the shoes window is initialised.
        while (!m_ItemPlayerWindow.IsFinishCreatePlayerList())
        {
            yield return true;
        }

        // 靴ガチャウィンドウ初期化///
        m_ShoesGachaWindow.Initial(this);

        // Both windows are initialised with this scene as their owner and are only ready once
        // their lists exist.
        while (!m_ShoesGachaWindow.IsFinishCreateShoesList())
        {
            yield return true;
        }

        //テンポジションの位置をあらかじめ変えておく//
        float xpos = -1800.0f;

        // Every window is parked at x -1800. The item and request windows use y 22 and the other
        // three use y 30.
        Vector3 targetPos;
        targetPos = m_ItemMainWindow.transform.localPosition;
        targetPos.x = xpos;
        targetPos.y = 22f;
        targetPos.z = 0.0f;
        m_ItemMainWindow.transform.localPosition = targetPos;
        // SetStartToCurrentValue must follow the position change so the tween's start records the
        // parked position.
        ItemMainWindow_tween.SetStartToCurrentValue();

        targetPos = m_RequestWindow.transform.localPosition;
        targetPos.x = xpos;
        targetPos.y = 22f;
        targetPos.z = 0.0f;
        m_RequestWindow.transform.localPosition = targetPos;
        RequestWindow_tween.SetStartToCurrentValue();

        targetPos = m_ItemPlayerWindow.transform.localPosition;
        targetPos.x = xpos;
        targetPos.y = 30f;
        targetPos.z = 0.0f;
        m_ItemPlayerWindow.transform.localPosition = targetPos;
        ItemPlayerWindow_tween.SetStartToCurrentValue();

        targetPos = m_PlayerDetail.transform.localPosition;
        targetPos.x = xpos;
        targetPos.y = 30f;
        targetPos.z = 0.0f;
        m_PlayerDetail.transform.localPosition = targetPos;
        PlayerDetail_tween.SetStartToCurrentValue();

        targetPos = m_ShoesGachaWindow.transform.localPosition;
        targetPos.x = xpos;
        targetPos.y = 30f;
        targetPos.z = 0.0f;
        m_ShoesGachaWindow.transform.localPosition = targetPos;
        ShoesGachaWindow_tween.SetStartToCurrentValue();

        // ロード終了
        LoadingManager.Instance.DestroyObj();

        //シーン全体のフェードイン処理//
        Singleton<FadeManager>.Instance.FadeIn(0.5f, () =>
        {
            //投げた入た時の演出//
            ItemMainWindow_tween.PlayForward();

        }, false);
    }
    #endregion//--- 基本処理 ---


    #region --- ボタンシステム関連 ---



    /// <summary>
    /// Always copies the current mode into m_PreviousModeState before overwriting it. For example,
    /// going from PlayerList to ItemSelect leaves the previous mode as PlayerList, while setting
    /// the same mode twice makes previous equal current.
    /// </summary>
    private void ChangeState( ModeState state )
    {
        m_PreviousModeState = m_ModeState;

        m_ModeState = state;
    }

    //タグ１を押したときの処理//
    public void OnClickTag1()
    {
        // Returns at once when Tag1 is already the active tag.
        if( m_TagState == TagState.Tag1 )
        {
            return;
        }
    }

    //タグ２を選択したときの処理//
    public void OnClickTag2()
    {
        // Hides the list and scroll bar. They are shown again only by InitItemListCallBack or
        // UpdateItemList.
        m_listCreator.gameObject.SetActive( false );
        m_ScrollBer.gameObject.SetActive( false );
        m_TagState = TagState.Tag2;
    }

    //使用するアイテムを変更する//
    public void OnClickCancelButton()
    {

        // An expires_at of 0 means the stack never expires. Otherwise the local clock is compared
        // with the converted time; an expired stack triggers a server refresh instead of a simple
        // return to the top.
        if ( m_CurrentItemData.expires_at != 0 &&
            System.DateTime.Now > Utility.ToDateTime( m_CurrentItemData.expires_at ) )
        {
            // The bool passed to the callback is ignored. The refreshed cache becomes m_ItemList,
            // and UpdateItemListCallBack rebuilds the list, switches to ItemTop and slides the
            // request window out.
            Singleton<GameStateManager>.Instance.UserItemStacks.GetServer( ( bool a ) =>
            {
                m_ItemList = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
                UpdateItemListCallBack();
            }, true );
            return;
        }

        ChangeState( ModeState.ItemTop );
        // Uses the TweenPosition component found on the request window object.
        m_RequestWindow.GetComponent<TweenPosition>().PlayReverse();
    }

    //選択したアイテムのタイプ別処理
    public void OnClickOkButton( Network.ItemData _itemData )
    {

        //UI(リクエストウィンドウ)取得//
        ItemRequestWindow itemRequestWindow = m_RequestWindow.GetComponent<ItemRequestWindow>();

        //ユーザー取得//
        Network.UserData userData = Singleton<GameStateManager>.Instance.User.Value;

        // アイテムデータ取得
        DataBase.ItemData itemData = DataBase.ManagerBase<DataBase.Items, DataBase.ItemData>.Get( _itemData.item_id );

        // Nothing happens when there is no cached user. The effect id comes from master data
        // looked up by the stack's item_id. Only the three point/letter effects reach the server;
        // the ticket effects offer a jump to another scene, the arena ticket jumps straight away,
        // and several effects do nothing.
        if ( userData != null )
        {
            switch ( itemData.effect_id )
            {
                case (int)ItemEffectId.CurrencyPoint:// ゲーム内マネー
                case (int)ItemEffectId.TeamPoint:// チームポイント
                case (int)ItemEffectId.QuestPoint:// クエストポイント
                case (int)ItemEffectId.LegendPoint:// レジェンドポイント
                    break;
                case (int)ItemEffectId.IncreaseMatchPoint:// マッチポイント回復
                    // The request is sent only while below the maximum, with the old value saved
                    // first for the result dialog. For example, match_point 3 with a max of 10
                    // stores 3 in m_OldPoint; at 10 of 10 the refusal dialog is shown instead.
                    if ( userData.match_point < userData.max_match_point )
                    {
                        m_OldPoint = userData.match_point;
                        SendRecoverPointByItem( _itemData );
                    }
                    else
                    {
                        //使ったらあかんメッセージ出す/
                        SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                                            DataBase.TextDataManager.Change( "ITEM_ERROR_MESSAGE_MATCH_PT_MAX" ),
                                                            SimpleDialogCallback );
                        // Called after PopUp, so it relabels the right button of the dialog that
                        // was just opened.
                        SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT,
                                                                       DataBase.TextDataManager.Change( "COMMON_BUTTON_YES" ) );
                    }
                    break;
                case (int)ItemEffectId.IncreaseTrainingPoint:// トレーニングポイント回復
                    if ( userData.training_point < userData.max_training_point )
                    {
                        m_OldPoint = userData.training_point;
                        SendRecoverPointByItem( _itemData );
                    }
                    else
                    {
                        //使ったらあかんメッセージ出す/
                        SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                                            DataBase.TextDataManager.Change( "ITEM_ERROR_MESSAGE_TRAINING_PT_MAX" ),
                                                            SimpleDialogCallback );
                        SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT,
                                                                       DataBase.TextDataManager.Change( "COMMON_BUTTON_YES" ) );
                    }
                    break;
                case (int)ItemEffectId.IncreaseStamina:// スタミナ回復
                    break;
                case (int)ItemEffectId.FriendMatchLetter:// フレンドマッチ書簡
                    // A letter may be used only when the count is 0 or below. Any positive count
                    // shows the refusal dialog.
                    if ( userData.friendly_match_cnt <= 0 )
                    {
                        m_OldPoint = userData.friendly_match_cnt;
                        SendRecoverPointByItem( _itemData );
                    }
                    else
                    {
                        //使ったらあかんメッセージ出す/
                        SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                                            DataBase.TextDataManager.Change( "ITEM_ERROR_MESSAGE_PARAMETER_MAX" ),
                                                            SimpleDialogCallback );
                        SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT,
                                                                       DataBase.TextDataManager.Change( "COMMON_BUTTON_YES" ) );
                    }
                    break;
                // Both draft ticket types share one dialog. Its first callback changes to the
                // Draft scene and its second only closes the dialog.
                case (int)ItemEffectId.PreTicket:// 試合前のドラフトチケット
                case (int)ItemEffectId.DraftTicket:// プレーンドラフトチケット
                    SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                        string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "COMMON_DRAFT" ) ),
                                                        () =>
                                                        {
                                                            Singleton<GameStateManager>.Instance.GotoScene( GameScene.Draft );
                                                        },
                                                        () =>
                                                        {
                                                            SimpleDialogManager.Instance.Exit();
                                                        } );
                    break;
                case (int)ItemEffectId.Breakthrough:// 選手獲得チケット
                    SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                        string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "BREAKTHROUGH_TITLE" ) ),
                                                        () =>
                                                        {
                                                            Singleton<GameStateManager>.Instance.GotoScene( GameScene.Breakthrough );
                                                        },
                                                        () =>
                                                        {
                                                            SimpleDialogManager.Instance.Exit();
                                                        } );
                    break;
                case (int)ItemEffectId.PlayerCapacity:// 選手アビリティチケット
                case (int)ItemEffectId.PlayerExpUp:// 選手経験値アップ チケット
                case (int)ItemEffectId.PlayerLevelUp:// 選手レベルアップ チケット
                    break;
                case (int)ItemEffectId.RaidTeamPowerUp:// レイドチームパワーアップ
                    break;
                case (int)ItemEffectId.GachaTicket:// 特集ガチャチケット
                    SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                        string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "SPECIAL_MATCH_TITLE" ) ),
                                                        () =>
                                                        {
                                                            Singleton<GameStateManager>.Instance.GotoScene( GameScene.SpecialMatch );
                                                        },
                                                        () =>
                                                        {
                                                            SimpleDialogManager.Instance.Exit();
                                                        } );
                    break;
                // Unlike the other tickets, this one changes scene without asking first.
                case (int)ItemEffectId.ArenaGachaTicket:// アリーナガチャチケット
                    Singleton<GameStateManager>.Instance.GotoScene( GameScene.Arena );
                    break;
                case (int)ItemEffectId.UniqueBreakthrough:// ユニーク選手獲得チケット
                    SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                        string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "BREAKTHROUGH_TITLE" ) ),
                                                        () =>
                                                        {
                                                            Singleton<GameStateManager>.Instance.GotoScene( GameScene.Breakthrough );
                                                        },
                                                        () =>
                                                        {
                                                            SimpleDialogManager.Instance.Exit();
                                                        } );
                    break;
                // Any unlisted effect id gets a one-button error dialog. SimpleDialogCallback then
                // closes it and returns to ItemTop.
                default:
                    SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.ONE,
                                                        DataBase.TextDataManager.Change( "ITEM_ERROR_MESSAGE_PARAMETER_MAX" ),
                                                        SimpleDialogCallback );
                    break;
            }


        }//if userdata//
    }//OnClickOkButton///

    //アイテムスタックリスト受取/
    public void SendItemStackGetList()
    {
        // InitItemListCallBack is registered as the response handler; it fills m_ItemList and
        // releases Start.
        Network.MessageUserItemStackGetList message = new Network.MessageUserItemStackGetList(InitItemListCallBack);

        message.Send();
    }

    //マッチポイント回復・トレーニングポイント回復/
    public void SendRecoverPointByItem( Network.ItemData _itemData )
    {
        // Success goes to SendRecoverCallBack and errors go to SendRecoverCallBackError.
        Network.MessageUserItemStackRecoverPointByItem message
        = new Network.MessageUserItemStackRecoverPointByItem( SendRecoverCallBack, SendRecoverCallBackError );

        // Both the item id and its expiry are copied from the clicked stack.
        message.ItemId = _itemData.item_id;
        message.ExpiresAt = _itemData.expires_at;

        message.Send();
    }
    #endregion//--- ボタンシステム関連 ---

    #region --- 通信周り ---

    //-------------------------------------------------

    //初回送受信の共用 InitItemList by Tag1 by Tag2 どっちでも使いまーす
    public bool InitItemListCallBack( Network.Message _message )
    {
        //リストオブジェクトを一度表示する/
        m_listCreator.gameObject.SetActive( true );

        // The cast holds because this handler is only registered by SendItemStackGetList for this
        // message type.
        Network.MessageUserItemStackGetList message = ( Network.MessageUserItemStackGetList )_message;

        m_ScrollBer.gameObject.SetActive( true );

        // The shared cache in GameStateManager is updated as well as the local list that the table
        // is built from.
        Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData( message.UserItemStacks );

        //ローカルでアイテムリストを作る#//

        m_ItemList = message.UserItemStacks;

        // Needs m_ItemList to be assigned first. It sorts the list, rebuilds the table and wires
        // the row clicks.
        CreateItemStackList();

        //リクエストウィンドウを作る/

        ItemRequestWindow itemRequestWindow = m_RequestWindow.GetComponent<ItemRequestWindow>();

        // Wiring the OK and Cancel callbacks here routes the request window's buttons back to this
        // scene. UpdateItemList repeats the same wiring.
        itemRequestWindow.OkCallback = OnClickOkButton;//*//

        itemRequestWindow.CancelCallback = OnClickCancelButton;//*//

        //通常アイテムのタグ（表示）を１に変更/
        m_TagState = TagState.Tag1;

        //ログ/
        Debug.Log( "InitItemScene End" );

        //ログ開催チェック/
        if ( Singleton<GameStateManager>.Instance.isOpen == true )
        {
            Debug.Log( "<color=lime>開催中</color>" );
        }
        else
        {
            Debug.Log( "<color=red>未開催</color>" );
        }
        // Set last, so Start resumes only after the list, callbacks and tag state are all in
        // place.
        mIsFinishNetwork = true;


        return true;
    }//InitItemListCallBack//

    /// <summary>
    /// Rebuilds the table from whatever m_ItemList currently holds, without any network call.
    /// Callers that need fresh data assign m_ItemList first.
    /// </summary>
    public void UpdateItemList()
    {
        //リストオブジェクト表示/
        m_listCreator.gameObject.SetActive( true );
        m_ScrollBer.gameObject.SetActive( true );

        CreateItemStackList();

        ItemRequestWindow itemRequestWindow = m_RequestWindow.GetComponent<ItemRequestWindow>();

        itemRequestWindow.OkCallback = OnClickOkButton;

        itemRequestWindow.CancelCallback = OnClickCancelButton;
    }

    /// <summary>
    /// Rebuilds the list, returns to ItemTop and slides the request window out. It is used after an
    /// expiry refresh and after an item has been used.
    /// </summary>
    public bool UpdateItemListCallBack()
    {
        UpdateItemList();

        ChangeState( ModeState.ItemTop );

        RequestWindow_tween.PlayReverse();


        return true;
    }

    //---------------------------------------------------

    //使用アイテム送受信/

    public bool SendRecoverCallBack( Network.Message _message )
    {
        // Runs when a recovery request succeeds. It refreshes the cached stacks and user, then
        // shows a result dialog chosen by the returned stack's effect id.
        ItemRequestWindow itemRequestWindow = m_RequestWindow.GetComponent<ItemRequestWindow>();

        Network.MessageUserItemStackRecoverPointByItem message
        = ( Network.MessageUserItemStackRecoverPointByItem )_message;

        string main_text = string.Empty;

        string middle_text = string.Empty;

        string recommend_text = string.Empty;

        var game_instance = Singleton<GameStateManager>.Instance;

        int new_point = game_instance.User.Value.training_point;

        // The cached stacks are copied, and ItemUtility.UpdateToList applies the returned stack to
        // the copy. The cache is replaced only when that call returns true.
        var item_list = new List<ItemData>(game_instance.UserItemStacks.Value);
        
        if(ItemUtility.UpdateToList(message.UserItemStack, item_list))
        {
            game_instance.UserItemStacks.UpdateData(item_list);
        }

        // The user is updated before userData is read below, so the dialog shows the new value.
        game_instance.User.UpdateData( message.User );
        Debug.Log( "<color=gray>ユーザーデータを更新した</color>" );

        // m_ItemList takes the refreshed cache, so UseOkButtonCallBack later rebuilds the table
        // from current counts.
        m_ItemList = Singleton<GameStateManager>.Instance.UserItemStacks.Value;

        Network.UserData userData = Singleton<GameStateManager>.Instance.User.Value;

        // Only these three effects show a dialog. Any other returned effect id leaves the screen
        // as it is.
        switch ( message.UserItemStack.effect_id )
        {
            case (int)ItemEffectId.IncreaseMatchPoint://マッチポイント回復/
                main_text = string.Format( DataBase.TextDataManager.Change( "ITEM_USE_RESULT_MESSAGE" ),
                                           DataBase.TextDataManager.Change( "COMMON_GAME_COST" ) );

                // For example, an m_OldPoint of 3 and a new match_point of 10 give "3 >> 10".
                middle_text = m_OldPoint.ToString() + " >> " + userData.match_point.ToString();

                recommend_text = string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "COMMON_QUEST" ) );

                // Captured in a local variable so the nested lambda changes to Quest when run.
                GameScene nextScene = GameScene.Quest;

                //SimpleDialogManager使ってポップアップ/
                SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                    main_text + "\n\n" + middle_text + "\n\n" + recommend_text,
                    () =>
                    {
                        // The scene change is passed to Exit, so it happens once the dialog has
                        // closed. The other button runs UseOkButtonCallBack, which stays on this
                        // screen.
                        SimpleDialogManager.Instance.Exit( () =>
                        {
                            Singleton<GameStateManager>.Instance.GotoScene( nextScene );
                        } );
                    },
                    UseOkButtonCallBack );

                // Relabels both buttons of the open dialog from text keys; PopUp must come first.
                SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.LEFT,
                                                               DataBase.TextDataManager.Change( "COMMON_BUTTON_BACK" ) );

                SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT,
                                                               DataBase.TextDataManager.Change( "COMMON_BUTTON_MIGRATE" ) );
                break;

            //トレーニングポイント回復/
            case (int)ItemEffectId.IncreaseTrainingPoint:

                main_text = string.Format( DataBase.TextDataManager.Change( "ITEM_USE_RESULT_MESSAGE" ),
                                           DataBase.TextDataManager.Change( "COMMON_TRAINING_COST" ) );

                // Same layout as the match case, using the training point saved before sending.
                middle_text = m_OldPoint.ToString() + " >> " + userData.training_point.ToString();

                recommend_text = string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "COMMON_TRAINING_AUTO" ) );

                //SimpleDialogManager使ってポップアップ/
                SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                    main_text + "\n\n" + middle_text + "\n\n" + recommend_text,
                    () =>
                    {
                        SimpleDialogManager.Instance.Exit( () =>
                        {
                            Singleton<GameStateManager>.Instance.GotoScene( GameScene.Training );
                        } );
                    },
                    UseOkButtonCallBack );

                SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.LEFT,
                                                               DataBase.TextDataManager.Change( "COMMON_BUTTON_BACK" ) );

                SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT,
                                                               DataBase.TextDataManager.Change( "COMMON_BUTTON_MIGRATE" ) );
                break;
            // The letter result shows no before/after line, only the message and the
            // recommendation.
            case (int)ItemEffectId.FriendMatchLetter://フレンドマッチの書簡
                                                     //ポップアップメッセージ
                main_text = DataBase.TextDataManager.Change( "UNFRIENDLYMATCH_RECOVERY" );

                //ポップアップメッセージ
                recommend_text = string.Format( DataBase.TextDataManager.Change( "ITEM_RECOMMEND_MESSAGE" ), DataBase.TextDataManager.Change( "COMMON_UNFRIENDLY_MATCH" ) );

                //SimpleDialogManager使ってポップアップ/
                SimpleDialogManager.Instance.PopUp( DialogParam.BUTTON_NUM.TWO,
                                                    main_text + "\n\n" + recommend_text,
                    () =>
                    {
                        SimpleDialogManager.Instance.Exit( () =>
                        {
                        //アンフレンドリーマッチのType変更/遷移しても初期化されないよう/
                        RENLEZA.UserMatch.FriendlyMatchScene.InitialUserMatchType = RENLEZA.UserMatch.UserMatchType.UnFriendlyMatch;

                            Singleton<GameStateManager>.Instance.GotoScene( GameScene.FriendlyMatch );
                        } );
                    },
                    UseOkButtonCallBack );

                SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.LEFT,
                                                               DataBase.TextDataManager.Change( "COMMON_BUTTON_BACK" ) );

                SimpleDialogManager.Instance.ChangeButtonText( DialogParam.BUTTON_TYPE.RIGHT,
                                                               DataBase.TextDataManager.Change( "COMMON_BUTTON_MIGRATE" ) );
                break;
        }


        return true;
    }//SendRecoverCallBack//

    /// <summary>
    /// Only ITEM_EXPIRED is handled here. It returns false for any other status, leaving that to
    /// the caller of this handler.
    /// </summary>
    public bool SendRecoverCallBackError( Network.Message _message, Network.ErrorType _error, Network.StatusCode _status )
    {
        if ( _status == Network.StatusCode.ITEM_EXPIRED )
        {
            SimpleDialogManager.Instance.PopUpUseExpiredItem
            ( () =>
            {
                SimpleDialogManager.Instance.Exit
                ( () =>
                {
                    // Removes every expired stack from the cached list in place. Stacks with an
                    // expires_at of 0 are kept.
                    Singleton<GameStateManager>.Instance.UserItemStacks.Value.RemoveAll(
                        ( ItemData item ) =>
                        {
                            if ( item.expires_at != 0 )
                            {
                                return System.DateTime.Now > Utility.ToDateTime( item.expires_at );
                            }
                            return false;
                        }
                        );

                    // m_ItemList then refers to the pruned cache, and the list is rebuilt with the
                    // view returned to ItemTop.
                    m_ItemList = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
                    UpdateItemListCallBack();
                } );

            } );
            return true;
        }
        return false;
    }

    //-----------------------------------------------------

    #endregion //--- 通信周り ---


    #region --- アイテムをクリックしたときの処理 ---

    //アイテムタイプ別で遷移先チェック//
    private ModeState GetItemTypeScene()
    {
        // Maps the clicked stack's effect id to a mode. PlayerExpUp and PlayerLevelUp open the
        // player list, ShoesGachaTicket opens the shoes window, and every other effect opens the
        // request window.
        switch ( m_CurrentItemData.effect_id )
        {

            // ポジションベース選手経験値 チケット //
            // 選手レベルアップ チケット           //
            case (int)ItemEffectId.PlayerExpUp:
            case (int)ItemEffectId.PlayerLevelUp:
                return ModeState.PlayerList;

            // 靴ガチャチケット //
            case (int)ItemEffectId.ShoesGachaTicket:
                return ModeState.ShoesGacha;
        }

        return ModeState.ItemSelect;
    }//GetItemTypeScene//

    //遷移を行う
    private void SetUseItem()
    {
        //ChangeState移動/
        ModeState nextState = GetItemTypeScene();
        // ChangeState runs before the window is set up, so the previous mode is already recorded
        // when the next window appears.
        ChangeState( nextState );

        switch ( nextState )
        {
            case ModeState.PlayerList:
                m_ItemPlayerWindow.SetUseItem( m_CurrentItemData );
                break;
            case ModeState.ShoesGacha:
                m_ShoesGachaWindow.SetUseItem( m_CurrentItemData );
                break;
            case ModeState.ItemSelect:


                //リクエストウィンドウ起動//
                m_RequestWindow.SetActive( true );

                //アイテムの情報を指定する//
                ItemRequestWindow itemrequestWindow = m_RequestWindow.GetComponent<ItemRequestWindow>();

                itemrequestWindow.SetRequestInfo( m_CurrentItemData );
                break;
        }

    }//SetUseItem//

    //アイテムリストのボタン処理//
    public void OnClickListButton( int _index )
    {
        // The index comes from the row. CreateItemStackList stores the sorted list back into
        // m_ItemList, so row indices match this list.
        m_CurrentItemData = m_ItemList[_index];

        SetUseItem();

        //演出//
        ItemMainWindow_tween.PlayReverse();
    }
    #endregion //--- アイテムをクリックしたときの処理 ---

    #region--- 共通処理 ---

    //選手情報を表示する//
    public IEnumerator ShowPlayerDetail( DataBase.PlayerData playerData, UserPlayerData userPlayerData )
    {
        // The mode is set first so that a back press during loading is handled as PlayerDetail.
        ChangeState( ModeState.PlayerDetail );

        // ロード開始
        LoadingManager.Instance.ShortLoadingDraw( true );

        // Passes the root panel's width as an int, and the coroutine is awaited before the new
        // icons are cleared.
        var function = m_PlayerDetail.Init(
            ( int )m_RootPanel.GetViewSize().x,
            playerData,
            userPlayerData,
            true, true, 0 );

        yield return StartCoroutine( function );

        m_PlayerDetail.NewIconActive = false;

        // ロード終了
        LoadingManager.Instance.DestroyObj();

        // The player list slides out only after loading has finished.
        ItemPlayerWindow_tween.PlayReverse();

        m_playerDetailNameGroup.NewIconActive = false;

        yield break;
    }


    //tweenENDでリバースする処理/
    public void ReverseWindowEnd()
    {
        // Chooses which window to bring in from the current mode. For example, backing out of
        // PlayerList sets ItemSelect with PlayerList as the previous mode, so the main window
        // returns rather than the request window.
        switch ( m_ModeState )
        {
            case ModeState.ItemTop:
                ItemMainWindow_tween.PlayForward();
                break;
            case ModeState.ItemSelect:

                if ( m_PreviousModeState == ModeState.PlayerList )
                {
                    ItemMainWindow_tween.PlayForward();
                }
                else
                {
                    RequestWindow_tween.PlayForward();
                }
                break;
            case ModeState.PlayerList:
                ItemPlayerWindow_tween.PlayForward();
                break;
            case ModeState.PlayerDetail:
                PlayerDetail_tween.PlayForward();
                break;
            case ModeState.ShoesGacha:
                ShoesGachaWindow_tween.PlayForward();
                Debug.Log( "ReverseWindowEnd gacha" );
                break;
        }

    }//ReverseWindowEnd//

    //いろいろ動いているUIを見つける/
    public bool IsActiveTween()
    {
        // Returns true while the current window is away from x 0. ItemSelect and ShoesGacha always
        // return false. For example, in ItemTop before the first slide-in, x is -1800, so the
        // result is true.
        switch ( m_ModeState )
        {
            case ModeState.ItemTop:
                return ( m_ItemMainWindow.transform.localPosition.x != 0 );
            case ModeState.ItemSelect:
                break;
            case ModeState.PlayerList:
                return ( m_ItemPlayerWindow.transform.localPosition.x != 0 );
            case ModeState.PlayerDetail:
                return ( m_PlayerDetail.transform.localPosition.x != 0 );
            case ModeState.ShoesGacha:
                break;
        }
        return false;
    }
    #endregion //--- 共通処理 ---

    #region --- 呼び出し系 ---
    private void PositionDicision()
    {
    }
    #endregion --- 呼び出し系 ---

    #region --- 戻る処理関連 ---

    //GrandMenuの戻るボタン処理/
    public void GrandMenuBackCallBack()
    {
        // Back presses are ignored while the current window is still sliding.
        bool check = IsActiveTween();
        if ( check )
        {
            return;
        }
        switch ( m_ModeState )
        {
            case ModeState.ItemTop:

                // From the top view, back leaves for the scene recorded as the previous one.
                Singleton<GameStateManager>.Instance.GotoScene( Singleton<GameStateManager>.Instance.PrevScene );

                break;

            case ModeState.ItemSelect:

                // The main window is reactivated before the request window slides out.
                m_ItemMainWindow.SetActive( true );
                ChangeState( ModeState.ItemTop );
                RequestWindow_tween.PlayReverse();

                break;
            case ModeState.PlayerList:

                // The player window handles back first. A true result means it consumed the press.
                if ( m_ItemPlayerWindow.CallBackKey() )
                {
                    return;
                }
                else
                {
                    // Reloads from the cache because a ticket may have been used in the player
                    // window, then rebuilds the table.
                    m_ItemList = Singleton<GameStateManager>.Instance.UserItemStacks.Value;
                    ChangeState( ModeState.ItemSelect );
                    ItemPlayerWindow_tween.PlayReverse();
                    UpdateItemList();
                }

                break;
            case ModeState.PlayerDetail:
                // Resets the detail view and returns to the player list.
                ChangeState( ModeState.PlayerList );
                m_PlayerDetail.Reset();
                PlayerDetail_tween.PlayReverse();
                break;
            case ModeState.ShoesGacha:
                // The table is rebuilt from the current m_ItemList without re-reading the cache.
                m_ItemMainWindow.SetActive( true );
                ChangeState( ModeState.ItemTop );
                ShoesGachaWindow_tween.PlayReverse();
                UpdateItemList();
                break;
        }
    }//GrandMenuBackCallBack//

    //シンプルダイアログのコールバック/
    public void SimpleDialogCallback()
    {
        // Closes the dialog, returns to ItemTop and slides the request window out.
        SimpleDialogManager.Instance.Exit();

        ChangeState( ModeState.ItemTop );

        RequestWindow_tween.PlayReverse();//*//
    }

    //チームポイント回復・マッチポイント回復の消費/所持数が0になったらリストから削除/
    public void UseOkButtonCallBack()
    {
        // The rebuild uses m_ItemList, which SendRecoverCallBack has already replaced with the
        // refreshed cache.
        SimpleDialogManager.Instance.Exit();

        UpdateItemListCallBack();
    }
    #endregion //--- 戻る処理関連 ---

    //-----------------------------------------------------
    //							//
    //アイテム所持数表示の主な処理	//
    //							//
    //-----------------------------------------------------
    public void CreateItemStackList()
    {
        // Clears the existing pool first. With a null list nothing new is built and the empty
        // label keeps its current state.
        m_listCreator.kill( true );

        if ( m_ItemList != null )
        {
            if ( m_ItemList.Count > 0 )
            {
                // ID順にソートしてから渡す
                m_ItemList = m_ItemList.SortByDefault( SortOrder.Ascending ).ToList();

                m_listCreator.initTableView( new ArrayList( m_ItemList ) );

                m_NonItemLabel.gameObject.SetActive( false );
            }
            else
            {
                // An empty list shows the no-items label instead of a table.
                m_NonItemLabel.gameObject.SetActive( true );
            }
        }

        // Every pooled row gets the click callback. This runs even when m_ItemList is null, so any
        // remaining rows are rewired.
        if ( m_listCreator.ItemPool != null )
        {
            for ( int i = 0 ; i < m_listCreator.ItemPool.Count ; i++ )
            {
                ItemListInfo itemListInfo
                = m_listCreator.ItemPool[i].GetComponent<ItemListInfo>();

                itemListInfo.callBack = OnClickListButton;
            }
        }
    }
}
