// Stand-in for the Swrve analytics SDK: the component that holds the SDK and its settings
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
    /// <summary>The last SwrveComponent that woke.</summary>
    public static SwrveComponent Instance { get; private set; }

    public int GameId;
    public string ApiKey;
    public SwrveConfig Config = new SwrveConfig();
    public SwrveSDK SDK = new SwrveSDK();

    void Awake()
    {
        Instance = this;
    }
}
