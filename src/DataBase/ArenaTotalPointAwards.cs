using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// アリーナ累計ポイント報酬マスター。ArenaTotalPointAwards.csv (rows are Network.ArenaTotalPointAwardData, one award each)
    /// </summary>
    public class ArenaTotalPointAwards : ManagerBase<ArenaTotalPointAwards, Network.ArenaTotalPointAwardData>
    {
        /// <summary>
        /// グループの報酬
        /// </summary>
        public static List<Network.ArenaTotalPointAwardData> GetAwardsData(int arenaGroupId)
        {
            return AllData.FindAll(n => n.arena_group_id == arenaGroupId);
        }
    }
}
