// Stand-in for the Swrve analytics SDK: event calls, which send nothing
using System.Collections.Generic;

public class SwrveSDK
{
    // A Swrve.Messaging.ISwrveMessageListener, which is in the game's assembly.
    public object GlobalMessageListener;

    public void NamedEvent(string name, Dictionary<string, string> payload = null) { }

    public void Purchase(string item, string currency, int cost, int quantity) { }

    public void IapGooglePlay(string productId, double productPrice, string currency, IapRewards rewards, string purchaseData, string dataSignature) { }

    public void UserUpdate(Dictionary<string, string> attributes) { }
}
