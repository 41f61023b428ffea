/*
 * Edits a test team for the game-logic test scene, working on copies of the first user team and of
 * every user player held by GameStateManager. InitTeamSetting builds that copy, and
 * UpdateSettingTop pushes the ten slot ids (five starters, then five bench) into the player items.
 * Clicking an item reaches OnClickPlayerCallback, which opens the player window and, when no
 * player is found, first adds one and seats it in the first empty slot. OnClickSave hands the team
 * to LogicTestSaveManager and then rebuilds the copy, while OnRecommend and Finish round-trip the
 * team through TeamUtility for the recommended-lineup panel.
 */
using System.Collections.Generic;
using System.Linq;
using Network;
using UnityEngine;
using GameLogicTest;

namespace GameLogicTest
{
    public class LogicTestTeamSetting : MonoBehaviour
    {
        private enum OwnerType
        {
            User,	// 自分
            Opp,    // 相手
        };
        /// <summary>
        /// File name passed to LogicTestSaveManager.Write by InitTeamSave, together with
        /// GetTeamDataPath().
        /// </summary>
        private static readonly string SAVE_FILENAME = "team.sav";

        [Header("----- SceneState -----")]
        //ゲームシーン
        public GameLogicTestScene m_GameLogicTestScene; 

        [Header("----- チーム名 -----")]
        //登録チーム名
        public ParamInput m_TeamName; 

        [Header("----- 戦術ID -----")]
        //登録戦術
        public ParamInput m_TacticsNum; 

        [Header("----- 選手名 -----")]
        //登録選手名
        public LogicTestPlayerItem[] m_StartingNames;

        [Header("----- 選手設定ウィンドウ -----")]
        //選手の設定クラス
        public PlayerSetWindow m_PlayerSetWindow;

        [Header("----- チーム選択 -----")]
        public LogicTestTeamSelect m_TeamSelect;

        [Header("おすすめ編成")]
        public RecommendMemberSetting m_Recommend;

        /// <summary>
        /// Working copy edited by this screen. InitTeamSetting and InitTeamSave each replace it
        /// with a new object, and every slot and callback reads it until then.
        /// </summary>
        private LogicTestTeamData m_TeamData;
        public LogicTestSaveTeamData m_SaveData;


        private void Start()
        {
        }


        private void Update()
        {
        }

        /// <summary>
        /// Must run before the slot, save and recommend handlers, since they all read m_TeamData.
        /// It also resets the name and tactics inputs and shows the screen.
        /// </summary>
        public void InitTeamSetting()
        {
            m_TeamData = new LogicTestTeamData();
            m_TeamData.team = new UserTeamData();
            m_TeamData.players = new List<UserPlayerData>();

            // Stores the Clone results of the first user team and of each player rather than the
            // GameStateManager objects themselves. This replaces the empty team created just
            // above.
            m_TeamData.team = Singleton<GameStateManager>.Instance.UserTeams.Value[0].Clone() as UserTeamData;
            foreach (var t in Singleton<GameStateManager>.Instance.UserPlayers.Value)
            {
                var tmp = t.Clone() as UserPlayerData;
                m_TeamData.players.Add(tmp);
            }

            m_TeamName.SetInputValue("新規チーム");
            m_TacticsNum.SetInputValue(1);

            UpdateSettingTop();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Slot order matters: indices 0-4 take the five starter ids and 5-9 the five bench ids, so
        /// m_StartingNames needs at least ten entries.
        /// </summary>
        public void UpdateSettingTop()
        {
            SetStartingNames(0, m_TeamData.team.user_player_id1);
            SetStartingNames(1, m_TeamData.team.user_player_id2);
            SetStartingNames(2, m_TeamData.team.user_player_id3);
            SetStartingNames(3, m_TeamData.team.user_player_id4);
            SetStartingNames(4, m_TeamData.team.user_player_id5);
            SetStartingNames(5, m_TeamData.team.user_player_id_bench1);
            SetStartingNames(6, m_TeamData.team.user_player_id_bench2);
            SetStartingNames(7, m_TeamData.team.user_player_id_bench3);
            SetStartingNames(8, m_TeamData.team.user_player_id_bench4);
            SetStartingNames(9, m_TeamData.team.user_player_id_bench5);
        }

        private void SetStartingNames(int _num, int _userPlayerId)
        {
            UserPlayerData _tmpUserPlayerData = null;
            // An id of 0 marks an empty slot, and the item then receives null data instead of a
            // lookup result.
            if (_userPlayerId != 0)
            {
                _tmpUserPlayerData = m_TeamData.GetUserPlayer(_userPlayerId);
            }
            m_StartingNames[_num].InitPlayerInfo(_num, OnClickPlayerCallback, _tmpUserPlayerData);
        }

        public void OnClickPlayerCallback(int _id, int _userPlayerId)
        {
            // Looks the clicked player up in the working copy; a null result leads to creating a
            // new player.
            UserPlayerData _tmpUserPlayerData = m_TeamData.GetUserPlayer(_userPlayerId);
            //見つからなかったら追加する
            if (_tmpUserPlayerData == null)
            {
                _tmpUserPlayerData = new UserPlayerData();
                _tmpUserPlayerData.player_id = 1;
                // The new id is one past the current player count, so with 12 players the new
                // player gets 13.
                _tmpUserPlayerData.user_player_id = m_TeamData.players.Count + 1;
                m_TeamData.players.Add(_tmpUserPlayerData);
                bool _isSet = false;
                // Tries starter slots 1-5 and then bench slots 1-5 in order. SetUserPlayerId
                // returns true on the first empty slot, which stops the chain. If all ten are
                // filled, the player stays in the list but sits in no slot.
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id1, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id2, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id3, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id4, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id5, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id_bench1, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id_bench2, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id_bench3, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id_bench4, _tmpUserPlayerData.user_player_id);
                if (_isSet == false)
                    _isSet = SetUserPlayerId(ref m_TeamData.team.user_player_id_bench5, _tmpUserPlayerData.user_player_id);
                _tmpUserPlayerData = m_TeamData.GetUserPlayer(_tmpUserPlayerData.user_player_id);
            }
            m_PlayerSetWindow.SetPlayerInfo(_tmpUserPlayerData);
        }


        /// <summary>
        /// Writes _newId through the ref only when the slot holds 0, so occupied slots are never
        /// overwritten.
        /// </summary>
        private bool SetUserPlayerId(ref int _userPlayerId, int _newId)
        {
            if (_userPlayerId == 0)
            {
                _userPlayerId = _newId;
                return true;
            }
            return false;
        }

        public void OnClickSave()
        {
            LogicTestSaveManager.TeamDataSave(m_TeamName.m_ParamStringValue, m_TacticsNum.m_ParamValue, m_TeamData);
            //データを消さないように
            this.InitTeamSetting();
            SimpleDialogManager.Instance.PopUp(
                DialogParam.BUTTON_NUM.ONE, "保存しました",
                () =>
                {
                    SimpleDialogManager.Instance.Exit();
                }, null);

        }

        //戻る
        public void OnClickBack()
        {
            gameObject.SetActive(false);
            m_GameLogicTestScene.InitUserTeamData();
            m_GameLogicTestScene.SetTopActive(true);
        }

        //削除
        public void OnClickDelete()
        {
            //削除一覧を開く
            m_TeamSelect.InitTeamSerect(LogicTestTeamSelect.TeamMenuType.Delete);
        }


        /// <summary>
        /// Writes a save file holding one default team with id 0, replacing
        /// LogicTestStateManager.m_SaveData with a new list. Unlike InitTeamSetting, it stores
        /// GameStateManager's player list and first team directly, without cloning.
        /// </summary>
        public void InitTeamSave()
        {
            m_TeamData = new LogicTestTeamData();
            m_TeamData.id = 0;
            m_TeamData.name = "デフォルトチーム";
            m_TeamData.players = Singleton<GameStateManager>.Instance.UserPlayers.Value;
            m_TeamData.team = Singleton<GameStateManager>.Instance.UserTeams.Value[0];

            LogicTestStateManager.m_SaveData = new LogicTestSaveTeamData();
            LogicTestStateManager.m_SaveData.m_Teams = new List<LogicTestTeamData>();
            LogicTestStateManager.m_SaveData.m_Teams.Add(m_TeamData);
            LogicTestSaveManager.Write(LogicTestStateManager.m_SaveData, LogicTestSaveManager.GetTeamDataPath(), SAVE_FILENAME);
        }

        //おすすめ編成実行
        public void OnRecommend()
        {
            // Pushes the working team and players into TeamUtility for the recommend panel; Finish
            // later reads the result back from TeamUtility._UserTeamData.
            TeamUtility.SetUserTeamData(m_TeamData.team);
            TeamUtility.SetAllUserPlayerData(m_TeamData.players.ToArray());

            m_TeamSelect.transform.parent.gameObject.SetActive(false);
            m_Recommend.gameObject.SetActive(true);
            m_Recommend.Init(Finish);
        }

        /// <summary>
        /// Callback given to m_Recommend.Init. It copies the recommended team into the existing
        /// team object with CopyFrom, shows the tactics id, refreshes the ten slots and shows team
        /// select again.
        /// </summary>
        public void Finish(bool in_isReset = false)
        {
            m_TeamSelect.transform.parent.gameObject.SetActive(true);
            m_TeamData.team.CopyFrom(TeamUtility._UserTeamData);
            m_TacticsNum.SetInputValue(TeamUtility._UserTeamData.tactics_id);
            UpdateSettingTop();
            m_Recommend.gameObject.SetActive(false);
        }
    }
}
