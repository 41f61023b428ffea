/*
 * Looks up special quest award rows by filtering the loaded table on quest id and the first-clear
 * flag.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// スペシャルクエスト報酬マスター。SpecialQuestAwards.csv
    /// </summary>
    public class SpecialQuestAwards : ManagerBase<SpecialQuestAwards, SpecialQuestAwardsData>
    {
        /// <summary>
        /// 初回クリア報酬
        /// </summary>
        public static List<SpecialQuestAwardsData> GetFirstAwardDataList(int specialQuestId)
        {
            // List.FindAll returns a new list, which is empty when no row matches.
            return AllData.FindAll(n => n.special_quest_id == specialQuestId && n.first_flg == 1);
        }
    }
}
