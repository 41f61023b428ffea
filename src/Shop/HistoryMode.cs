namespace Shop
{
	/// <summary>
	/// 履歴画面：表示モード
	/// </summary>
	public enum HistoryMode
	{
		/// <summary>
		/// 下の【一覧の表示】画面
		/// </summary>
		HistoryTop = 0,

		/// <summary>
		/// HistoryTopで項目を選択したときに押し出される【絞込み】画面
		/// </summary>
		Select,
	};
}
