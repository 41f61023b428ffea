using UnityEngine;

/// <summary>
/// Every member here is static or empty. Instances hold no state of their own.
/// </summary>
public class SNSLink : MonoBehaviour
{
    private static string feedText;
    private static string feedUrl;


    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }
    private static float timeScale = 1.0f;
    // Update is called once per frame
    void Update()
    {
    }

	public static void PostMessageOnFacebook(string _text, string _url)
	{
	}

	public static void PostMessageOnTwitter(string _text, string _url)
	{
	}

	public static void PostMessageOnLINE(string _text, string _url)
	{
	}

}
