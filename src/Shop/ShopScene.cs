/*
 * Runs the shop screen. Start waits for the calling scene and the purchase listener, then
 * Initialize shows the point-pack tab and requests its list from ShopApiManager. Each tab's server
 * response is turned into ItemListData or HistoryData and rendered by its own CListPoolCreator.
 * Tapping a row checks its BuyStatus, slides the tag window out and the detail panel in, and
 * DrawDetailData copies that row's ID and price fields into members. OnDetailYesCallback later
 * reads those members to send the purchase call that matches m_ShopType, and its callback stores
 * the new balance and shows a completion dialog. The dialog's OK refreshes the list and slides
 * back. m_ShopType chooses the list, fields and API call throughout, and m_ShopDisp records Top or
 * Detail so the tween-end callbacks and the menu back button know which way to move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataBase;
using Network;

namespace Shop
{
    /// <summary>
    /// ショップ表示関連の制御
    /// </summary>
    public class ShopScene : MonoBehaviour
    {
        /// <summary> CT購入状態 </summary>
        private enum BuyStatus
        {
            /// <summary>
            /// Available carries no text key. Each failure value maps to a message through its
            /// attribute, which the click handlers read with GetTextResourceKey and pass to
            /// TextDataManager.Change.
            /// </summary>
            Available = 0,

            [TextResourceKey("DRAFT_ERROR_MESSAGE_NONE_CT_POINT")]
            PurchasePointNotEnough = 1,

            [TextResourceKey("DRAFT_ERROR_MESSAGE_NONE_TEAM_POINT")]
            GamePointNotEnough = 2,

            /// <summary>
            /// Only GetPlayerSlotBuyStatus returns this, when the extra player-slot count or the
            /// inventory limit has reached its constant cap.
            /// </summary>
            [TextResourceKey("SHOP_BUY_ITEM_MAX__MESSAGE")]
            CantCarryAnyMore = 3,

            /// <summary>
            /// Expired and SoldOut come only from GetPlayerSlotBuyStatus when data.CanBuy is false,
            /// and data.IsExpired picks between them.
            /// </summary>
            [TextResourceKey("SHOP_LIMITED_SOLDOUT_MESSAGE_TIME")]
            Expired = 4,

            [TextResourceKey("SHOP_LIMITED_SOLDOUT_MESSAGE_COUNT")]
            SoldOut = 5,
        }

        /// <summary> ショップ表示形態 </summary>
        private enum DisplayMode
        {
            /// <summary>
            /// ReverseWindowEnd and ReverseDetailEnd read this mode to choose the next slide, and
            /// SetGrandMenuBack reads it to choose between leaving the scene and returning to the
            /// list.
            /// </summary>
            Top,     //< タグウィンドウの上に履歴ウィンドウとリストが出ている状態 
            Detail,  //< タグウィンドウが消え, 履歴ウィンドウとリストが横に飛んでいった状態
        }

        #region メンバ変数

        /// <summary> 購入時に渡すデベロッパーペイロード </summary>
        string m_DeveloperPayload = string.Empty;

        /// <summary> 商品のGoogle Playストア IAPID </summary>
        string m_ProductId = string.Empty;

        ///<summary> ユーザーの持っているCTポイント </summary>
        int m_UserIapPoint;  

        /// <summary> アイテム名 </summary>
        string m_ShopItemName = string.Empty;

        /// <summary> 商品のGoogle Playストアの価格(文字列) </summary>
        string m_StringPrice = string.Empty;

        /// <summary> 実際の通信部分の管理クラスへの参照 </summary>
        ShopApiManager m_ShopApi = new ShopApiManager();

        /// <summary> カテゴリID </summary>
        private int CategoryId;

        /// <summary> ショップアイテムID </summary>
        private int m_ShopItemId;

        /// <summary> 商品値段 </summary>
        private int m_Price;

        /// <summary>  所持限界枠 </summary>
        private int InventoryLimit;

        /// <summary> 販売制限タイプ </summary>
        private ShopLimitType m_LimitType;

        /// <summary> 新しい履歴情報が有るかどうか確認する</summary>
        private bool m_newHistoryExists = false;

        /// <summary> 課金ポイントのリスト </summary>
        List<ItemListData> m_IapList = new List<ItemListData>();

        /// <summary> アイテムのリスト </summary>
        List<ItemListData> m_ItemList = new List<ItemListData>();

        /// <summary> 選手枠のリスト </summary>
        List<ItemListData> m_PossessionCountList = new List<ItemListData>();

        /// <summary> 履歴データ </summary>
        List<HistoryData> m_HistoryData = new List<HistoryData>();

        /// <summary> ポップアップ上の絞り込みタグ </summary>
        List<string> m_SearchPopupTexts;

        /// <summary> ボタン押し中フラグ </summary>
        [SerializeField, Header("--- ボタン押し中 ---")] private bool m_isOnButton = false;

        /// <summary> 現在のShopのタイプ </summary>
        [Header("--- 現在のShopタイプ ---"), SerializeField]
        private ShopType m_ShopType = ShopType.PurchasePointList;

        /// <summary> ショップ表示形態 </summary>
        [SerializeField]
        private DisplayMode m_ShopDisp = DisplayMode.Top;

        /// <summary> 現在の履歴検索タイプ </summary>
        private HistorySelectType m_SelectType = HistorySelectType.All;

        #region TagWindow

        /// <summary>
        /// Start places this window off-screen and records that as its tween start, so PlayForward
        /// slides it into view and PlayReverse slides it back out. MainTagChange(0) selects the
        /// first tab.
        /// </summary>
        [Header("--- TagWindow ---"), SerializeField]
        private TagWindowEvent m_TagWindow;

        #endregion // TagWindow

        #region Window

        /// <summary> ウィンドウの大枠。 </summary>
        [Header("--- Window ---"), SerializeField, Tooltip("タブで切り替える表示内容を表すゲームオブジェクトを指定します。")]
        private GameObject[] m_ShopWindows;

        #endregion // Window

        #region ListPool

        /// <summary>
        /// Each pool is built with initTableView from an ArrayList copy of its list (m_IapList
        /// here). The int that a row's ShopListInfo callback passes back is used as an index into
        /// that same list.
        /// </summary>
        [Header("--- ListPool ---"), SerializeField]
        private CListPoolCreator m_CtlistCreator;

        [SerializeField]
        private CListPoolCreator m_ItemlistCreator;

        [SerializeField]
        private CListPoolCreator m_PlayerCountlistCreator;

        [SerializeField]
        private CListPoolCreator m_HistorylistCreator;

        #endregion // ListPool

        #region History

        /// <summary>
        /// PageInfoChanged is subscribed in Start and removed in OnDestroy. CurrentViewType decides
        /// which history request CommunicateToGetHistory sends.
        /// </summary>
        [Header("--- 履歴関連 ---"), SerializeField] 
        private History m_ShopHistory;

        #endregion // History

        #region Select

        /// <summary>
        /// Start fills this popup with the four filter labels. UpdateSelectHistory casts the chosen
        /// id to HistorySelectType.
        /// </summary>
        [Header("--- 絞り込みWindow関連 ---"), SerializeField]
        private CTPopupList m_SelectList;

        /// <summary> 絞り込みWindowの参照 </summary>
        [SerializeField]
        private GameObject m_SelectWindowSet;

        #endregion // Select

        #region ItemDetail

        /// <summary> 詳細欄 </summary>
        [Header("--- 商品詳細 ---"), SerializeField]
        private ShopItemDetail m_ItemDetail;

        #endregion //ItemDetail

        #region Settlement

        [SerializeField, Header("--- 資金決済法表示関連 ---")]
        private GameObject m_SettlementButton;

        /// <summary>
        /// OnClickSettlementClose hides this dialog and re-shows the windows that were hidden
        /// behind it.
        /// </summary>
        [SerializeField] private GameObject m_SettlementDialog;
        [SerializeField] private UIScrollBar m_SettlementBar;
        /// <summary>
        /// GetIapListCallback appends the settlement message here when the point-pack list is not
        /// empty.
        /// </summary>
        [SerializeField] private UITextList m_SettlementText;

        #endregion // Settlement

        #region IapPointList

        /// <summary> CTポイント欄 </summary>
        [Header("--- リスト表示関連 ---"), SerializeField]
        GameObject IapPointNotFoundLabel;

        #endregion // IapPointList

        #region CTPointViewWindow

        /// <summary>
        /// OnClickCTPointViewWindow fills this view from a balance request. While it is active, the
        /// menu back button closes it before doing anything else.
        /// </summary>
        [Header("-------------CTポイントビュー-----------------"), SerializeField]
        private CTPointAnnounceView m_CtpointView;

        #endregion // CTPointViewWindow
        #region Metaps Button
        /// <summary>
        /// Start sets this button's visibility from the METAPS_ACTIVE_FLAG constant; it shows only
        /// when the value is 1.
        /// </summary>
        [SerializeField, Header("-------------Metaps Button ー-----------------")]
        private GameObject m_MetapsButton;
        #endregion //Metaps Button

        #endregion // メンバ変数

        #region protected or private method

        #region 初期読み込み
        /// <summary>
        /// 開始時の初期化処理
        /// </summary>
        private IEnumerator Start()
        {
            // Fading out first keeps the set-up steps below from being seen.
            Singleton<FadeManager>.Instance.FadeOut();
            // 呼び出しもとシーンの読み込みが完了するまで待機
            while(!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
            {
                // In a Unity coroutine, yielding a non-null value resumes on the next frame, so
                // this checks the load flag once per frame until the calling scene has finished
                // loading.
                yield return (true);
            }
            // The loading indicator stays up until GetIapListCallback calls DestroyObj after the
            // first list response.
            LoadingManager.Instance.ShortLoadingDraw(true);

            // タグウィンドウを画面外の左側に配置
            float xPos = Screen.width + 400f;
            // Both windows start left of the screen at x = -(Screen.width + 400), so a screen 1080
            // pixels wide gives x = -1480 at y = 35.
            float yPos = 35f;
            m_TagWindow.transform.localPosition = new Vector3(-xPos, yPos);
            // Recording the off-screen spot as the tween's start means PlayForward slides in from
            // here and PlayReverse returns here.
            m_TagWindow.GetComponent<TweenPosition>().SetStartToCurrentValue();

            //最初はリストエリア側に配置しておく
            m_ItemDetail.transform.localPosition = new Vector3(-xPos, yPos);
            m_ItemDetail.TweenPosition.SetStartToCurrentValue();
            // The detail point view starts hidden. SetGrandMenuBack checks its active state to
            // decide what the back button does.
            m_CtpointView.SetActiveWindow(false);

            // 履歴操作用のデリゲート
            m_ShopHistory.PageInfoChanged += OnHistoryPageCallback;

            // ここに代入
            m_SearchPopupTexts = new List<string>()
            {
                TextDataManager.Change("DELIVERYBOX_NARROWING_ALL"),//すべて
                TextDataManager.Change("COMMON_CURRENCY_NAME"),//コイン
                TextDataManager.Change("DELIVERYBOX_NARROWING_CTPOINT"),//CTポイント
                TextDataManager.Change("DELIVERYBOX_NARROWING_TEAMPOINT"),//チームポイント
            };

            //一度ポップアップのテキスト部分を全て削除
            m_SelectList.items.Clear();

            // The labels are copied in order (all, coin, CT point, team point), so the popup shows
            // them in that order.
            for (int i = 0; i < m_SearchPopupTexts.Count; i++)
            {
                m_SelectList.items.Add(m_SearchPopupTexts[i]);
            }

            // The popup's default is the first label, the "all" entry, which matches
            // m_SelectType's initial HistorySelectType.All.
            m_SelectList.value = m_SearchPopupTexts[0];
          
            //読み込み初回はMetapsボタンはオフ。
            m_MetapsButton.SetActive(false);
            //定数設定に応じてMetapsボタンを表示
            m_MetapsButton.SetActive(GameConstants.Get("METAPS_ACTIVE_FLAG").intValue == 1);
           

            //初期化マネージャーが初期化されるまで待機
            var listener = Singleton<GameStateManager>.Instance.GetComponent<PurchaseEventListener>();
            // Initial starts the listener. The loop below polls IsSuccessInit instead of waiting
            // on a callback.
            listener.Initial();
            
            //待ち時間
            float time = 0;
            // Each failed check waits one second and adds 1 to time, so a listener that never
            // succeeds lets the loop exit after the tenth wait, about 10 seconds. Start then goes
            // on whether or not initialization succeeded, and a successful check exits at once.
            for (;;)
            {
                if (!listener.IsSuccessInit)
                {
                    ++time;
                    yield return new WaitForSeconds(1);
                    if (time >= 10)
                        break;
                }
                else
                {
                    break;
                }
            }
          
            // Waits one more frame before StartGame runs Initialize.
            yield return (true);

            //初期化
            Singleton<GameStateManager>.Instance.StartGame(Initialize);

            //Swrveでショップ表示の回数とタイミングを記録
            SwrveComponent.Instance.SDK.NamedEvent("shop.view");
        }

        /// <summary>
        /// オブジェクト破棄タイミング
        /// </summary>
        private void OnDestroy()
        {
            // Removes the handler added in Start so History no longer calls back into this
            // destroyed component.
            m_ShopHistory.PageInfoChanged -= OnHistoryPageCallback;
        }

        private void Update()
        {
        }

        
        //初期読み込みで必要な部分
        void Initialize()
        {
            // The point-pack window is shown at once, but its rows appear only when
            // GetIapListCallback receives the server list.
            SetActiveWindow(ShopType.PurchasePointList);

            // 課金ポイントの商品リストを取得
            m_ShopApi.GetShopIapList(GetIapListCallback);

            // タグ切り替え
            m_TagWindow.MainTagChange(0);
        }

        #endregion

        #region 初期化
        /// <summary>
        /// 課金ポイント・マスターデータリスト表示初期化
        /// </summary>
        private void InitCtPointList()
        {
            // 初期化と同時に商品名やら購入可能数やら表示
            m_CtlistCreator.initTableView(new ArrayList(m_IapList));
           
            // クリックコール設定
            for (int i = 0; i < m_CtlistCreator.ItemPool.Count; i++)
            {
                // Every pooled row gets the same handler, and the index it reports selects the
                // entry in m_IapList.
                ShopListInfo info = m_CtlistCreator.ItemPool[i].GetComponent<ShopListInfo>();
                info.SetCallback(OnCTPointListCallback);
            }
        }

        /// <summary>
        /// アイテムリスト表示初期化
        /// </summary>
        private void InitItemList()
        {
            Debug.Log("<color=gray>Initialize Item List</color>");
            
            // 初期化と同時に商品名やらアイコンやら表示
            m_ItemlistCreator.initTableView(new ArrayList(m_ItemList));

            // クリックコール設定
            for (int i = 0; i < m_ItemlistCreator.ItemPool.Count; i++)
            {
                // Item rows report indices into m_ItemList, which OnItemListCallback and
                // GetItemBuyStatus both read.
                ShopListInfo info = m_ItemlistCreator.ItemPool[i].GetComponent<ShopListInfo>();
                info.SetCallback(OnItemListCallback);
            }
        }

        /// <summary>
        /// 選手枠リスト表示初期化
        /// </summary>
        private void InitPlayerCountList()
        {
            // 初期化と同時に商品名やらアイコンやら表示
            m_PlayerCountlistCreator.initTableView(new ArrayList(m_PossessionCountList));
            
            // クリックコール設定
            for (int i = 0; i < m_PlayerCountlistCreator.ItemPool.Count; i++)
            {
                // Slot rows report indices into m_PossessionCountList, which
                // GetPlayerSlotBuyStatus reads.
                ShopListInfo info = m_PlayerCountlistCreator.ItemPool[i].GetComponent<ShopListInfo>();
                info.SetCallback(OnPlayerCountListCallback);
            }
        }

        /// <summary>
        /// 購入履歴リスト初期化
        /// </summary>
        void InitHistoryList(int _itemCount, int _currentPageNumber)
        {
            // Renders m_HistoryData, so callers refill it with InitHistoryData before calling
            // this.
            Debug.Log("<color=lime>InitHistoryList 履歴リスト初期化（itemCount = " + _itemCount 
                + ", pageNumber = " + _currentPageNumber + "）</color>");
            
            // 初期化と同時に商品名やら日付やら表示
            m_HistorylistCreator.initTableView(new ArrayList(m_HistoryData));

            // Gives the History component the total item count and the current page so it can show
            // paging.
            m_ShopHistory.SetHistoryPage(_itemCount, _currentPageNumber);
        }
        #endregion

        #region 通信後コールバック
        /// <summary>
        /// 購入ポイントリスト取得に成功した場合のコールバック
        /// </summary>
        private void GetIapListCallback(int _iapPoint, string _payload, ShopIapPointData[] _list)
        {
            // GrandMenuへ渡す関数を登録
            Singleton<GrandMenuManager>.Instance.BackCallback = SetGrandMenuBack;

            // 受け取ったユーザーのIAP持ちポイント,ペイロードを記録
            m_UserIapPoint = _iapPoint;

            //受け取ったペイロードをメンバ変数に記録
            m_DeveloperPayload = _payload;

            // 全表示シーンでの共通表示の更新
            Singleton<GrandMenuManager>.Instance.UpdateCtPoint(m_UserIapPoint);
            // The menu back button is routed to SetGrandMenuBack only once this first response
            // arrives, because the assignment above runs at the start of this callback.
            Debug.Log("<color=lime>ポイント残高 = </color>" + m_UserIapPoint + "\n"
                    + "<color=lime>ペイロード   = </color>" + m_DeveloperPayload);

            // アイテムが空だったら, 商品クリックできないようにする
            if (0 < _list.Count())
            {
                // Conversion must come first because InitCtPointList builds its rows from
                // m_IapList.
                InitShopIapListData(_list);
                InitCtPointList();

                //資金決済法に関する表示に使われるリスト構成情報を追加
                m_SettlementText.Add(TextDataManager.Change("COMMON_ACT_ON_SETTLEMENT_MESSAGE"));

                //サーバーから情報を受け取ったので不可視に
                IapPointNotFoundLabel.SetActive(false);
            }
            else
            {
                //何かしらの理由でリスト内に情報が無いので処理中テキストを表示
                IapPointNotFoundLabel.SetActive(true);
            }
            //リスト追加終わったら読み込み中のアニメーション表示を削除
            LoadingManager.Instance.DestroyObj();
            // FadeIn runs SlideMainWindowIn when it ends, which brings the tag window in from its
            // off-screen start.
            Singleton<FadeManager>.Instance.FadeIn(0.5f, SlideMainWindowIn);        
        }

        /// <summary>
        /// アイテム商品リスト取得に成功した場合のコールバック
        /// </summary>
        private void GetItemListCallback(ShopInfoItemData[] _list, int _inventoryLimit)
        {
            // Called from OnClickTagItem and from PopUpRightButtonCallback after an item purchase.
            Debug.Log("<color=gray>アイテムの商品リスト取得</color>");
            
            //所持枠データの更新, アイテムリスト初期化
            InventoryLimit = _inventoryLimit;

            // m_ShopType changes only here, when the response arrives, not when the tab is tapped.
            // The list data is replaced before the window is shown and the rows are rebuilt.
            InitShopItemListData(_list);
            m_ShopType = ShopType.ItemList;
            SetActiveWindow(m_ShopType);
            InitItemList();
        }

        /// <summary>
        /// 所持枠リスト取得に成功した場合のコールバック
        /// </summary>
        private void GetInfoListCallback(ShopInfoItemData[] _list, int _inventoryLimit)
        {
            Debug.Log("<color=gray>所持枠のリスト取得</color>");
            
            //所持枠データの更新, 所持枠リスト初期化
            InventoryLimit = _inventoryLimit;

            // Every slot row is given the current inventory limit along with its item data.
            InitShopPlayerCountListData(_list, _inventoryLimit);
            m_ShopType = ShopType.PossessionList;
            SetActiveWindow(m_ShopType);
            InitPlayerCountList();
        }

        /// <summary>
        /// 購入履歴のCallback
        /// </summary>
        private void GetHistoryCallback(int _itemCount, int _currentPageNumber, List<PurchaseData> _historys)
        {
            Debug.Log("<color=lime>GetHistoryCallback</color>");
            
            //課金履歴か消化履歴か確認してから初期化
            InitHistoryData(_historys);
            m_ShopType = ShopType.History;
            SetActiveWindow(m_ShopType);
            InitHistoryList(_itemCount, _currentPageNumber);
        }

        /// <summary>
        /// アイテム履歴情報更新時に呼び出されるCallback
        /// </summary>
        private void GetUpdateHistoryCallback(int _itemCount, int _currenPageNumber, int _maxPageNumber, List<PurchaseData> _histories)
        {
            Debug.Log("<color=lime>アイテム履歴コールバック実行</color>");
          
            //履歴情報更新時はアイテム履歴はすごく数が多いので, 全部破棄するようにした
            m_HistorylistCreator.kill();
            InitHistoryData(_histories);
            InitHistoryList(_itemCount, _currenPageNumber);
        }
        /// <summary>
        /// 課金履歴更新時によびだされるコールバック
        /// </summary>
        private void GetUpdateIapHistoryCallback(int _itemCount, int _currentPageNumber, int _maxPageNumber, List<IapPointAdditionData> _histories)
        {
            Debug.Log("<color=lime>課金履歴コールバック実行</color>");
            
            //履歴情報更新時はアイテム履歴はすごく数が多いので, 全部破棄するようにした
            m_HistorylistCreator.kill();
            // This overload also refreshes the History title and switch button after replacing the
            // data.
            InitHistoryData(_histories);
            InitHistoryList(_itemCount, _currentPageNumber);
        }

        /// <summary>
        /// 課金ポイント購入時のコールバック
        /// </summary>
        private void PurchaseIapCallback(int _iapPoint, string _payload)
        {

            // 更新された課金ポイントとペイロードを記録
            m_UserIapPoint = _iapPoint;
            // The new payload replaces the old one and is sent with the next point-pack purchase.
            m_DeveloperPayload = _payload;

            // 全表示シーンでの共通表示の更新
            Debug.Log("<color=lime>ポイント購入後ポイント残高 = </color>" + m_UserIapPoint + "\n"
                + "<color=lime>m_DeveloperPayload </color>" + m_DeveloperPayload);

            Singleton<GrandMenuManager>.Instance.UpdateCtPoint(m_UserIapPoint);

            // The popup text uses m_ShopItemName, which DrawDetailData set when the row was
            // chosen.
            ShowPurchaseCompletionPopup();
        }

        /// <summary>
        /// アイテム商品購入時のコールバック
        /// </summary>
        private void PurchaseItemCallback(int _iapPoint)
        {
            // ここで、手動で課金の計測をやる
            SwrveComponent.Instance.SDK.Purchase(m_ShopItemId.ToString(), "CT Point", m_Price, 1);

            // Iapポイントの更新
            m_UserIapPoint = _iapPoint;
            // The analytics purchase event sent just above reports m_ShopItemId and m_Price from
            // DrawDetailData with a quantity of 1.
            Debug.Log("<color=lime>アイテム購入後ポイント残高 = </color>" + m_UserIapPoint);

            // 全表示シーンでの共通表示の更新
            Singleton<GrandMenuManager>.Instance.UpdateCtPoint(m_UserIapPoint);

            // Shows the completion dialog. Its OK button re-requests the item list in
            // PopUpRightButtonCallback.
            ShowPurchaseCompletionPopup();
        }

        /// <summary>
        /// 選手枠購入時のコールバック
        /// </summary>
        private void PurchasePlayerCountCallback(int _iapPoint)
        {
            // Iapポイントの更新
            m_UserIapPoint = _iapPoint;
            Debug.Log("<color=lime>選手枠購入後ポイント残高 = </color>" + m_UserIapPoint);

            // 全表示シーンでの共通表示の更新
            Singleton<GrandMenuManager>.Instance.UpdateCtPoint(m_UserIapPoint);

            // Shows the completion dialog. For slot purchases, its OK button refreshes the rows
            // locally without a request.
            ShowPurchaseCompletionPopup();
        }

        /// <summary>
        /// インベントリ枠購入時のコールバック
        /// </summary>
        private void PurchaseInventoryCountCallback(int _iapPoint, int _inventoryLimit)
        {
            // Iapポイントの更新
            m_UserIapPoint = _iapPoint;

            //インベントリ枠を引き上げます
            InventoryLimit = _inventoryLimit;
            // InventoryLimit now holds the server's raised limit. PopUpRightButtonCallback pushes
            // it into the rows and the list data later.
            Debug.Log("<color=lime>インベントリ枠購入後ポイント残高 = </color>" + m_UserIapPoint);

            // 全表示シーンでの共通表示の更新
            Singleton<GrandMenuManager>.Instance.UpdateCtPoint(m_UserIapPoint);

            ShowPurchaseCompletionPopup();
        }
        #endregion

        #region 各ボタンクリック時コールバック

        /// <summary>
        /// CTポイントの詳細情報ウィンドウを表示するに切り替えるボタンを押したときの挙動
        /// </summary>
        public void OnClickCTPointViewWindow()
        {
            // Sends a balance request. The lambda runs on the response, casts it back to this
            // message type and passes IapPoint and AdditionalIapPoint to the point view.
            var msg = new MessageShopGetIapPointBalance(
                    result =>
                    {
                        var mes = result as MessageShopGetIapPointBalance;
                        m_CtpointView.Initial(mes.IapPoint, mes.AdditionalIapPoint);
                        return true;
                    }, null);
            msg.Send();

            Debug.Log("OnClickCTPointViewWindow");
        }

        /// <summary>
        /// CTポイントの詳細情報ウィンドウを終了するボタンを押したときの挙動
        /// </summary>
        public void OnClickCTPointViewWindowClose()
        {
            Debug.Log("OnClickCTPointViewWindowClose");
            //ウィンドウをじゃまにならない場所に移動する
            m_CtpointView.SetActiveWindow(false);
        }

        /// <summary>
        /// 課金ポイントへタグ移動
        /// </summary>
        public void OnClickTagCtPoint()
        {
            // A tap on the tab that is already shown does nothing.
            if(m_ShopType == ShopType.PurchasePointList)
            {
                return;
            }

            // This tab switches locally without a server call. Its rows only refresh their
            // purchasable counts.
            CheckOnButtonFlg(() =>
            {
                m_ShopType = ShopType.PurchasePointList;
                SetActiveWindow(m_ShopType);

                // 購入可能数を最新のものに更新
                foreach(Transform item in m_CtlistCreator.ItemPool)
                {
                    ShopListInfo info = item.GetComponent<ShopListInfo>();
                    info.RefreshItemCount();
                    Debug.Log(info);
                }
            });
        }

        /// <summary>
        /// アイテムへタグ移動
        /// </summary>
        public void OnClickTagItem()
        {
            if (m_ShopType == ShopType.ItemList) 
            { 
                return; 
            }

            CheckOnButtonFlg(() =>
            {
                // Category 1 is the item list. m_ShopType changes in GetItemListCallback when the
                // response arrives, so the tab stays as it was until then.
                ArrayList _categoryList = new ArrayList();
                // 画面表示に必要なカテゴリIDを代入
                _categoryList.Add(1);
                m_ShopApi.GetInfoList(_categoryList, GetItemListCallback);

                //Swrveでの購入画面回数記録
                SwrveComponent.Instance.SDK.NamedEvent("shop.view.items");
            });
        }

        /// <summary>
        /// 所持枠へタグ移動
        /// </summary>
        public void OnClickTagPossessionCount()
        {
            if (m_ShopType == ShopType.PossessionList) 
            { 
                return; 
            }

            CheckOnButtonFlg(() =>
            {
                // Categories 2 and 3 are the ones GetPlayerSlotBuyStatus and OnDetailYesCallback
                // treat as player slots and inventory slots.
                ArrayList _categoryList = new ArrayList();
                // 画面表示に必要なカテゴリIDを代入
                _categoryList.Add(2);
                _categoryList.Add(3);
                m_ShopApi.GetInfoList(_categoryList, GetInfoListCallback);

                //Swrveでの購入回数記録
                SwrveComponent.Instance.SDK.NamedEvent("shop.view.slots");
            });
        }

        /// <summary>
        /// 購入履歴へタグ移動
        /// </summary>
        public void OnClickTagHistory()
        {
            if (m_ShopType == ShopType.History)
            {
                return;
            }

            CheckOnButtonFlg(() =>
            {
                Debug.Log("Historyタグを押した時");

                // Unlike the item tabs, the history tab switches at once and fetches only when
                // needed.
                m_ShopType = ShopType.History;
                SetActiveWindow(m_ShopType);

                // 履歴が未取得か, 新しい履歴がある場合のみ取得し直す
                if (m_HistorylistCreator.ListCount <= 0 || m_newHistoryExists)
                {
                    // サーバーからのデータ取得から, データ保存と一時情報に移行
                    m_HistorylistCreator.kill();
                    CommunicateToGetHistory(m_ShopHistory.CurrentViewType,1);

                    // The flag is cleared once the request is sent, so returning to this tab shows
                    // the cached rows.
                    m_newHistoryExists = false;
                }
            });
        }

        /// <summary>
        /// CTポイントリストクリック時
        /// </summary>
        private void OnCTPointListCallback(int _index)
        {
            Debug.Log("<color=lime>OnCTPointListCallback</color>");

            CheckOnButtonFlg(() =>
            {
                // CTポイント所持上限確認
                if (ShopUtility.CheckPossessionCTPoint())
                {
                    // 購入決定画面（商品詳細）へ移行
                    m_ShopDisp = DisplayMode.Detail;
                    // m_ShopDisp is set to Detail before the slide so that ReverseWindowEnd, when
                    // the tween ends, slides the detail panel in.
                    SlideMainWindowOut();

                    DrawDetailData(_index);
                }
                else
                {
                    // DialogEndCallback closes the dialog and returns to the list.
                    SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
                                          , TextDataManager.Change("SHOP_BUY_ITEM_MAX__MESSAGE")
                                          , DialogEndCallback);
                }
            });
        }

        /// <summary>
        /// アイテムリストクリック時
        /// </summary>
        private void OnItemListCallback(int _index)
        {
            // The row is read outside the guard only for logging; the guarded block looks it up
            // again by index.
            ItemListData data = m_ItemList[_index];
            Debug.Log("<color=lime>OnItemListCallback</color> (shop_item_id: " + data.id + ")");
            CheckOnButtonFlg(() =>
            {
                // GetItemBuyStatus returns only Available, PurchasePointNotEnough or
                // GamePointNotEnough, or throws for an unknown payment type, so the branches below
                // cover every outcome.
                BuyStatus status = GetItemBuyStatus(_index);

                // 選択アイテムの個数と所持枠が購入可能かどうか確認
                if (status == BuyStatus.Available)
                {
                    // 購入決定画面（商品詳細）へ移行
                    m_ShopDisp = DisplayMode.Detail;
                    SlideMainWindowOut();

                    DrawDetailData(_index);
                }
                else
                {
                    string textKey = status.GetTextResourceKey();

                    if (status == BuyStatus.PurchasePointNotEnough)
                    {
                        // A point shortage offers a second button whose MoveCtPointCallback jumps
                        // to the point-pack tab.
                        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO
                                              , TextDataManager.Change(textKey)
                                              , MoveCtPointCallback
                                              , DialogEndCallback);
                    }
                    else if (status == BuyStatus.GamePointNotEnough)
                    {
                        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
                                              , TextDataManager.Change(textKey)
                                              , DialogEndCallback);
                    }
                }
            });
        }
        
        /// <summary>
        /// 所持枠リストクリック時
        /// </summary>
        private void OnPlayerCountListCallback(int _index)
        {
            Debug.Log("<color=lime>OnPlayerCountListCallback</color>");

            CheckOnButtonFlg(() =>
            {
                BuyStatus status = GetPlayerSlotBuyStatus(_index);
                if (status == BuyStatus.Available)
                {
                    // 購入決定画面（商品詳細）へ移行
                    m_ShopDisp = DisplayMode.Detail;
                    SlideMainWindowOut();

                    DrawDetailData(_index);
                }
                else
                {
                    var failedText = TextDataManager.Change(status.GetTextResourceKey());
                    // PurchasePointNotEnough gets the two-button dialog that leads to the
                    // point-pack tab. CantCarryAnyMore, Expired, SoldOut and GamePointNotEnough
                    // share the one-button dialog.
                    switch(status)
                    {
                    case BuyStatus.PurchasePointNotEnough:
                        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.TWO
                                              , failedText
                                              , MoveCtPointCallback
                                              , DialogEndCallback);
                        break;
                    default:
                        SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE
                                              , failedText
                                              , DialogEndCallback);
                        break;
                    }
                }
            });
        }
        /// <summary>
        /// 商品選択後のウィンドウ（商品詳細画面）の設定
        /// </summary>
        void DrawDetailData(int _index)
        {
            ItemListData data = null;

            // Copies the chosen row into member fields, which OnDetailYesCallback and the purchase
            // callbacks read later.
            switch (m_ShopType)
            {
                // Point packs keep the product id and the price string for the store purchase and
                // have no sales limit.
                case ShopType.PurchasePointList:  // ショップトップ・課金ポイント選択中の場合
                    // 商品データの取得
                    data = m_IapList[_index];

                    // 記録された商品情報から, 特名称・ID・値段を受けとりどの種類の商品かによって
                    // 購入コールバック用の変数を切り替える
                    CategoryId = data.CategoryId;
                    m_ShopItemName = data.name;
                    m_ProductId = data.product_id;
                    m_StringPrice = data.stringPrice;
                    m_Price = data.intPrice;
                    m_LimitType = ShopLimitType.None;
                    break;

                // For example, with intPrice 500 and campaignPrice 400 during a campaign, m_Price
                // becomes 400. The row's limitType is forwarded to PurchaseShopItem.
                case ShopType.ItemList:  // オプション選択中の場合
                    // 商品データの取得
                    data = m_ItemList[_index];

                    // 記録された商品情報から, 特名称・ID・値段を受けとりどの種類の商品かによって
                    // 購入コールバック用の変数を切り替える
                    CategoryId = data.CategoryId;
                    m_ShopItemName = data.name;
                    // shop_item.id はサーバーDB上の shop_item テーブルのID
                    m_ShopItemId = data.id;

                    // キャンペーン中は割引価格
                    m_Price = data.IsInCampaign ? data.campaignPrice : data.intPrice;
                    m_LimitType = data.limitType;
                    break;

                // CategoryId decides later whether "Yes" buys a player slot (2) or an inventory
                // slot (3).
                case ShopType.PossessionList: // 選手枠＆インベントリ枠選択中の場合
                    // 商品データの取得
                    data = m_PossessionCountList[_index];

                    // 記録された商品情報から, 特名称・ID・値段を受けとりどの種類の商品かによって
                    // 購入コールバック用の変数を切り替える
                    CategoryId = data.CategoryId;
                    m_ShopItemName = data.name;
                    // shop_item.id はサーバーDB上の shop_item テーブルのID
                    m_ShopItemId = data.id;

                    // キャンペーン中は割引価格
                    m_Price = data.IsInCampaign ? data.campaignPrice : data.intPrice;
                    m_LimitType = ShopLimitType.None;
                    break;

                default:
                    // An unknown type returns before the detail panel or its Yes/No callbacks are
                    // set.
                    Debug.LogError("不正な ShopType です： " + m_ShopType);
                    return;
            }

            // 商品の詳細情報を表示
            m_ItemDetail.SetItemDetail(data);
            // The Yes/No callbacks are assigned again on every selection.
            m_ItemDetail.YesCallback = OnDetailYesCallback;
            m_ItemDetail.NoCallback = OnDetailNoCallback;
        }

        /// <summary>
        /// CT購入レジスター呼び出し
        /// </summary>
        public void OnClickIapPoint()
        {
            //ショップがCTコイン購入リストの状態で押されたらダイアログウィンドウを隠す
            if (m_ShopType == ShopType.PurchasePointList)
            {
                // Only hides the dialog when the point-pack tab is active. Otherwise the tap does
                // nothing here.
                SimpleDialogManager.Instance.HideWindow();
            }
        }

        /// <summary>
        /// 商品購入画面での「はい」選択時
        /// </summary>
        void OnDetailYesCallback()
        {
            Debug.Log("<color=gray>\"Yes\" on Detail window</color>");

            // 選択アイテムの種類によって処理を分岐
            switch(m_ShopType)
            {
                // Uses the fields DrawDetailData stored, so this must follow a point-pack
                // selection.
                case ShopType.PurchasePointList:
                    // CTポイント商品を購入する
                    // 通信前にデバッグログで通信で渡す値を見ておく
                    Debug.Log("<color=lime>m_ProductId </color>" + m_ProductId);
                    Debug.Log("<color=lime>m_DeveloperPayload </color>" + m_DeveloperPayload);
                    // PurchaseIapCallback receives the new balance and payload when the purchase
                    // completes.
                    m_ShopApi.PurchaseIapPoint(m_ShopItemName, m_ProductId, m_StringPrice, m_Price
                                         , m_DeveloperPayload, PurchaseIapCallback);

                    //新しい履歴データが追加されるのでフラグを立てる
                    m_newHistoryExists = true;

                    break;
                // m_ShopItemId, m_Price and m_LimitType come from the item row chosen in
                // DrawDetailData.
                case ShopType.ItemList:
                    // アイテムを購入する
                    m_ShopApi.PurchaseShopItem(m_ShopItemId, m_Price, m_LimitType, PurchaseItemCallback);

                    //新しい履歴データが追加されるのでフラグを立てる
                    m_newHistoryExists = true;
                    break;
                case ShopType.PossessionList:
                    // 選手枠・インベントリ枠を購入する
                    switch(CategoryId)
                    {
                        // Category 2 buys an extra player slot.
                        case 2:
                            m_ShopApi.PurchaseShopPlayerCount(m_ShopItemId, m_Price, PurchasePlayerCountCallback);
                            break;
                        // Category 3 buys inventory space and sends the current InventoryLimit.
                        // Any other CategoryId makes no request.
                        case 3:
                            m_ShopApi.PurchaseInventoryCount(InventoryLimit
                                , m_ShopItemId, m_Price, PurchaseInventoryCountCallback);
                            break;
                    }

                    //新しい履歴データが追加されるのでフラグを立てる
                    m_newHistoryExists = true;
                    break;
                default:
                    Debug.LogError("不正な ShopType です： " + m_ShopType);
                    return;
            }
        }

        /// <summary>
        /// 商品購入画面での「いいえ」選択時
        /// </summary>
        void OnDetailNoCallback()
        {
            // The detail panel slides out first, then an analytics cancel event is sent for the
            // item and slot tabs only.
            Debug.Log("<color=gray>\"No\" on Detail window</color>");

            //選択した購入ボタンに移動して
            BackDetailToList();

            //選択アイテムの種類によって処理を分岐
            switch(m_ShopType)
            {
                case ShopType.ItemList:
                    SwrveComponent.Instance.SDK.NamedEvent("shop.view.items.cancel");
                    break;
                case ShopType.PossessionList:
                    SwrveComponent.Instance.SDK.NamedEvent("shop.view.slots.cancel");
                    break;
            }
        }

        /// <summary>
        /// 詳細情報ウィンドウからリストに戻る
        /// </summary>
        void BackDetailToList()
        {
            //現在のタイプのウィンドウを表示し直す
            SetActiveWindow(m_ShopType);

            //タグウィンドウを表示
            m_TagWindow.gameObject.SetActive(true);

            //商品選択後の画面を消す
            m_ItemDetail.SlideOut();

            //ウィンドウの位置を正常に戻す
            m_ShopDisp = DisplayMode.Top;
        }
        #endregion

        #region その他関数

        /// <summary>
        /// 課金・アイテム購入完了時のポップアップ表示する
        /// </summary>
        void ShowPurchaseCompletionPopup()
        {
            // The localized text is used as a format string with the item name as argument {0}.
            string resultText = string.Format(TextDataManager.Change("SHOP_BUY_RESULT_MESSAGE"), m_ShopItemName);
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, resultText, PopUpRightButtonCallback);
            // The right button is relabeled with the localized OK text after the popup opens.
            SimpleDialogManager.Instance.ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT
                                     , TextDataManager.Change("COMMON_BUTTON_OK"));
        }

        /// <summary>
        /// 購入完了時のダイアログボタンに登録する
        /// </summary>
        void PopUpRightButtonCallback()
        {
            Debug.Log("<color=gray>\"OK\" on Purchase Completion window</color>");

            //ダイアログウィンドウを削除
            SimpleDialogManager.Instance.Exit();

            // リストの再表示だけ行い、余計な通信を排除
            switch(m_ShopType)
            {
                // Point packs only refresh their purchasable counts locally.
                case ShopType.PurchasePointList:
                    for(int i = 0; i < m_CtlistCreator.ItemPool.Count; i++)
                    {
                        ShopListInfo info = m_CtlistCreator.ItemPool[i].GetComponent<ShopListInfo>();
                        info.RefreshItemCount();
                        Debug.Log(info);
                    }
                    break;
                // Items re-request category 1, and GetItemListCallback rebuilds the list with
                // fresh data.
                case ShopType.ItemList:
                    ArrayList optionalitiesList = new ArrayList();

                    // オプションのみの表示に必要なカテゴリだけ取得し直す
                    optionalitiesList.Add(1);
                    m_ShopApi.GetInfoList(optionalitiesList, GetItemListCallback);
                    break;
                // Slot rows and their list data both get the raised InventoryLimit and refreshed
                // counts without a request.
                case ShopType.PossessionList:
                    for (int i = 0; i < m_PlayerCountlistCreator.ItemPool.Count; ++i)
                    {
                        ShopListInfo info = m_PlayerCountlistCreator.ItemPool[i].GetComponent<ShopListInfo>();
                        info.RefreshInventoryLimit(InventoryLimit);
                        info.RefreshItemCount();
                    }

                    for (int i = 0; i < m_PossessionCountList.Count; ++i)
                    {
                        m_PossessionCountList[i].InventoryLimit = InventoryLimit;
                    }

                    break;
                default:
                    Debug.LogError("不正な ShopType です： " + m_ShopType);
                    return;
            }
            // Whatever the tab, the detail panel slides away and the list comes back.
            BackDetailToList();
        }

        /// <summary>
        /// ２択選択用ダイアログウィンドウのボタンコールバック
        /// </summary>
        void DialogEndCallback()
        {
            //ダイアログウィンドウを削除して詳細情報ウィンドウからリストに戻る
            SimpleDialogManager.Instance.Exit();
            // Also used as the no-op choice of every failure dialog, so both dialog and detail
            // state reset here.
            BackDetailToList();
        }

        /// <summary>
        /// CTポイントのリストに移動する.
        /// </summary>
        void MoveCtPointCallback()
        {
            // CTポイントのタグに移動
            OnClickTagCtPoint();

            // OnClickTagCtPoint switched m_ShopType, and this keeps the tag highlight in step.
            // DialogEndCallback then re-shows the point-pack window through BackDetailToList.
            m_TagWindow.MainTagChange(0);

            // ダイアログウィンドウを削除
            DialogEndCallback();
        }

        /// <summary>
        /// サーバーから購入履歴情報を取得する （履歴ウィンドウを開いた時）
        /// </summary>
        void CommunicateToGetHistory(HistoryViewType type, int currentPageNum)
        {
            // 表示中の履歴リストの種類に応じて履歴情報を取得する
            switch (type)
            {
                // The point-purchase history takes no filter and only sends the page number.
                case HistoryViewType.InAppPurchaseItems:
                    m_ShopApi.GetIapPointHistory(currentPageNum, GetUpdateIapHistoryCallback);
                    break;
                // The consumable history is filtered by m_SelectType, which UpdateSelectHistory
                // sets.
                case HistoryViewType.ConsumableItems:
                    m_ShopApi.GetPurchaseHistory(m_SelectType, currentPageNum, GetUpdateHistoryCallback);
                    break;
                default:
                    Debug.LogError("不正な HistoryViewType です： " + type);
                    break;
            }
        }

        /// <summary>
        /// 絞り込み用のアイコンを押した時
        /// </summary>
        public void OnClickSelectIcon()
        {
        }

        /// <summary>
        /// 購入履歴／課金履歴の表示を切り替えるボタンを押したときの挙動。
        /// </summary>
        public void OnClickHistorySwitchList()
        {
            Debug.Log("<color=gray>リストの表示を切り替える</color>");

            // Switching is left to History; a resulting page change comes back through
            // OnHistoryPageCallback.
            m_ShopHistory.SwitchList();
        }

        /// <summary>
        /// 履歴のアイテム絞り込み時のコールバック
        /// </summary>
        /// <param name="_id">絞り込みタイプ</param>
        public void UpdateSelectHistory(int _id)
        {
            // 履歴ウィンドウ開いてない状態で来たら処理しない
            if (m_ShopType != ShopType.History)
            {
                // Filter changes are ignored while another tab is shown.
                return;
            }

            // 選択済みアイテムのタイプを記録
            m_SelectType = (HistorySelectType)_id;

            // 取得したタイプに対応する履歴リストを取得し直す
            Debug.Log("指定された検索条件に履歴リスト更新");
            // A new filter always restarts at page 1 of the consumable history.
            m_ShopApi.GetPurchaseHistory(m_SelectType, 1, GetUpdateHistoryCallback);
        }

        /// <summary>
        /// 履歴ページが移動した時に呼び出される
        /// </summary>
        public void OnHistoryPageCallback(History sender, Shop.HistoryViewType viewType)
        {
            // Reads the page number History now holds for that view type and fetches that page.
            History.ViewData viewData = sender.GetViewData(viewType);

            CommunicateToGetHistory(viewType, viewData.PageNum);
        }

        /// <summary>
        /// メインを移すウィンドウを右にスライドして戻す
        /// </summary>
        private void SlideMainWindowIn()
        {
            // 一番上のウィンドウを表示位置に戻し, リストのスクロール位置を合わせる
            m_TagWindow.GetComponent<TweenPosition>().PlayForward();
            // Also resets the point list's scroll view to drag amount (1, 1).
            m_CtlistCreator.ScrollView.SetDragAmount(1f, 1f, false);
        }

        /// <summary>
        /// メインを移すウィンドウをスライドして退避させる
        /// </summary>
        private void SlideMainWindowOut()
        {
            // リストウィンドウ方面に押して場を開ける
            m_TagWindow.GetComponent<TweenPosition>().PlayReverse();
        }

        /// <summary>
        /// ボタン押下中フラグ判定
        /// </summary>
        private void CheckOnButtonFlg(Action _callback)
        {
            // ボタン長押し対策
            if (m_isOnButton)
            {
                // The flag is cleared right after _callback returns, so it only blocks calls made
                // while the callback is still running, not later server responses.
                return;
            }

            m_isOnButton = true;
            _callback();
            m_isOnButton = false;
        }

        /// <summary>
        /// ウィンドウを切り替える
        /// </summary>
        void SetActiveWindow(ShopType _type)
        {
            // ウィンドウをすべて非アクティブに
            for (int i = 0; i < m_ShopWindows.Length; i++)
            {
                // m_ShopWindows is indexed by (int)_type, so its order must match the ShopType
                // values.
                m_ShopWindows[i].SetActive(false);
            }

            // 絞り込み選択ウィンドウ削除
            m_SelectWindowSet.SetActive(false);

            // 指定ウィンドウのみアクティブに
            m_ShopWindows[(int)_type].SetActive(true);

            // 履歴の場合は絞り込みウィンドウも表示
            if (_type == ShopType.History)
            {
                // The filter window is shown only with the history tab.
                m_SelectWindowSet.SetActive(true);
            }
        }

        /// <summary>
        /// 課金ステータス判定関数
        /// </summary>
        BuyStatus GetItemBuyStatus(int _index)
        {
            // The status check uses the same campaign-or-normal price rule as DrawDetailData.
            var data = m_ItemList[_index];

            //キャンペーン中は割引
            int price = data.IsInCampaign ? data.campaignPrice : data.intPrice
                , point = m_UserIapPoint;

            //課金タイプによってメッセージが変わる!
            switch (data.payment_type)
            {
                case ShopPaymentType.InAppPurchasePoint:// CTポイント購入
                    // CT point items are checked against the cached m_UserIapPoint balance.
                    if (!ShopUtility.CheckNeedCTPoint(price, point))
                        return BuyStatus.PurchasePointNotEnough;
                    break;
                case ShopPaymentType.InGamePoint:// ゲーム内チームポイント購入
                    if (!ShopUtility.CheckNeedTeamPoint(price))
                        return BuyStatus.GamePointNotEnough;
                    break;
                default:
                    // An unrecognised payment type throws rather than returning a status.
                    throw new InvalidOperationException("invalid payment_type used: " + data.payment_type);
            }
            return BuyStatus.Available;
        }

        /// <summary>
        /// Checks run in a fixed order: the cap for the category, then whether the row can still be
        /// bought, then the price.
        /// </summary>
        private BuyStatus GetPlayerSlotBuyStatus(int _index)
        {
            var data = m_PossessionCountList[_index];

            switch(data.CategoryId)
            {
                case 2:
                    int cnt = Singleton<GameStateManager>.Instance.User.Value.add_player_cnt;
                    Debug.Log("追加選手所持枠 = " + cnt);
                    // For example, if MAX_BUY_PLAYER_CNT is 10 and add_player_cnt is 10, the
                    // result is CantCarryAnyMore before the price is checked.
                    if (GameConstants.Get("MAX_BUY_PLAYER_CNT").intValue <= cnt)
                    {
                        return BuyStatus.CantCarryAnyMore;
                    }
                    break;
                case 3:
                    Debug.Log("インベントリ枠 = " + InventoryLimit);
                    // Uses the member InventoryLimit, which the last list response or inventory
                    // purchase set.
                    if (GameConstants.Get("INVENTORY_MAX_LIMIT").intValue <= InventoryLimit)
                    {
                        return BuyStatus.CantCarryAnyMore;
                    }
                    break;
            }

            // Any category other than 2 or 3 skips the cap checks and starts here.
            if (!data.CanBuy)
            {
                return data.IsExpired ? BuyStatus.Expired : BuyStatus.SoldOut;
            }

            //キャンペーン中は割引
            int price = data.IsInCampaign ? data.campaignPrice : data.intPrice;

            //課金タイプによってメッセージが変わる!
            switch (data.payment_type)
            {
                case ShopPaymentType.InAppPurchasePoint:// CTポイント購入
                    if (!ShopUtility.CheckNeedCTPoint(price, m_UserIapPoint))
                        return BuyStatus.PurchasePointNotEnough;
                    break;
                case ShopPaymentType.InGamePoint:// ゲーム内チームポイント購入
                    if (!ShopUtility.CheckNeedTeamPoint(price))
                        return BuyStatus.GamePointNotEnough;
                    break;
                default:
                    throw new InvalidOperationException("invalid payment_type used: " + data.payment_type);
            }
            return BuyStatus.Available;
        }

        #region Callback(Tween終了で発動)

        /// <summary>
        /// 一番上のウィンドウをリストに戻す時、スライド終了時
        /// </summary>
        public void ReverseWindowEnd()
        {
            // 商品詳細ウィンドウのみ遅れて移動させる
            if (m_ShopDisp == DisplayMode.Detail)
            {
                // Runs when the tag window's slide finishes, and chains the detail panel in only
                // when a row was chosen.
                m_ItemDetail.SlideIn();
            }
        }

        /// <summary>
        /// 商品詳細情報からメイン画面に戻す時、スライド終了時
        /// </summary>
        public void ReverseDetailEnd()
        {
            // 商品詳細ウィンドウを閉じ終わったら, タグ戻し用スライド
            if (m_ShopDisp == DisplayMode.Top)
            {
                // Runs when the detail panel finishes closing, and brings the tag window back only
                // once the mode is Top again.
                SlideMainWindowIn();
            }
        }
        #endregion // Callback(Tween終了で発動)
        /// <summary>
        /// Grandmenuから呼ばれる
        /// </summary>
        void SetGrandMenuBack()
        {
            // 購入処理中はキャンセルさせない
            var listener = Singleton<GameStateManager>.Instance.GetComponent<PurchaseEventListener>();
            // The back button does nothing while the purchase listener reports a purchase in
            // progress.
            if (listener.NowPurchase)
            {
                return;
            }

            // An open point view is closed first, and the next back press then applies the display
            // mode.
            if (m_CtpointView.gameObject.activeSelf)
            {
                m_CtpointView.SetActiveWindow(false);
            }
            else
            {
                switch (this.m_ShopDisp)
                {
                    case DisplayMode.Top:
                        // From the list view, back leaves the shop for the top scene.
                        Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top);
                        break;
                    case DisplayMode.Detail:
                        // From the detail view, back returns to the list.
                        BackDetailToList();
                        break;
                }
            }
        }

        #region Settlement

        public void OnClickSettlement()
        {
            // Opens the settlement-information page from NetworkDefine.UrlFms in the in-app web
            // view.
            CheckOnButtonFlg(() =>
            {
                // 資金決済法の表示ページをWebViewで開く
                var url = NetworkDefine.UrlFms;
                CTWebView.Instance.LoadUrl(url);
                CTWebView.Instance.Show();
            });
        }

        public void OnClickSettlementClose()
        {
            // Restores the tag window and detail panel, and also restores the filter window when
            // the history tab is active.
            m_SettlementDialog.SetActive(false);
            m_TagWindow.gameObject.SetActive(true);
            m_ItemDetail.gameObject.SetActive(true);

            if (m_ShopType == ShopType.History)
            {
                m_SelectWindowSet.SetActive(true);
            }
        }
        #endregion // Settlement

        /// <summary>
        /// 課金コインリストのデータ リスト構成情報を渡す
        /// </summary>
        void InitShopIapListData(ShopIapPointData[] _list)
        {
            // Clearing first means each response replaces the list instead of adding to it.
            m_IapList.Clear();
            foreach (ShopIapPointData item in _list)
            {
                m_IapList.Add(new ItemListData(item));
            }
        }

        /// <summary>
        /// アイテムリスト（オプション）のデータ リスト構成情報を渡す
        /// </summary>
        void InitShopItemListData(ShopInfoItemData[] _list)
        {
            m_ItemList.Clear();
            foreach (ShopInfoItemData item in _list)
            {
                m_ItemList.Add(new ItemListData(item));
            }
        }

        /// <summary>
        /// 選手枠・インベントリ枠リストのデータ リスト構成情報を渡す
        /// </summary>
        void InitShopPlayerCountListData(ShopInfoItemData[] _list, int _inventoryLimit)
        {
            m_PossessionCountList.Clear();
            foreach (ShopInfoItemData item in _list)
            {
                // Every entry is stamped with the same inventory limit from the response.
                m_PossessionCountList.Add(new ItemListData(item, _inventoryLimit));
            }
        }

        /// <summary>
        /// 購入履歴の受信データを履歴情報に変換する
        /// </summary>
        void InitHistoryData(List<PurchaseData> _list)
        {
            Debug.Log("<color=lime>InitShopHistoryData (PurchaseData)</color>");
            
            Debug.Log("履歴 = " + _list.Count);

            // Replaces the shared history list that InitHistoryList renders.
            m_HistoryData.Clear();
            foreach (PurchaseData item in _list)
            {
                m_HistoryData.Add(new HistoryData(item));
            }
        }

        /// <summary>
        /// ポイントを通信から受け取った時に履歴を更新する
        /// </summary>
        void InitHistoryData(List<IapPointAdditionData> _list)
        {
            Debug.Log("<color=lime>InitShopHistoryData (IapPointAdditionData)</color>");
            
            Debug.Log("履歴 = " + _list.Count);

            m_HistoryData.Clear();
            foreach (IapPointAdditionData item in _list)
            {
                m_HistoryData.Add(new HistoryData(item));
            }

            // Only this overload refreshes the History title and switch button.
            m_ShopHistory.RefreshTitle();
            m_ShopHistory.RefreshSwitchButton();
        }

        #region Metaps Button
        /// <summary>
        ///Metapsボタンを押した時の挙動
        /// </summary>
        public void OnClickMetaps()
        {
            // Requests a transaction id from the server, and the response handler opens the offer
            // wall with it.
            var msg = new MessageMarketingOfferboardGetScn(
                    result =>
                    {
                        var mes = (MessageMarketingOfferboardGetScn)result;
                        Singleton<MetapsManager>.Instance.ShowOfferWall(mes.TransactionId);
                        return true;
                    }, null);
            msg.Send();
        }

        #endregion // Metaps Button
#endregion
#endregion
    }
}
