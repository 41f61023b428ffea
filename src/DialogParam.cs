/// <summary>
/// ダイアログの表示パラメータ
/// </summary>
public static class DialogParam
{
	/// <summary>ボタンの数。ONE は右（決定）ボタンだけを出す。</summary>
	public enum BUTTON_NUM
	{
		ONE,
		TWO,
	}

	/// <summary>ボタンの位置。左がキャンセル、右が決定。</summary>
	public enum BUTTON_TYPE
	{
		LEFT,
		RIGHT,
	}

	/// <summary>開閉アニメーションの種類</summary>
	public enum WINDOW_ANIM
	{
		ALL,
	}
}
