/*
 * Answers rank queries over the loaded normal match groups: the highest rank present and the group
 * that holds a given rank.
 */
namespace DataBase
{
    /// <summary>
    /// 通常試合グループマスター。NormalMatchGroups.csv
    /// </summary>
    public class NormalMatchGroups : ManagerBase<NormalMatchGroups, NormalMatchGroupData>
    {
        /// <summary>
        /// リリース済みの最大ランク
        /// </summary>
        public static int GetLimitRank()
        {
            // Starting at 0 means an empty table gives 0; e.g. ranks 1, 3, 2 give 3.
            int rank = 0;
            foreach (NormalMatchGroupData data in AllData)
            {
                rank = System.Math.Max(rank, data.rank);
            }
            return rank;
        }

        public static NormalMatchGroupData GetDataByRank(int rank)
        {
            // Find returns the first group with that rank, or null if none has it.
            return AllData.Find(n => n.rank == rank);
        }
    }
}
