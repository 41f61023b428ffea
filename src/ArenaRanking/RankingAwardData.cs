using System.Collections.Generic;

namespace ArenaRanking
{
	/// <summary>
	/// The rewards of one rank band (RankStart to RankEnd). RankEnd 0 means "and below".
	/// </summary>
	public class RankingAwardData
	{
		public int RankStart;
		public int RankEnd;

		public List<AwardData> Awards = new List<AwardData>();
	}
}
