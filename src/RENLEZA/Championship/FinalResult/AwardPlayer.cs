namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 褒賞の選手
	/// </summary>
	public class AwardPlayer
	{
		public int playerId;
	}
}
