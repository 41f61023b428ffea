/// <summary>
/// 試合ロジックのデバッグ表示。判定の経過を一行ずつログに出す。
/// </summary>
public static class DebugWindowMatchLogic
{
	/// <summary>
	/// Writes message to the Unity console as an ordinary log entry.
	/// </summary>
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}
}
