/*
 * Lists the skill ids that make up one skill table.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// スキルテーブルマスター。SkillSets.csv
    /// </summary>
    public class SkillSets : ManagerBase<SkillSets, SkillSetData>
    {
        /// <summary>
        /// スキルテーブルのスキル ID
        /// </summary>
        public static List<int> GetSkillSet(int skillTableId)
        {
            // Ids keep table order and duplicates stay; an unknown table gives an empty list.
            return AllData.FindAll(n => n.skill_table_id == skillTableId).ConvertAll(n => n.skill_id);
        }
    }
}
