/*
 * Shows a user player's id and level in two inputs. On decide it writes them back to the same
 * player object, refreshes the player view and closes.
 */
using Network;
using UnityEngine;

namespace GameLogicTest
{
    /// <summary>
    /// ロジックテストの選手設定ウィンドウ。選手 ID とレベルを書き換える
    /// </summary>
    public class PlayerSetWindow : MonoBehaviour
    {
        [SerializeField]
        private PlayerWindow m_playerWindow;

        [SerializeField]
        private ParamInput m_playerId;

        [SerializeField]
        private ParamInput m_level;

        private UserPlayerData m_userPlayer;

        /// <summary>
        /// 選手を表示して開く
        /// </summary>
        public void SetPlayerInfo(UserPlayerData _userPlayer)
        {
            m_userPlayer = _userPlayer;
            m_playerId.SetInputValue(_userPlayer.player_id);
            m_level.SetInputValue(_userPlayer.level);
            m_playerWindow.Setup(_userPlayer);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 入力を選手に反映して閉じる
        /// </summary>
        public void OnClickDecide()
        {
            // The new player id is applied only if the master has a player with it; otherwise the
            // old id stays.
            if (DataBase.Players.Get(m_playerId.m_ParamValue) != null)
            {
                m_userPlayer.player_id = m_playerId.m_ParamValue;
            }
            // Level is held to at least 1, so empty or non-numeric input, which parses to 0, gives
            // level 1.
            m_userPlayer.level = Mathf.Max(1, m_level.m_ParamValue);
            m_playerWindow.Setup(m_userPlayer);
            gameObject.SetActive(false);
        }
    }
}
