// Stand-in for the Swrve analytics SDK: the in-app message types that the interfaces in src/Swrve name
namespace Swrve.Messaging
{
    public class SwrveMessage { }

    public class SwrveMessageFormat { }

    public class SwrveButton { }
}
