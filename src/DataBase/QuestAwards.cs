/*
 * Selects the first-clear rewards of a quest from all loaded award rows.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// クエスト報酬マスター。QuestAwards.csv
    /// </summary>
    public class QuestAwards : ManagerBase<QuestAwards, QuestAwardsData>
    {
        /// <summary>
        /// 初回クリア報酬
        /// </summary>
        public static List<QuestAwardsData> GetFirstAwardDataList(int questId)
        {
            // Both keys must match, so rows with first_flg other than 1 are left out; no match
            // gives an empty list.
            return AllData.FindAll(n => n.quest_id == questId && n.first_flg == 1);
        }
    }
}
