// Stand-in for the Swrve analytics SDK: its settings
using System.Collections.Generic;

public class SwrveConfig
{
    public string UserId;
    public string AppVersion;
    public string AppStore;
    public string DefaultLanguage;
    public string EventsServer;
    public string ContentServer;
    public bool UseHttpsForEventsServer;
    public bool UseHttpsForContentServer;
    public bool PushNotificationEnabled;
    // A Swrve.Messaging.SwrveOrientation and a Swrve.Stack: those enums are in the game's assembly, which builds on this one.
    public object Orientation;
    public object SelectedStack;
    public HashSet<string> PushNotificationEvents;
}
