namespace Network
{
	/// <summary>
	/// 大会スタッツの受信データ（JsonHelper.FromJson で読む）
	/// </summary>
	public class StatsRankingData
	{
	}
}
