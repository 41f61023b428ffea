/*
 * A daily arena point tier: the award list holds the items tied to reaching require_point.
 */
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// アリーナ日次ポイント報酬.
    /// </summary>
    [JsonSerializable]
    public class ArenaDailyPointAwardData
    {
        public int require_point;
        public List<ArenaAwardData> award;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
