/*
 * Plain data holders pairing an arena grade id or point total with award lists.
 */
using System.Collections.Generic;

namespace ArenaRanking
{
	public class FinalGradeData
	{
		public int ArenaGradeId;

		/// <summary>
		/// Starts empty rather than null.
		/// </summary>
		public List<AwardData> Awards = new List<AwardData>();
	}

	public class TotalPointAwardData
	{
		public int TotalArenaPoint;

		public List<AwardData> Awards = new List<AwardData>();
	}
}
