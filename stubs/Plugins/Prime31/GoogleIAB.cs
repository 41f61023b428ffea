// Stand-in for the Prime31 Google in-app billing plug-in: a store that sells nothing; no purchase succeeds unless a test set it up
using System.Collections.Generic;

public static class GoogleIAB
{
    static GooglePurchase setUp;
    static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

    /// <summary>Test hook: the next purchaseProduct of this purchase's productId succeeds with it.</summary>
    public static void SetUpPurchase(GooglePurchase purchase)
    {
        setUp = purchase;
    }

    public static void init(string publicKey)
    {
        GoogleIABManager.billingSupportedEvent?.Invoke();
    }

    /// <summary>Answers with the owned, unconsumed purchases; the store knows no products.</summary>
    public static void queryInventory(string[] skus)
    {
        GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>());
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        GooglePurchase purchase = setUp;
        if (purchase == null || purchase.productId != sku)
        {
            GoogleIABManager.purchaseFailedEvent?.Invoke("Item unavailable", 4);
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
