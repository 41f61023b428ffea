// Stand-in for the Prime31 Google in-app billing plug-in: a store that sells nothing; no purchase succeeds unless a test set it up
using System.Collections.Generic;
using System.Linq;

public static class GoogleIAB
{
    static GooglePurchase setUp;
    static string failure = "Item unavailable";
    static int failureResponse = 4;
    static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
    static readonly List<GoogleSkuInfo> listed = new List<GoogleSkuInfo>();

    /// <summary>Test hook: the next purchaseProduct of this purchase's productId succeeds with it.</summary>
    public static void SetUpPurchase(GooglePurchase purchase)
    {
        setUp = purchase;
    }

    /// <summary>Test hook: how the store turns down the next purchase that has none set up (by default "Item unavailable", 4).</summary>
    public static void SetUpFailure(string error, int response)
    {
        failure = error;
        failureResponse = response;
    }

    /// <summary>Test hook: the products the store lists from now on (none by default); listing sells nothing.</summary>
    public static void SetUpSkus(params GoogleSkuInfo[] skus)
    {
        listed.Clear();
        listed.AddRange(skus);
    }

    public static void init(string publicKey)
    {
        GoogleIABManager.billingSupportedEvent?.Invoke();
    }

    /// <summary>Answers with the owned, unconsumed purchases and the asked products that the store lists.</summary>
    public static void queryInventory(string[] skus)
    {
        GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(owned), listed.Where(s => skus.Contains(s.productId)).ToList());
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        GooglePurchase purchase = setUp;
        if (purchase == null || purchase.productId != sku)
        {
            GoogleIABManager.purchaseFailedEvent?.Invoke(failure, failureResponse);
            failure = "Item unavailable";
            failureResponse = 4;
            return;
        }
        setUp = null;
        purchase.developerPayload = developerPayload;
        owned.Add(purchase);
        GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase);
    }

    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase = owned.Find(p => p.productId == sku);
        if (purchase == null)
        {
            GoogleIABManager.consumePurchaseFailedEvent?.Invoke("Item not owned");
            return;
        }
        owned.Remove(purchase);
        GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase);
    }

    public static void unbindService() { }
}
