/*
 * Picks the normal matches of one group by filtering every loaded match row.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// 通常試合マスター。NormalMatches.csv
    /// </summary>
    public class NormalMatches : ManagerBase<NormalMatches, NormalMatchData>
    {
        /// <summary>
        /// ランク (グループ) の試合
        /// </summary>
        public static List<NormalMatchData> GetDatasByRank(int normalMatchGroupId)
        {
            // The argument is compared with normal_match_group_id, not with a rank value; no match
            // gives an empty list.
            return AllData.FindAll(n => n.normal_match_group_id == normalMatchGroupId);
        }
    }
}
