/*
 * Lists the mission kinds that MissionData.category_id holds, numbered 1 to 19, so a row's integer
 * maps straight onto a member by cast.
 */
namespace DataBase
{
    /// <summary>
    /// ミッションの種類 (MissionData.category_id), numbered from 1
    /// </summary>
    public enum MissionCategory
    {
        /// <summary>
        /// Values start at 1, so a category_id of 0 matches no named member.
        /// </summary>
        ChampionshipWin = 1,
        QuestClear = 2,
        FriendlyMatchWin = 3,
        FriendCount = 4,
        UserPlayerCount = 5,
        SpecifiedQuestClear = 6,
        SpecifiedPlayerGet = 7,
        SpecifiedRarityGet = 8,
        SpecifiedSkillGet = 9,
        LimitBreakCount = 10,
        SpecialTrainingCount = 11,
        TrainingCount = 12,
        SpecialTrainingCombo = 13,
        FirstChampionshipEntry = 14,
        FirstChangeMember = 15,
        FirstDraft = 16,
        SpecialLevelPlayer = 17,
        SpecialLevelOwner = 18,
        QuestGroupComplete = 19,
    }
}
