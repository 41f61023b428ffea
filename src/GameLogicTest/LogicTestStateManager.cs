/*
 * Shared saved-team data; null until assigned, e.g. by the first TeamDataSave.
 */
namespace GameLogicTest
{
    /// <summary>
    /// ロジックテストの状態（読み込んだ保存データ）
    /// </summary>
    public static class LogicTestStateManager
    {
        public static LogicTestSaveTeamData m_SaveData;
    }
}
