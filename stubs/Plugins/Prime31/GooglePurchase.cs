// Stand-in for the Prime31 Google in-app billing plug-in: one purchase as the store reports it
public class GooglePurchase
{
    public enum GooglePurchaseState
    {
        Purchased,
        Canceled,
        Refunded
    }

    public string productId;
    public string orderId;
    public string packageName;
    public string developerPayload;
    public string purchaseToken;
    public string signature;
    public string originalJson;
    public long purchaseTime;
    public GooglePurchaseState purchaseState;

    public override string ToString()
    {
        return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
    }
}
