// Stand-in for the Prime31 Google in-app billing plug-in: the store's result events
using System;
using System.Collections.Generic;

public static class GoogleIABManager
{
    /// <summary>
    /// Delegate fields, not Prime31's events: any code may overwrite or invoke them.
    /// </summary>
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string, int> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
}
