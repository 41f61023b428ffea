/// <summary>
/// ログ出力。UnityEngine.Debug へ渡す
/// (Being in the global namespace, this also serves files that do not import UnityEngine.)
/// </summary>
public static class Debug
{
    public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }
}
