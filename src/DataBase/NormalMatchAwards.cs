/*
 * Looks up the rewards of one normal match by filtering every loaded award row on normal_match_id.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// 通常試合報酬マスター。NormalMatchAwards.csv
    /// </summary>
    public class NormalMatchAwards : ManagerBase<NormalMatchAwards, NormalMatchAwardData>
    {
        /// <summary>
        /// 試合の報酬
        /// </summary>
        public static List<NormalMatchAwardData> GetAwardList(int normalMatchId)
        {
            // FindAll builds a new list in table order, empty rather than null when no row
            // matches.
            return AllData.FindAll(n => n.normal_match_id == normalMatchId);
        }
    }
}
