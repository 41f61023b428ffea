/*
 * Total ranking reward table, with a lookup of the rows for one arena group.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// アリーナ総合順位報酬マスター。ArenaTotalRankingAwards.csv
    /// </summary>
    public class ArenaTotalRankingAwards : ManagerBase<ArenaTotalRankingAwards, ArenaTotalRankingAwardData>
    {
        /// <summary>
        /// グループの報酬
        /// </summary>
        public static List<ArenaTotalRankingAwardData> GetAwardsData(int arenaGroupId)
        {
            // Returns a new list in file order, which is empty when no row has the group.
            return AllData.FindAll(n => n.arena_group_id == arenaGroupId);
        }
    }
}
