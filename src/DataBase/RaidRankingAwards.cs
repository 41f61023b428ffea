/*
 * Collects all ranking rewards of one raid group by filtering every loaded row on raid_group_id.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// レイド順位報酬マスター。RaidRankingAwards.csv
    /// </summary>
    public class RaidRankingAwards : ManagerBase<RaidRankingAwards, RaidRankingAwardData>
    {
        /// <summary>
        /// グループの報酬
        /// </summary>
        public static List<RaidRankingAwardData> GetAwardsData(int raidGroupId)
        {
            // Rows keep their table order; no match gives an empty list, not null.
            return AllData.FindAll(n => n.raid_group_id == raidGroupId);
        }
    }
}
