/*
 * Keeps the two teams and their player lists for the match in static fields, and manages player
 * fatigue. InitGameData covers every player in GameStateManager; InitGamePlayerUtillity rebuilds
 * both teams from the current lineup. The decision code then turns position slots into player IDs
 * and player IDs into player objects. The lists hold the same objects as GameStateManager, so
 * every tiredness change here shows up there. SetTiredness keeps each encoded copy in step with
 * the plain value.
 */
using System.Collections.Generic;
using Network;
using UnityEngine;

namespace GameDecisions
{
    /// <summary>
    /// 試合に出る両チームと選手。選手は GameStateManager の選手データそのもの（疲労度は試合中に書き換わる）。
    /// </summary>
    public static class GamePlayerUtillity
    {
        static public UserTeamData m_UserTeam;                   // ユーザーチーム（今のクォーターの編成）
        static public UserTeamData m_OppTeam;                    // 相手チーム
        /// <summary>
        /// InitGamePlayerUtillity replaces these lists instead of refilling them; Clear empties
        /// whichever list is current.
        /// </summary>
        static public List<UserPlayerData> m_UserTeamPlayers = new List<UserPlayerData>();
        static public List<UserPlayerData> m_OpponentTeamPlayers = new List<UserPlayerData>();

        private const int TIREDNESS_PER_ATTACK = 1;             // コート上の選手が 1 攻撃ごとに疲れる量

        static public void Clear()
        {
            m_UserTeam = null;
            m_OppTeam = null;
            m_UserTeamPlayers.Clear();
            m_OpponentTeamPlayers.Clear();
        }

        /// <summary>
        /// 試合開始時：疲労度・レベルの暗号値を今の値に合わせる（チート判定の基準）
        /// </summary>
        static public void InitGameData()
        {
            foreach (var player in AllPlayers())
            {
                // Only the level is encoded here. Tiredness goes through SetTiredness, which also
                // raises any negative value to 0.
                player.level_crypto = Singleton<GameStateManager>.Instance.UserCheat.encoder.XORTransform(player.level);
                SetTiredness(player, player.tiredness);
            }
        }

        /// <summary>
        /// クォーター開始時：今の編成で両チームを組み直す
        /// </summary>
        static public void InitGamePlayerUtillity()
        {
            var gameState = Singleton<GameStateManager>.Instance;
            // Only the first entry of UserTeams is used for the user side.
            m_UserTeam = gameState.UserTeams.Value[0].Clone() as UserTeamData;
            m_OppTeam = gameState.OpponentTeam.Clone() as UserTeamData;
            // FindAll returns a new list holding the same player objects, so fatigue written later
            // reaches GameStateManager's data.
            m_UserTeamPlayers = GetMembers(m_UserTeam, gameState.UserPlayers.Value);
            m_OpponentTeamPlayers = GetMembers(m_OppTeam, gameState.OpponentPlayers);

            if (TeamUtility._UserTeamData != null)
            {
                TeamUtility.UpdateCombo(true);
            }
            if (TeamUtility._PartnerTeamData != null)
            {
                TeamUtility.UpdateCombo(false);
            }
        }

        /// <summary>
        /// セットプレイのマッチアップに出るユーザー選手ID。ユーザーが攻撃なら攻撃側、守備なら守備側の選手。
        /// マッチアップ 0 以下は 0。
        /// </summary>
        static public int GetDecisionUserPlayerId(int _setPlayId, int _matchUpNum, StateTypes.ActionType _action)
        {
            // Match-up numbers start at 1.
            if (_matchUpNum < 1)
            {
                return 0;
            }
            // The offense flag makes GetPositionId return the attacking or the defending slot,
            // whichever side the user plays in this action.
            return GetPositionPlayerId(m_UserTeam, DataBase.SetPlays.GetPositionId(_setPlayId, _matchUpNum, _action == StateTypes.ActionType.Offense));
        }

        /// <summary>
        /// チームのポジション（1～5）のスタメン選手ID
        /// </summary>
        static public int GetPositionPlayerId(UserTeamData _team, int _positionId)
        {
            switch (_positionId)
            {
            case 1: return _team.user_player_id1;
            case 2: return _team.user_player_id2;
            case 3: return _team.user_player_id3;
            case 4: return _team.user_player_id4;
            case 5: return _team.user_player_id5;
            }
            // Any slot outside 1 to 5 gives ID 0.
            return 0;
        }

        /// <summary>
        /// 選手ID から試合中の選手データ
        /// </summary>
        static public UserPlayerData GetPlayer(int _userPlayerId, StateTypes.OwnerType _owner)
        {
            var players = _owner == StateTypes.OwnerType.User ? m_UserTeamPlayers : m_OpponentTeamPlayers;
            // Returns null when no player has the ID, which includes the 0 returned for an unknown
            // slot.
            return players.Find(n => n.user_player_id == _userPlayerId);
        }

        /// <summary>
        /// 1 攻撃分、コート上（スタメン）の選手を疲れさせる
        /// </summary>
        static public void AddTiredness(UserTeamData _team, StateTypes.OwnerType _owner)
        {
            for (int pos = 1; pos <= 5; pos++)
            {
                var player = GetPlayer(GetPositionPlayerId(_team, pos), _owner);
                // Empty or unresolved slots are skipped instead of failing.
                if (player != null)
                {
                    SetTiredness(player, player.tiredness + TIREDNESS_PER_ATTACK);
                }
            }
        }

        /// <summary>
        /// クォーター終了時の回復：ベンチは全快、コート上の選手は半分回復
        /// </summary>
        static public void RecoveryTiredness()
        {
            Recovery(m_UserTeam, m_UserTeamPlayers);
            Recovery(m_OppTeam, m_OpponentTeamPlayers);
        }

        /// <summary>
        /// 全選手の疲労度を 0（回復状態）にする
        /// </summary>
        static public void ClearPlayersTiredness()
        {
            foreach (var player in AllPlayers())
            {
                SetTiredness(player, 0);
            }
        }

        static private void Recovery(UserTeamData _team, List<UserPlayerData> _players)
        {
            // With no team, as after Clear, nothing is recovered.
            if (_team == null)
            {
                return;
            }
            var starters = TeamUtility.GetTeamMemberArray(_team, UserTeamCategory.StartingMember);
            foreach (var player in _players)
            {
                bool onCourt = System.Array.IndexOf(starters, player.user_player_id) >= 0;
                // Halving uses integer division, so 7 becomes 3 and 1 becomes 0. Anyone in the
                // list who is not in the starting array drops to 0.
                SetTiredness(player, onCourt ? player.tiredness / 2 : 0);
            }
        }

        static private void SetTiredness(UserPlayerData _player, int _tiredness)
        {
            // A negative value is stored as 0, so the encoded value always matches a non-negative
            // tiredness.
            _player.tiredness = Mathf.Max(0, _tiredness);
            _player.tiredness_crypto = Singleton<GameStateManager>.Instance.UserCheat.encoder.XORTransform(_player.tiredness);
        }

        /// <summary>
        /// Lazily walks GameStateManager's full user and opponent lists, not just the match teams,
        /// and skips a list that is null.
        /// </summary>
        static private IEnumerable<UserPlayerData> AllPlayers()
        {
            var gameState = Singleton<GameStateManager>.Instance;
            if (gameState.UserPlayers.Value != null)
            {
                foreach (var player in gameState.UserPlayers.Value)
                {
                    yield return player;
                }
            }
            if (gameState.OpponentPlayers != null)
            {
                foreach (var player in gameState.OpponentPlayers)
                {
                    yield return player;
                }
            }
        }

        static private List<UserPlayerData> GetMembers(UserTeamData _team, List<UserPlayerData> _players)
        {
            // Every member of the team in the All category, starter or not, goes into the match
            // list.
            var ids = TeamUtility.GetTeamMemberArray(_team, UserTeamCategory.All);
            return _players.FindAll(n => System.Array.IndexOf(ids, n.user_player_id) >= 0);
        }
    }
}
