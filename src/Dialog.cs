using UnityEngine;

/// <summary>
/// ポップアップのウィンドウ。Exit で閉じて消える。
/// </summary>
public class Dialog : MonoBehaviour
{
	/// <summary>閉じる</summary>
	public void Exit()
	{
		Destroy(gameObject);
	}
}
