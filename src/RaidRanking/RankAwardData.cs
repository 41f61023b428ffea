using System.Collections.Generic;

namespace RaidRanking
{
	/// <summary>
	/// The rewards of one rank band (rank_start to rank_end).
	/// </summary>
	public class RankAwardData
	{
		public int rank_start;
		public int rank_end;

		public List<AwardData> awards = new List<AwardData>();
	}
}
