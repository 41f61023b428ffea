/*
 * Connects Google Play in-app billing events to the game's shop flow: setup, inventory query,
 * purchase, server notification and consume. The component survives scene loads and listens to the
 * static GoogleIABManager events while it is enabled. The handlers read MessageIap,
 * MessagePurchase, the two callbacks and the product fields, all set from outside, and report
 * through SuccessCallback or ErrorCallback. Purchase details are saved through SaveDataManager
 * before the server is notified, and they are cleared after a successful consume. Unconsumed
 * purchases found by an inventory query are handled one at a time through consumePurchaseAfter,
 * and each consume result moves it to the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Network;

public class PurchaseEventListener : MonoBehaviour
{
    /// <summary>
    /// Event name passed to FoxPlugin.sendEventPurchase when a purchase succeeds.
    /// </summary>
    private static readonly string foxEventName = "Bought CT-Pt";

    public MessageShopGetInfoIap MessageIap { get; set; }   
    public MessageShopPurchaseIapPoint MessagePurchase { get; set; }
    public Message.CallbackSuccess SuccessCallback { get; set; }
    public Message.CallbackError ErrorCallback { get; set; }
    public string ProductId { get; set; }
    public string ProductName { get; set; }
    public string Price { get; set; }
    public int IntPrice { get; set; }
    /// <summary>
    /// Every assignment resets purchaseTime to zero, so setting it true starts a fresh timeout
    /// count in Update and setting it false stops the count.
    /// </summary>
    public bool NowPurchase { get { return nowPurchase; } set { nowPurchase = value; purchaseTime = 0f; } }
    public float PurchaseTimeOut { get; set; }
    public string NowDeveloperPayload { get; set; }
    public bool IsSuccessInit { get; set; }
    private float purchaseTime = 0f;
    private bool nowPurchase = false;
    /// <summary>
    /// Unconsumed purchases from the last inventory query, stepped through by listPurchasesIndex;
    /// null when no catch-up is in progress.
    /// </summary>
    private List<GooglePurchase> listPurchases;
    private int listPurchasesIndex = 0;
    /// <summary>
    /// Step of the catch-up chain; it is re-invoked from both consume events and set to null by a
    /// new inventory query or a successful purchase.
    /// </summary>
    private Action consumePurchaseAfter;

    private void Awake()
    {
        // Keeps the listener and its event subscriptions alive across scene loads, including the
        // Shop scene load that consumePurchaseAfter triggers.
        DontDestroyOnLoad(gameObject);
        IsSuccessInit = false;
    }

    void Start()
    {
        Initial();
    }

    void Update()
    {
        if (nowPurchase)
        {
            // Counts seconds while a purchase is pending; for example, with the 20 s limit the
            // branch below fires on the first frame where the total reaches 20.
            purchaseTime += Time.deltaTime;
            if (purchaseTime >= PurchaseTimeOut)
            {
                // 購入タイムアウト
                Debug.Log("PurchaseTimeOut");
                // Clearing the flag through the property stops further timeout checks, and then
                // the same ProductId and payload are sent to purchaseProduct again.
                NowPurchase = false;
                GoogleIAB.purchaseProduct(ProductId, NowDeveloperPayload);
            }
        }
    }    

    void OnDestroy()
    {
        GoogleIAB.unbindService();
    }

    void OnEnable()
    {
        // Listen to all events for illustration purposes
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        // Each subscription here has a matching removal in OnDisable, so a disabled listener gets
        // no billing callbacks.
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }


    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    public void Initial()
    {
        // Init runs only while billingSupportedEvent has not confirmed support, and it also sets
        // the 20-second limit that Update compares against.
        if (!IsSuccessInit)
        {
            GoogleIAB.init(GooglePlay.PublicKey);
            PurchaseTimeOut = 20f;
        }
    }

    // 購入システムが使用可能
    void billingSupportedEvent()
    {
        // Initial checks this flag, so later calls skip a second init once support is confirmed.
        IsSuccessInit = true;
        Debug.Log("billingSupportedEvent");        
    }

    // 購入システムが使用不可
    // ユーザー操作を求めるエラー通知は不要と思われる
    void billingNotSupportedEvent(string error)
    {
        // Leaving this false lets a later call to Initial retry init.
        IsSuccessInit = false;
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    // 購入アイテムリスト取得成功
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(skus);

        // 二重販売防止のため未消費商品がある場合は消費を行う
        listPurchases = null;
        listPurchasesIndex = 0;
        // Clears any unfinished catch-up chain so that consume events from an earlier query cannot
        // move it forward.
        consumePurchaseAfter = null;

        // ストア名を取得
        List<ShopIapPointData> skusT = new List<ShopIapPointData>();
        // Keeps only server entries whose product_id the store returned and replaces their price
        // with the store's price string. For example, server entries A, B, C with store SKUs A, C
        // give the list A, C; a SKU listed twice by the store adds its entry twice.
        foreach (var sku in skus)
        {
            foreach (var ipd in MessageIap.ShopIapPoints)
            {
                if (ipd.product_id == sku.productId)
                {
                    Debug.Log(sku.productId);
                    skusT.Add(ipd);
                    ipd.price = sku.price;
                }
            }
        }
        // The filtered list is sorted by sequence and replaces the server list, and later price
        // lookups in purchaseSucceededEvent search this list.
        MessageIap.ShopIapPoints = skusT.OrderBy(n => n.sequence).ToList();
        
        if (purchases.Count > 0)
        {
            listPurchases = purchases;
            listPurchasesIndex = 0;
            // Each call takes the next purchase, saves it locally, flags the game state and
            // reloads the Shop scene. Once the index passes the end, it reports MessageIap. With
            // two purchases, the first call handles item 0, the next consume event handles item 1,
            // and a third consume event calls SuccessCallback.
            consumePurchaseAfter = () =>
            {
                if (listPurchasesIndex < listPurchases.Count)
                {
                    var purchase = listPurchases[listPurchasesIndex];
                    listPurchasesIndex++;
                    
                    // 購入シーケンスが始まるのは購入後なので、購入情報は購入直後にローカル保存しておく必要がある
                    SaveDataManager.Data.shopOrderId = purchase.orderId;
                    SaveDataManager.Data.shopPackageName = purchase.packageName;
                    SaveDataManager.Data.shopProductId = purchase.productId;
                    SaveDataManager.Data.shopPurchaseTime = purchase.purchaseTime;
                    SaveDataManager.Data.shopPurchaseState = (int)purchase.purchaseState;
                    SaveDataManager.Data.shopPurchaseToken = purchase.purchaseToken;
                    SaveDataManager.Data.shopDeveloperPayload = purchase.developerPayload;
                    SaveDataManager.Data.shopSignature = purchase.signature;
                    SaveDataManager.Instance.Save();

                    // 購入後に強制終了-->再起動した場合の未消費漏れの対策
                    Singleton<GameStateManager>.Instance.QueryInventryAfter = true;
                    // This step does not consume anything itself; the chain moves on only when a
                    // consume success or failure event calls consumePurchaseAfter again.
                    Singleton<GameStateManager>.Instance.GotoScene(GameScene.Shop, true);
                }
                else
                {
                    SuccessCallback(MessageIap);
                }
            };
            consumePurchaseAfter();
        }
        else
        {
            SuccessCallback(MessageIap);
        }  
    }

    // 購入アイテムリスト取得失敗
    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
        if (ErrorCallback != null)
        {
            // The loading overlay is removed only when an error callback exists to report the
            // failure.
            LoadingManager.Instance.DestroyObj();
            ErrorCallback.Invoke(MessageIap, ErrorType.Etc, StatusCode.PRODUCT_ID_NOT_FOUND);
        }
    }   

    // 購入結果を受け取る前に呼ばれることがある
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    // 購入成功
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);

        // A completed purchase ends any catch-up chain, so the consume this purchase triggers
        // later will not call consumePurchaseAfter.
        listPurchases = null;
        listPurchasesIndex = 0;
        consumePurchaseAfter = null;

        // 購入成功時にネットワークエラーがでた場合、ViewのonClickロックが解除できないので
        NowPurchase = false;
        NowDeveloperPayload = null;

        // SchartとLTV計測の連携
        if (NetworkDefine.FullFunctionEnabled && !string.IsNullOrEmpty(ProductId))
        {
            FoxPlugin.addParameter("_sku", ProductId);
            FoxPlugin.addParameter("_price", IntPrice.ToString());
            FoxPlugin.sendLtv(3575);
            Debug.Log("FoxPlugin.addParameter(FoxPlugin.PARAM_SKU, " + ProductId + ")");           
            Debug.Log("FoxPlugin.addParameter(FoxPlugin.PARAM_PRICE, " + IntPrice.ToString() + ")");
            Debug.Log("FoxPlugin.sendLtv(3575)");

            FoxPlugin.sendEventPurchase(foxEventName, null, null, null, ProductId, ProductName, IntPrice, 1, null);
            Debug.Log("FoxPlugin.sendEventPurchase(" + foxEventName + ", null, null, null, " + ProductId + ", " + ProductName + ", " + IntPrice + ", 1, null)");

            LtvSender.sendLtvConsumption(IntPrice, "JPY");
            Debug.Log("LtvSender.sendLtvConsumption(" + IntPrice + ", 'JPY')");
        }

        float price = 0;
        int cnt = 0;
        // Finds the first entry with the purchased product id; price and count stay 0 when none is
        // found, and then the report below is skipped.
        foreach (var ipd in MessageIap.ShopIapPoints)
        {
            if (ipd.product_id.Equals(purchase.productId))
            {
                price = ipd.iap_point_price;
                cnt = ipd.iap_point;
                break;
            }
        }
        if (price > 0 && cnt > 0)
        {
            string ISO4217 = "HKD";
            var rewards = new IapRewards("CT Point", cnt);
            SwrveComponent.Instance.SDK.IapGooglePlay(purchase.productId, price, ISO4217
                , rewards, purchase.originalJson, purchase.signature);
        }

        // 購入情報をログファイル用にローカルへ保存しておく
        if (!string.IsNullOrEmpty(ProductName))
        {
            SaveDataManager.Data.shopProductName = ProductName;
        }
        // Details are saved before the server request, so they remain on disk if the request
        // fails; consumePurchaseSucceededEvent clears them, except shopProductName.
        SaveDataManager.Data.shopOrderId = purchase.orderId;
        SaveDataManager.Data.shopPackageName = purchase.packageName;
        SaveDataManager.Data.shopProductId = purchase.productId;
        SaveDataManager.Data.shopPurchaseTime = purchase.purchaseTime;
        SaveDataManager.Data.shopPurchaseState = (int)purchase.purchaseState;
        SaveDataManager.Data.shopPurchaseToken = purchase.purchaseToken;
        SaveDataManager.Data.shopDeveloperPayload = purchase.developerPayload;
        SaveDataManager.Data.shopSignature = purchase.signature;
        SaveDataManager.Instance.Save();

        // サーバへ購入アイテムを通知
        new MessageShopAddIapPointAndroid(new Message.CallbackSuccess((result) =>
            {
                var msgResult = result as MessageShopAddIapPointAndroid;
                // The product is consumed only after the server accepts the notification, using
                // the ProductId from the server's response; that consume leads to
                // consumePurchaseSucceededEvent, which clears the saved details.
                GoogleIAB.consumeProduct(msgResult.ProductId);
                MessagePurchase.IapPoint = msgResult.IapPoint;
                MessagePurchase.DeveloperPayload = msgResult.DeveloperPayload;
                // Server failures go to ErrorCallback, which is passed to the message unchanged,
                // and no consume happens on that path.
                SuccessCallback(MessagePurchase);
                return true;
            }), ErrorCallback)
            {
                OrderId = purchase.orderId,
                PackageName = purchase.packageName,
                ProductId = purchase.productId,
                PurchaseTime = purchase.purchaseTime,
                PurchaseState = (int)purchase.purchaseState,
                PurchaseToken = purchase.purchaseToken,
                DeveloperPayload = purchase.developerPayload,
                Signature = purchase.signature,
            }.Send();
    }

    // 購入失敗
    void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
        NowPurchase = false;
        NowDeveloperPayload = null;

        StatusCode statusCode;
        // The checks run in order and the first match wins: -1005 maps to PurchaseCancel even if
        // the error text matches, then the text check and -1002 both map to PurchaseAlready, and
        // anything else maps to PurchaseFailed.
        if (response == -1005)
        {
            LtvSender.sendCancelConsumption(IntPrice, "JPY");
            Debug.Log("LtvSender.sendCancelConsumption(" + IntPrice + ", 'JPY')");
            statusCode = StatusCode.PurchaseCancel;
        }
        // payload 値が違う場合はエラーメッセージに含まれる
        else if (!string.IsNullOrEmpty(error) && error.Contains("Unable to buy item"))
        {
            statusCode = StatusCode.PurchaseAlready;
        }
        else if (response == -1002)
        {
            statusCode = StatusCode.PurchaseAlready;
        }
        else
        {
            statusCode = StatusCode.PurchaseFailed;
        }

        if (ErrorCallback != null)
        {
            // The error is reported with MessagePurchase, unlike the inventory failure, which
            // passes MessageIap.
            LoadingManager.Instance.DestroyObj();
            ErrorCallback(MessagePurchase, ErrorType.Etc, statusCode);
        }
    }

    // 商品消費処理成功
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        // サーバへの通知完了後は購入したアイテムの情報をリセット(ローカルファイルも削除)
        // 誤って前回購入情報で購入通知をサーバへ送信しないため
        SaveDataManager.Data.shopSignature = null;
        SaveDataManager.Data.shopPackageName = null;
        SaveDataManager.Data.shopOrderId = null;
        SaveDataManager.Data.shopProductId = null;
        SaveDataManager.Data.shopDeveloperPayload = null;
        SaveDataManager.Data.shopPurchaseTime = 0;
        SaveDataManager.Data.shopPurchaseState = 0;
        SaveDataManager.Data.shopPurchaseToken = null;
        SaveDataManager.Instance.Save();

        if (consumePurchaseAfter != null)
        {
            // Continues the catch-up chain with the next unconsumed purchase, or finishes it with
            // SuccessCallback.
            consumePurchaseAfter();
        }
    }

    // 商品消費処理失敗
    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
        // A failed consume still moves the chain on, and the saved purchase details are left in
        // place because nothing clears them on this path.
        if (consumePurchaseAfter != null)
        {
            consumePurchaseAfter();
        }
    }
}
