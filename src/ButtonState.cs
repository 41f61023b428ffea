/*
 * When the button is clicked, passes its inspector-set ID, and optionally its name, to whichever
 * callbacks are assigned.
 */
using UnityEngine;

/// <summary>
/// ボタンに番号と名前を持たせ、押されたらそれを付けてコールバックを呼ぶ
/// </summary>
public class ButtonState : MonoBehaviour
{
	public delegate void CallbackSimple(int _id);
	public delegate void Callback(int _id, string _name);

	/// <summary>ボタンの番号</summary>
	public int mId;

	/// <summary>ボタンの名前</summary>
	public string mName;

	/// <summary>押された時に番号を渡して呼ぶ</summary>
	public CallbackSimple callbackSimple;

	/// <summary>押された時に番号と名前を渡して呼ぶ</summary>
	public Callback callback;

	/// <summary>
	/// If both delegates are set, both run, the simple one first.
	/// </summary>
	private void OnClick()
	{
		if (callbackSimple != null)
		{
			callbackSimple(mId);
		}
		if (callback != null)
		{
			callback(mId, mName);
		}
	}
}
