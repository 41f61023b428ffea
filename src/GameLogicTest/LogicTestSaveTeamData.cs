/*
 * Holds the saved test teams; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace GameLogicTest
{
    /// <summary>
    /// ロジックテストの保存データ（チーム一覧）
    /// </summary>
    public class LogicTestSaveTeamData
    {
        public List<LogicTestTeamData> m_Teams = new List<LogicTestTeamData>();
    }
}
