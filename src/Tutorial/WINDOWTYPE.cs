namespace Tutorial
{
	/// <summary>
	/// BUTTON_NONE is 0 and so the default.
	/// </summary>
	public enum WINDOWTYPE{
		BUTTON_NONE,//ボタン無し
		BUTTON_OK,//OKボタン有り
	};
}
