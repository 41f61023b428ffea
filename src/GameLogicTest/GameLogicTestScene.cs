/*
 * Waits for scene loading to finish, then starts the game state. It copies the first user team and
 * all owned players into the match team data and shows the top screen with the team's total power.
 * The team setting button hides the top screen and opens the team setting panel.
 */
using System.Collections;
using UnityEngine;

namespace GameLogicTest
{
    /// <summary>
    /// 試合ロジックを確かめるシーン。トップから自チームの編成（チーム設定）を開く
    /// </summary>
    public class GameLogicTestScene : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_top;

        [SerializeField]
        private LogicTestTeamSetting m_teamSetting;

        [SerializeField, Header("自チームの総合力")]
        private UILabel m_teamPower;

        private IEnumerator Start()
        {
            // Start runs as a coroutine, and each yield of null waits one frame, so StartGame is
            // not called until the scene-load flag is set.
            while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
            {
                yield return null;
            }
            Singleton<GameStateManager>.Instance.StartGame(() =>
            {
                // The team data is set before the top screen is shown, so the power label is
                // already filled when it appears.
                InitUserTeamData();
                SetTopActive(true);
            }, false, false);
        }

        /// <summary>
        /// ゲーム状態の第一チームと所持選手を、試合で使うチームにする
        /// </summary>
        public void InitUserTeamData()
        {
            GameStateManager gameState = Singleton<GameStateManager>.Instance;
            // Index 0 needs at least one user team; an empty team list throws here.
            TeamUtility.SetUserTeamData(gameState.UserTeams.Value[0]);
            TeamUtility.SetAllUserPlayerData(gameState.UserPlayers.Value);
            m_teamPower.text = TeamUtility.GetTeamTotalPower().ToString();
        }

        public void SetTopActive(bool _isActive)
        {
            m_top.SetActive(_isActive);
        }

        /// <summary>チーム設定ボタン</summary>
        public void OnClickTeamSetting()
        {
            SetTopActive(false);
            m_teamSetting.InitTeamSetting();
        }
    }
}
