/// <summary>
/// プレイオフ画面の決勝フェーズの報酬のページ（報酬のページのボタンから出す）
/// </summary>
public class ChampionshipFinalPhaseReward : PlayOffSubPage
{
	/// <summary>
	/// The rank reward page's final phase button calls this to slide the page in.
	/// </summary>
	public void Open()
	{
		SlideIn();
	}
}
