// Stand-in for the Prime31 Google in-app billing plug-in: a product as the store lists it
public class GoogleSkuInfo
{
    public string productId;
    public string price;
}
