/*
 * Collects all point rewards of one raid group by filtering every loaded row.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// レイドポイント報酬マスター。RaidPointAwards.csv
    /// </summary>
    public class RaidPointAwards : ManagerBase<RaidPointAwards, RaidPointAwardData>
    {
        /// <summary>
        /// グループの報酬
        /// </summary>
        public static List<RaidPointAwardData> GetAwardsData(int raidGroupId)
        {
            // Rows keep their table order; no match gives an empty list, not null.
            return AllData.FindAll(n => n.raid_group_id == raidGroupId);
        }
    }
}
