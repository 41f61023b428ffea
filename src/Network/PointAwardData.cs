/*
 * Pairs a raid point threshold with the list of awards granted on reaching it.
 */
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// レイドポイント到達報酬.
    /// </summary>
    [JsonSerializable]
    public class PointAwardData
    {
        public long raid_point;
        public List<AwardData> awards;
    }
}
