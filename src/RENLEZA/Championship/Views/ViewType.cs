namespace RENLEZA.Championship.Views
{
	/// <summary>
	/// 大会画面のビューの種類（ChampionshipScene のビューの並び）
	/// </summary>
	public enum ViewType
	{
		// 大会選択
		CompetitionSelect,

		// 大会ＴＯＰ
		CompetitionTop,
	}
}
