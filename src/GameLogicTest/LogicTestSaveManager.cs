/*
 * Keeps the saved test teams in LogicTestStateManager.m_SaveData and writes the whole list as JSON
 * to team.sav in a LogicTest folder under the documents path. TeamDataSave creates the save data
 * on first use. It then appends an entry built from Clone of the team, with the chosen tactics id,
 * and Clone of each player, and rewrites the whole file. Deletion elsewhere also reuses Write with
 * the same path and file name.
 */
using System.IO;
using System.Text;
using Network;
using UnityEngine;

namespace GameLogicTest
{
    /// <summary>
    /// ロジックテストのチームを JSON でファイルに保存する
    /// </summary>
    public static class LogicTestSaveManager
    {
        public static readonly string SAVE_FILENAME = "team.sav";

        /// <summary>保存先フォルダ</summary>
        public static string GetTeamDataPath()
        {
            return Path.Combine(Utility.GetDocumentPath(), "LogicTest");
        }

        /// <summary>
        /// 名前と戦術を付けたチームの写しを保存データに追加して書き出す
        /// </summary>
        public static void TeamDataSave(string _name, int _tacticsId, LogicTestTeamData _teamData)
        {
            if (LogicTestStateManager.m_SaveData == null)
            {
                LogicTestStateManager.m_SaveData = new LogicTestSaveTeamData();
            }
            var teams = LogicTestStateManager.m_SaveData.m_Teams;
            var team = _teamData.team.Clone() as UserTeamData;
            team.tactics_id = _tacticsId;
            teams.Add(new LogicTestTeamData
            {
                id = teams.Count,
                name = _name,
                team = team,
                players = _teamData.players.ConvertAll(n => n.Clone() as UserPlayerData),
            });
            // Every save rewrites the file with all teams, not just the new one.
            Write(LogicTestStateManager.m_SaveData, GetTeamDataPath(), SAVE_FILENAME);
        }

        /// <summary>
        /// データを JSON にして _path/_fileName に書く
        /// </summary>
        public static void Write(object _data, string _path, string _fileName)
        {
            // The whole object is turned into one JSON string before the file is opened.
            string json = LitJson.JsonMapper.ToJson(_data);
            // The writer passed to EasySave writes the UTF-8 bytes and reports success. Write has
            // no return value, so a failed save shows only in the error log.
            if (!Utility.EasySave(_path, _fileName, false, (stream) =>
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(json);
                    stream.Write(bytes, 0, bytes.Length);
                    return true;
                }))
            {
                Debug.LogError("LogicTestSaveManager: write failed " + _fileName);
            }
        }
    }
}
