/*
 * Gathers the parsed parts of one quest reply into plain fields; it has no JSON attribute itself,
 * so each field is assigned one by one.
 */
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// quest/get の返信をまとめたもの.
    /// </summary>
    public class QuestData
    {
        public List<SpecialQuestGroupsData> SpecialQuestGroups;
        public QuestWeeklyScheduleData WeeklyScheduleData;
        public QuestMonthlyScheduleData MonthlyScheduleData;
        /// <summary>
        /// Group progress and per-quest progress are kept in separate lists, for normal and special
        /// quests alike.
        /// </summary>
        public List<QuestUserGroupData> UserQuestGroups;
        public List<QuestUserData> UserQuests;
        public List<SpecialQuestUserGroupData> UserSpecialQuestGroups;
        public List<SpecialQuestUserData> UserSpecialQuests;
        public QuestUserResultData UserQuestResult;
        public QuestUserWeeklyResultData UserQuestWeeklyResult;
        public QuestUserMonthlyResultData UserQuestMonthlyResult;
        public int QuestStatus;
    }
}
