/*
 * One slot in the test team setting. InitPlayerInfo stores the slot number, the callback and the
 * user player id, and shows the player's name or dashes. A click passes the slot number and id
 * back through the callback.
 */
using System;
using Network;
using UnityEngine;

namespace GameLogicTest
{
    /// <summary>
    /// ロジックテストのチーム設定の選手枠一つ。押されると枠番号と選手 ID（空なら 0）を知らせる
    /// </summary>
    public class LogicTestPlayerItem : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_name;

        private int m_num;
        private int m_userPlayerId;
        private Action<int, int> m_callback;

        public void InitPlayerInfo(int _num, Action<int, int> _callback, UserPlayerData _userPlayer)
        {
            m_num = _num;
            m_callback = _callback;
            // Zero stands for an empty slot, so the callback can tell an empty slot from a filled
            // one.
            m_userPlayerId = _userPlayer != null ? _userPlayer.user_player_id : 0;
            m_name.text = _userPlayer != null ? DataBase.PlayerNames.ChangeFromPlayerId(_userPlayer.player_id) : "-----";
        }

        private void OnClick()
        {
            if (m_callback != null)
            {
                m_callback(m_num, m_userPlayerId);
            }
        }
    }
}
