namespace Shop
{
	/// <summary>
	/// All is 0 and so the default, meaning no currency filter.
	/// </summary>
	public enum HistorySelectType
	{
		All,

		Money,			// サロンメダル

		CTPoint,		// CT

		TeamPoint,		// チームポイント
	}
}
