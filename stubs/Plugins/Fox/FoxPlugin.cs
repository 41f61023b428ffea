// Stand-in for the F.O.X ad and LTV tracking plug-in: calls that send nothing
public static class FoxPlugin
{
    public static void addParameter(string name, string value) { }

    public static void sendLtv(int conversionId) { }

    public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency) { }
}
