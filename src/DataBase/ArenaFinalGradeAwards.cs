/*
 * Final grade reward table, with a lookup of the rows for one arena group.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// アリーナ最終グレード報酬マスター。ArenaFinalGradeAwards.csv
    /// </summary>
    public class ArenaFinalGradeAwards : ManagerBase<ArenaFinalGradeAwards, ArenaFinalGradeAwardData>
    {
        /// <summary>
        /// グループの報酬
        /// </summary>
        public static List<ArenaFinalGradeAwardData> GetAwardsData(int arenaGroupId)
        {
            // Scans the rows in file order and returns a new list, which is empty when the group
            // has none.
            return AllData.FindAll(n => n.arena_group_id == arenaGroupId);
        }
    }
}
