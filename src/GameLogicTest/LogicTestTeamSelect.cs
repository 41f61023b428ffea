/*
 * Opens with a menu type and acts on the team that is picked. For Delete it removes the team at
 * that index from the shared save data and rewrites the save file.
 */
using UnityEngine;

namespace GameLogicTest
{
    /// <summary>
    /// 保存したチームの選択画面。メニューの種類（削除など）を指定して開く。
    /// </summary>
    public class LogicTestTeamSelect : MonoBehaviour
    {
        public enum TeamMenuType
        {
            Delete,
        }

        private TeamMenuType m_MenuType;

        public void InitTeamSerect(TeamMenuType _menuType)
        {
            m_MenuType = _menuType;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// チームを選んだ（削除なら保存データから消して書き出す）
        /// </summary>
        public void OnSelectTeam(int _index)
        {
            var saveData = LogicTestStateManager.m_SaveData;
            // Deletion is skipped when there is no save data or the index is past the end. The
            // panel closes in every case.
            if (m_MenuType == TeamMenuType.Delete && saveData != null && _index < saveData.m_Teams.Count)
            {
                saveData.m_Teams.RemoveAt(_index);
                LogicTestSaveManager.Write(saveData, LogicTestSaveManager.GetTeamDataPath(), LogicTestSaveManager.SAVE_FILENAME);
            }
            gameObject.SetActive(false);
        }
    }
}
