using System.Collections.Generic;

namespace RaidRanking
{
	/// <summary>
	/// The rewards reached at one raid point total.
	/// </summary>
	public class PointAwardData
	{
		public long raid_point;

		/// <summary>
		/// Starts empty rather than null, so awards can be appended directly.
		/// </summary>
		public List<AwardData> awards = new List<AwardData>();
	}
}
