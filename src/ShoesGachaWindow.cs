/*
 * Runs the shoe gacha screen that spends a ticket item. Initial builds the fixed shoe list and
 * shows the selected shoe. SetUseItem binds the ticket item and refreshes the cost and owned-count
 * labels, and OnClickUseItem sends one draw request when enough tickets are held. The success
 * callback takes the new count from the server's item stacks, rebuilds the labels, and opens
 * ShoesGachaDialog with the drawn shoe while the Android back key is rerouted to close it.
 * OnCloseDialog restores that key handler and plays the reverse tween, and FinishDialog hides the
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// ピックアップガチャを管理するクラス.
/// </summary>
public class ShoesGachaWindow : MonoBehaviour {
    [SerializeField]
    private CListPoolCreator ShoesListPool;

    [SerializeField]
    private GetShoesDetail ShoesDetail;

    [SerializeField]
    private RENLEZA.Item.UseItemDetail mItemDetail;
    [SerializeField]
    private TweenButtonCustom mSearchPlayerTweenButton;                 // 検索ボタンのトゥイーンのスクリプト
    [SerializeField]
    private TweenButtonCustom mUseItemTweenButton;                      // アイテム使用ボタンのトゥイーンのスクリプト
    [SerializeField]
    private UIButton mUseItemButton;
    [SerializeField]
    private UILabel ButtonTitleLabel;
    [SerializeField]
    private UILabel NeedTicketLabel;
    [SerializeField]
    private UILabel TicketAmount;

    [SerializeField]
    private ShoesGachaDialog ShoesGachaDialogScript;

    [SerializeField]
    private TweenScale Dialog;


    /// <summary>
    /// Set by SetUseItem and changed in place by SuccessShoesGachaCallBack. It must be set before
    /// InitItemAmount, CheckAbleUseItem or a draw runs, since they read it directly.
    /// </summary>
    private Network.ItemData mSelectItemData = null;            // 使用するアイテムのデータ

    private ItemScene mItemScene = null;

    /// <summary>
    /// The back-key handler that was active before the result dialog opened; OnCloseDialog puts it
    /// back.
    /// </summary>
    private System.Action BackKeyCallback = null;

    /// <summary>
    /// Stays -1 until a list item is clicked, and Initial's SetSelectShoes looks it up as it is.
    /// </summary>
    private int selectShoesId = -1;
    /// <summary>
    /// InitItemAmount overwrites this with 100 before any label shows it. It is also sent as the
    /// draw's Price.
    /// </summary>
    private int requireItemCount = 65535;

    public void Initial(ItemScene itemScene)
    {
        this.mItemScene = itemScene;

        CreatePlayerList();

        SetSelectShoes();
    }

    /// <summary>
    /// アイテム使用部分をセットする.
    /// </summary>
    /// <param name="itemData">Item data.</param>
    public void SetUseItem( Network.ItemData itemData ) {
        mSelectItemData = itemData;

        mItemDetail.Setup(mSelectItemData);

        // Marks the first list entry as selected and repeats that click through OnClickShoesItem,
        // which returns early if the pool has no selected object yet.
        ShoesListPool.itemClicked(0);
        OnClickShoesItem(0);
        mUseItemButton.gameObject.SetActive(true);


        // Must run before NeedTicketLabel is written, because that label prints requireItemCount:
        // 100 followed by the COMMON_TICKETS text.
        InitItemAmount();


        //　使用ボタンの表記を設定する
        ButtonTitleLabel.text = 1 + DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_TRIAL_NUMBER" );

        NeedTicketLabel.text = requireItemCount + DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_TICKETS" );
    }

    /// <summary>
    /// 現在入手している所持数
    /// </summary>
    private void InitItemAmount(){
        // The cost is fixed at 100 per draw. With cnt 120 the plain count shows and the button is
        // enabled; with cnt 99 the count is wrapped in NGUI color markup and the button is
        // disabled.
        requireItemCount = 100;
        if(mSelectItemData.cnt >= requireItemCount )
        {
            //..必要数以上は通常表示
            TicketAmount.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_POSSESSION_NUMBER") + "　" + mSelectItemData.cnt;
            SetEnableUseItemButton(true);
        }
        else
        {
            //..必要数未満は赤の色反転表示
            TicketAmount.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_POSSESSION_NUMBER") + "　[ff0000]" + mSelectItemData.cnt + "[-]";
            SetEnableUseItemButton(false);
        }
    }

    /// <summary>
    /// 使用ボタンの有効化
    /// </summary>
    /// <param name="enable">If set to <c>true</c> enable.</param>
    private void SetEnableUseItemButton(bool enable) {
        mUseItemButton.isEnabled = enable;

        // Child labels are recolored to the button's default or disabled color so that the text
        // matches the button's enabled state.
        var color = enable ? mUseItemButton.defaultColor : mUseItemButton.disabledColor;
        foreach(var label in mUseItemButton.GetComponentsInChildren<UILabel>())
        {
            label.color = color;
        }
    }

    private void SetSelectShoes()
    {
        // Looks up the shoe for the current selectShoesId, which is -1 before any selection.
        var shoesData = DataBase.Shoes.Get(selectShoesId);

        ShoesDetail.Setup(shoesData);
    }

    // ピックアップガチャのリストを生成.
    private void CreatePlayerList() {

        // The listed shoe ids are fixed here, and the list pool receives them as an ArrayList of
        // ints.
        List<int> resultList = new List<int>() { 2009, 2011, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 };
        int[] cardIdArray = resultList.ToArray();

        IList resultListIList = new ArrayList (cardIdArray);
        ShoesListPool.initTableView (resultListIList, null, 0 );
        
        // リストアイテムをクリックした時のイベント登録
        ShoesListPool.InfiniteItemItemIsClickedEvent += OnClickShoesItem;
        
        // リストアイテム内のボタンがクリックされた時のイベント登録(選手詳細)
        ShoesListPool.InfiniteItemItemIsButtonPushEvent += OnClickPlayerDetail;

    }

    private void SendShoesGacha()
    {
        // GachaGroupId comes from the ticket's effect_value and Price from requireItemCount, so
        // InitItemAmount must already have run.
        Network.MessageGachaPlay msg = new Network.MessageGachaPlay( SuccessShoesGachaCallBack, ErrorShoesGachaCallBack )
        {
            GachaGroupId = mSelectItemData.effect_value,
			PaymentType = 3,//チケットで引く場合はPaymentMyTicket
			UseItemId   = mSelectItemData.item_id,
			Price = requireItemCount,
			PlayCnt     = 1,
		};
		
		msg.Send ();

		//　先にダイアログを閉じる
        Dialog.onFinished.Clear();
	}

	public bool SuccessShoesGachaCallBack( Network.Message _result ) {
		Network.MessageGachaPlay result = _result as Network.MessageGachaPlay;

        // Finds the used ticket among the returned stacks. If the server returns no stack for it,
        // the stored count becomes 0.
        IEnumerable<Network.ItemData> itemStack = result.UserItemStacks.Where((Network.ItemData item) => {
            return item.item_id == mSelectItemData.item_id;
        });
        if ( itemStack.Any() ) {
            int value = itemStack.First().cnt;
            mSelectItemData.cnt = value;
        } else {
            mSelectItemData.cnt = 0;
        }

        // Refreshes the detail panel and the count label from the new value, which disables the
        // button when fewer than 100 remain.
        mItemDetail.Setup(mSelectItemData);
        InitItemAmount();

        // Replaces the shared item stacks so that other screens see the spent tickets.
        Singleton<GameStateManager>.Instance.UserItemStacks.UpdateData(result.UserItemStacks);


        List<BonusItemData> bonusDatas = new List<BonusItemData>();

		Debug.Log("SuccessShoesGachaCallBack" );
		// Each returned target becomes one BonusItemData, logged field by field.
		for( int i = 0; i < result.GetTargets.Count; i++ )
		{
			Debug.Log( "-----" );
			Debug.Log( "index : "+i );
			Debug.Log( "cnt : "+result.GetTargets[i].cnt );
			Debug.Log( "player : "+result.GetTargets[i].player_id + " (level="+result.GetTargets[i].level+")" );
			Debug.Log( "item : "+result.GetTargets[i].item_id );
			Debug.Log( "inventory_category_id : "+result.GetTargets[i].inventory_category_id );
			Debug.Log( "inventory_value_id : "+result.GetTargets[i].inventory_value_id );

			bonusDatas.Add( new BonusItemData( result.GetTargets[i].item_id,
			                                  result.GetTargets[i].player_id,
			                                  result.GetTargets[i].cnt,
			                                  result.GetTargets[i].inventory_category_id,
			                                  result.GetTargets[i].inventory_value_id ) );
		}

		// 取得したシューズのレアリティを表示する
        string title = "SPシューズガチャ";
        // Only the first bonus is read and looked up as a shoe, so at least one target must come
        // back.
        var getShoesData = DataBase.Shoes.Get(bonusDatas[0].InventoryValueId);

        // The message is the COMMON_STAR_NUMBER text for the shoe's rarity inside color markup,
        // followed by the shoe name and the COMMON_GET_MESSAGE text.
        string message = "[ffd515]" + DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_STAR_NUMBER", getShoesData.rarity) + "[-]";
        message += DataBase.TextDataManagerBase<DataBase.ShoesNames>.Change(getShoesData.shoes_id);
        message += DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_GET_MESSAGE");

		// Saves the current back-key handler before replacing it, so OnCloseDialog can restore it.
		// After that the dialog is initialized, its opening tween started and its object
		// activated.
		BackKeyCallback = Singleton<GameStateManager>.Instance.CallBackAndroidKey;
		Action callBackKey                   = delegate()
		{
			OnCloseDialog();
		};
		Singleton<GameStateManager>.Instance.CallBackAndroidKey = callBackKey;
		
		ShoesGachaDialogScript.Initial( bonusDatas, title, message );
		ShoesGachaDialogScript.PlayForwardScale();
		ShoesGachaDialogScript.gameObject.SetActive( true );

		return true;
	}

	/// <summary>
	/// ガチャ実行時のエラーのコールバック処理
	/// </summary>
	/// <returns><c>true</c>, if the error was handled here, <c>false</c> otherwise.</returns>
    /// <param name="_message">このコールバックが呼ばれる前に送ったメッセージ</param>
    /// <param name="_error">このコールバックが呼ばれる前に起こったエラーの種類</param>
    /// <param name="_status">このコールバックが呼ばれる前に送ったメッセージに対する結果</param>
    public bool ErrorShoesGachaCallBack( Network.Message _message, Network.ErrorType _error, Network.StatusCode _status ) {
		Debug.Log("ErrorShoesGachaCallBack" );

        // Only NOT_ENOUGH_POINT shows a popup and returns true. The other listed codes and any
        // unlisted one are at most logged, and they fall through to return false.
        switch ( _status ) {
		case Network.StatusCode.INVALID_REQUEST_PRICE:					//指定した課金タイプの場合の電力が足りてない
			{
				Debug.Log("INVALID_REQUEST_PRICE" );
			}
			break;
		case Network.StatusCode.UNKOWN_PAYMENT_TYPE:					//不正な課金タイプ
			{
				Debug.Log("UNKOWN_PAYMENT_TYPE" );
			}
			break;
		case Network.StatusCode.NOT_ENOUGH_POINT:					//ポイントが足りていない
			{
				Debug.Log("NOT_ENOUGH_POINT" );

                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
                    , DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DRAFT_ERROR_MESSAGE_NONE_TICKET"), 
    				delegate()
    				{
    					SimpleDialogManager.Instance.Exit();
    				});
				return true;
			}
        }

        return false;
    }

    /// <summary>
    /// リストの作成が完了しているかどうか.
    /// </summary>
    /// <returns>The table view.</returns>
    public bool IsFinishCreateShoesList()
    {
        return ShoesListPool.IsFinishedRefresh;
    }

    /// <summary>
    /// リストアイテムがクリックされた時の挙動.
    /// </summary>
    /// <param name="index">Index.</param>
    public void OnClickShoesItem(int index)
    {
        // Returns early while the pool has no selected object.
        if (ShoesListPool.getSelectObject() == null)
        {
            return;
        }

        //リストアイテムの全ての選択中状態解除.
        List<Transform> MemberListItemList = ShoesListPool.ItemPool;

        GetShoesListItem selectListItem = ShoesListPool.getSelectObject().GetComponent<GetShoesListItem>();

        // Every pooled row loses its highlight and receives the new selected id; then only the
        // clicked row is lit below.
        for( int i = 0; i < MemberListItemList.Count; i++ )
        {
            if( MemberListItemList[i] != null )
            {
                GetShoesListItem listItem  = MemberListItemList[i].GetComponent<GetShoesListItem>();
                if( listItem != null )
                {
                    listItem.changeBackLightActive( false );
                    listItem.SetSelectShoesId( selectListItem.ShoesID );
                }
            }
        }

        //選択中アイテムの状態切り替え
        if( selectListItem != null )
        {
            selectListItem.changeBackLightActive( true );
        }

        // The stored id then feeds SetSelectShoes and GetSelectShoesData.
        selectShoesId = selectListItem.ShoesID;

        Debug.Log(selectShoesId);

        SetSelectShoes();
    }

    public DataBase.ShoesData GetSelectShoesData()
    {
        return DataBase.Shoes.Get(selectShoesId);
    }

    /// <summary>
    /// リストアイテム内のボタンがクリックされた時の挙動.
    /// 選手の詳細を表示
    /// </summary>
    public void OnClickPlayerDetail() {
        // The clicked button's name is split on '_' and its second part parsed as a user player
        // id, so "button_42" gives 42. UseItemPlayerListItem names its button this way. A name
        // without a number in that position makes int.Parse throw.
        int uniqueId = int.Parse( UIButton.current.name.Split( '_' )[ 1 ] );
        Network.UserPlayerData[] memberDatas = Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
        Network.UserPlayerData memberData = null;
        // Linear search over the user's players, stopping at the first match.
        for ( int i = 0; i < memberDatas.Length; i++ ) {
            if ( memberDatas[ i ].user_player_id == uniqueId ) {
                memberData = memberDatas[ i ];
                break;
            }
        }
        StartCoroutine( this.mItemScene.ShowPlayerDetail( DataBase.Players.Get( memberData.player_id ), memberData ) );
    }

    /// <summary>
    /// ピックアップガチャウィンドウを開いたときの戻るボタンのコールバック
    /// </summary>
    /// <returns><c>true</c>, if key was called, <c>false</c> otherwise.</returns>
    public bool CallBackKey() {
        // 操作を可能に戻す
        Singleton<GrandMenuManager>.Instance.SetEnableTouchScreen( false );

        // トゥウィーンをリセットしておく, Update()は継続しているため
        mSearchPlayerTweenButton.Reset();
        // Resets both tween buttons and returns false, leaving the back navigation itself to the
        // caller.
        mUseItemTweenButton.Reset();

        // メニューに戻る時は何も処理しない
        return false;
    }

    /// <summary>
    /// アイテム使用の前にチェックして、必要数に足りない場合はTrueを返す
    /// </summary>
    /// <returns><c>true</c>, if the item count is not enough, <c>false</c> otherwise.</returns>
    public bool CheckAbleUseItem( Action callback = null ) {
        // Returns true when the count is short: with requireItemCount 100, cnt 99 gives true and
        // cnt 100 gives false.
        if (requireItemCount > mSelectItemData.cnt)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// アイテムが使用される.
    /// </summary>
    public void OnClickUseItem() {
		Debug.Log("OnClickUseItem" );
		if ( CheckAbleUseItem( null ) ) {
			return;
		}

        // Only ShoesGachaTicket sends a draw; any other effect id does nothing after the count
        // check.
        ItemEffectId isid = (ItemEffectId)mSelectItemData.effect_id;

        switch (isid)
        {
            case ItemEffectId.ShoesGachaTicket:  // シューズガチャチケット
            {
                
                SendShoesGacha();
                break;
            }
        }
	}

	/// <summary>
	/// ガチャ排出結果のダイアログを閉じる
	/// </summary>
	public void OnCloseDialog()
	{
		// Restores the handler saved in SuccessShoesGachaCallBack before the closing animation
		// starts.
		Singleton<GameStateManager>.Instance.CallBackAndroidKey = BackKeyCallback;
		
		// 閉じた後の処理を設定
		Dialog.onFinished.Add( new EventDelegate(  FinishDialog ) );

		// ダイアログのPlayReverseを実行
		ShoesGachaDialogScript.PlayReverseScale();
    }
    
	/// <summary>
	/// ダイアログのPlayReverseが呼ばれた後と
	/// スキップ機能で終了した場合に通る
	/// </summary>
	public void FinishDialog()
	{
		// ダイアログを閉じる
		ShoesGachaDialogScript.gameObject.SetActive( false );

        
        
		//　先にダイアログを閉じる
        Dialog.onFinished.Clear();
    }
}
