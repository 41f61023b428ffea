/*
 * Runs a match from begin to save. MatchStart sends the mode's begin request only when there is no
 * play data yet. The reply stores the transaction id and user, resets the decision engine, sets
 * the cheat match type and plays a quarter. GameDecision.Game judges each quarter. With all-skip
 * on, quarters are judged until the game ends and the mode scene opens; otherwise the match scene
 * opens. EndMatch sends the mode's save request with the stored transaction id, scores and player
 * data. Saved then updates the user and players, clears GameDecision's end flag and calls the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDecisions;
using GameDecisions.StateTypes;
using Network;
using RENLEZA.UserMatch;

/// <summary>
/// 試合の開始と終了。開始時に各モードの試合開始通信をして試合（GameDecision）を始め、クォーターごとに
/// 判定して試合シーンへ進む。終了時（各モードのシーンから）は試合保存通信でスコアと選手を送る。
/// </summary>
public class MatchGame : Singleton<MatchGame>
{
    /// <summary>
    /// チュートリアルのやり直し時に疲労度を初期状態に戻す
    /// </summary>
    public static void RestartTutorialTirednessSet()
    {
        GamePlayerUtillity.ClearPlayersTiredness();
    }

    /// <summary>
    /// クォーターを始める。試合の最初なら試合開始通信をしてから。
    /// 全スルー中は試合終了まで判定してモードのシーンへ、それ以外は試合シーンへ進む。
    /// </summary>
    public void MatchStart(MatchType _matchType)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        // Existing play data means the match is already under way, so the begin request is skipped
        // and the next quarter is played; null or empty data means a new match.
        if (gameState.MatchDatas != null && gameState.MatchDatas.Count > 0)
        {
            PlayQuarter(_matchType);
            return;
        }
        // The setup in this callback runs only from the begin reply, after Begun has stored the
        // transaction id.
        SendBeginMatch(_matchType, () =>
        {
            GameDecision.InitGame();
            // The cheat match type is stored on the user cheat data and then copied to
            // GameDecision, so both hold the same value.
            gameState.UserCheat.match_type = GetCheatMatchType(_matchType);
            GameDecision.matchType = gameState.UserCheat.match_type;
            PlayQuarter(_matchType);
        });
    }

    private void PlayQuarter(MatchType _matchType)
    {
        // One Game call judges one quarter. While all-skip is on, judging continues until
        // EndGameCheck reports the game over.
        GameDecision.Game();
        while (GameDecision.m_isAllSkip && !GameDecision.EndGameCheck())
        {
            GameDecision.Game();
        }
        // With all-skip the whole game has already been judged, so the mode scene opens directly;
        // otherwise the match scene plays the judged quarter.
        Singleton<GameStateManager>.Instance.GotoScene(GameDecision.m_isAllSkip ? GetModeScene(_matchType) : GameScene.Match, true);
    }

    /// <summary>
    /// 試合終了（大会・フレンドリー/異部署戦・クエストなど）
    /// </summary>
    public void EndMatch(MatchType _matchType, Action _callback)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        // Each mode has its own save request. For ArenaMatch, Raid, NormalMatch and the default,
        // the caller's callback is wrapped so it fits the end methods that take a Message, and the
        // reply is dropped.
        switch (_matchType)
        {
        case MatchType.Championship:
            new MessageChampionshipSaveMatch((result) =>
            {
                var response = (MessageChampionshipSaveMatch)result;
                // Only Championship stores the user result from the reply before Saved runs.
                gameState.UserResult = response.UserResult;
                Saved(response.User, response.UserPlayers, _callback);
                return true;
            })
            {
                // The transaction id is the one Begun stored from this match's begin reply.
                // CheatData is sent with the Championship, friendly, unfriendly, Quest and
                // NormalMatch saves, but not with the SpecialMatch, Raid or Arena saves.
                TransactionId = gameState.TransactionId,
                ChampionshipScheduleId = gameState.CurrentPhase.championship_schedule_id,
                OpponentId = gameState.OpponentUser.user_id,
                OwnerScore = gameState.UserScore,
                OpponentScore = gameState.OpponentScore,
                MatchPlayers = GetMatchPlayers(),
                CheatData = gameState.UserCheat.GetCheatLogDataByEndMatch(),
            }.Send();
            break;
        case MatchType.FriendlyMatch:
            // The friendly scene's current match type chooses between the friendly and unfriendly
            // requests, the same way it does at begin.
            if (FriendlyMatchScene.CurrentUserMatchType == UserMatchType.FriendlyMatch)
            {
                new MessageTrainingFriendlyMatchSaveMatch((result) =>
                {
                    var response = (MessageTrainingFriendlyMatchSaveMatch)result;
                    Saved(response.User, response.UserPlayers, _callback);
                    return true;
                })
                {
                    TransactionId = gameState.TransactionId,
                    UserScore = gameState.UserScore,
                    OpponentScore = gameState.OpponentScore,
                    MatchPlayers = GetMatchPlayers(),
                    CheatData = gameState.UserCheat.GetCheatLogDataByEndMatch(),
                }.Send();
            }
            else
            {
                new MessageTrainingUnfriendlyMatchSaveMatch((result) =>
                {
                    var response = (MessageTrainingUnfriendlyMatchSaveMatch)result;
                    Saved(response.User, response.UserPlayers, _callback);
                    return true;
                })
                {
                    TransactionId = gameState.TransactionId,
                    UserScore = gameState.UserScore,
                    OpponentScore = gameState.OpponentScore,
                    MatchPlayers = GetMatchPlayers(),
                    CheatData = gameState.UserCheat.GetCheatLogDataByEndMatch(),
                }.Send();
            }
            break;
        case MatchType.Quest:
            new MessageQuestSaveMatch((result) =>
            {
                var response = (MessageQuestSaveMatch)result;
                // Quest rewards are stored on the game state before Saved calls the callback, so
                // the callback can read them.
                gameState.QuestGroupAwards = response.QuestGroupAwards;
                gameState.QuestAwards = response.QuestAwards;
                Saved(response.User, response.UserPlayers, _callback);
                return true;
            })
            {
                TransactionId = gameState.TransactionId,
                UserScore = gameState.UserScore,
                OpponentScore = gameState.OpponentScore,
                MatchPlayers = GetMatchPlayers(),
                CheatData = gameState.UserCheat.GetCheatLogDataByEndMatch(),
            }.Send();
            break;
        case MatchType.ArenaMatch:
            EndArenaMatch((result) => _callback());
            break;
        case MatchType.Raid:
            EndRaid((result) => _callback());
            break;
        case MatchType.NormalMatch:
            EndNormalMatch((result) => _callback());
            break;
        // Every other type, including SpecialMatch and types such as Training or NoCheck, ends as
        // a special match.
        default:
            EndSpecialMatch((result) => _callback());
            break;
        }
    }

    /// <summary>
    /// 通常マッチ終了
    /// </summary>
    public void EndNormalMatch(Action<Message> _callback)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        new MessageNormalMatchSaveMatch((result) =>
        {
            var response = (MessageNormalMatchSaveMatch)result;
            // The caller receives the reply message only after Saved has updated the game state.
            Saved(response.User, response.UserPlayers, () => _callback(result));
            return true;
        })
        {
            TransactionId = gameState.TransactionId,
            UserScore = gameState.UserScore,
            OpponentScore = gameState.OpponentScore,
            MatchPlayers = GetMatchPlayers(),
            CheatData = gameState.UserCheat.GetCheatLogDataByEndMatch(),
        }.Send();
    }

    /// <summary>
    /// スペシャルマッチ終了
    /// </summary>
    public void EndSpecialMatch(Action<Message> _callback)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        new MessageSpecialMatchSaveMatch((result) =>
        {
            var response = (MessageSpecialMatchSaveMatch)result;
            // Special match rewards are stored from the reply before the callback runs.
            gameState.SpecialMatchAwards = response.SpecialMatchAwards;
            Saved(response.User, response.UserPlayers, () => _callback(result));
            return true;
        })
        {
            TransactionId = gameState.TransactionId,
            UserScore = gameState.UserScore,
            OpponentScore = gameState.OpponentScore,
            MatchPlayers = GetMatchPlayers(),
        }.Send();
    }

    /// <summary>
    /// レイド終了（クラッチタイム数も送る）
    /// </summary>
    public void EndRaid(Action<Message> _callback)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        new MessageRaidSaveMatch((result) =>
        {
            var response = (MessageRaidSaveMatch)result;
            // A null item list in the reply leaves the current stacks as they are.
            if (response.UserItemStacks != null)
            {
                gameState.UserItemStacks.UpdateData(response.UserItemStacks);
            }
            Saved(response.User, response.UserPlayers, () => _callback(result));
            return true;
        })
        {
            // Raid also sends the clutch time count, read from GameDecision when the request is
            // built.
            TransactionId = gameState.TransactionId,
            UserScore = gameState.UserScore,
            OpponentScore = gameState.OpponentScore,
            MatchPlayers = GetMatchPlayers(),
            ClutchTimeCnt = GameDecision.GetClutchTimeCount(),
        }.Send();
    }

    /// <summary>
    /// アリーナ終了（選手はIDだけ送る）
    /// </summary>
    public void EndArenaMatch(Action<Message> _callback)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        new MessageArenaSaveMatch((result) =>
        {
            var response = (MessageArenaSaveMatch)result;
            Saved(response.User, response.UserPlayers, () => _callback(result));
            return true;
        })
        {
            // Arena sends only the playing user player ids, with no stats or tiredness.
            TransactionId = gameState.TransactionId,
            UserScore = gameState.UserScore,
            OpponentScore = gameState.OpponentScore,
            MatchPlayers = GetUserPlayerIds().ToList(),
        }.Send();
    }

    /// <summary>
    /// 保存完了：ユーザーと選手を更新（前の値は結果画面の比較に残る）し、終了フラグを下ろす
    /// </summary>
    private void Saved(UserData _user, List<UserPlayerData> _userPlayers, Action _callback)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        // A null user or player list in the reply leaves that value unchanged. UpdateData moves
        // the old value into PrevValue, so the result screen can compare before and after.
        if (_user != null)
        {
            gameState.User.UpdateData(_user);
        }
        if (_userPlayers != null)
        {
            gameState.UserPlayers.UpdateData(_userPlayers);
        }
        // The end flag is cleared even when the reply had no user or players.
        GameDecision.ClearEndFlg();
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// モードごとの試合開始通信
    /// </summary>
    private void SendBeginMatch(MatchType _matchType, Action _onBegin)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        // The id list is built once, from the first team, before the switch; the Quest,
        // Championship and Arena requests do not send it.
        var ids = GetUserPlayerIds();
        switch (_matchType)
        {
        case MatchType.NormalMatch:
            new MessageNormalMatchBeginMatch((result) =>
            {
                var response = (MessageNormalMatchBeginMatch)result;
                return Begun(response.TransactionId, response.User, _onBegin);
            })
            { NormalMatchId = gameState.NormalMatchId, UserPlayerIds = ids }.Send();
            break;
        case MatchType.Raid:
            new MessageRaidBeginMatch((result) =>
            {
                var response = (MessageRaidBeginMatch)result;
                // A null item list in the reply leaves the current stacks as they are.
                if (response.UserItemStacks != null)
                {
                    gameState.UserItemStacks.UpdateData(response.UserItemStacks);
                }
                return Begun(response.TransactionId, response.User, _onBegin);
            })
            {
                UserRaidBossId = gameState.SpecialMatchId,
                MatchPoint = gameState.RaidCost,
                UserPlayerIds = ids,
                TeamPower = gameState.RaidBaseTotalPower,
                ItemId = gameState.RaidUseItem,
            }.Send();
            break;
        case MatchType.Quest:
            new MessageQuestBeginMatch((result) =>
            {
                var response = (MessageQuestBeginMatch)result;
                return Begun(response.TransactionId, response.User, _onBegin);
            })
            { QuestId = gameState.QuestId, SpecialQuestId = gameState.SpecialQuestId }.Send();
            break;
        case MatchType.Championship:
            // Championship sends each starter and bench slot on its own, together with the team's
            // tactics id, instead of a flat list of ids; empty slots are sent with their values
            // unchanged.
            var team = gameState.UserTeams.Value[0];
            new MessageChampionshipBeginMatch((result) =>
                Begun(((MessageChampionshipBeginMatch)result).TransactionId, null, _onBegin))
            {
                ChampionshipScheduleId = gameState.CurrentPhase.championship_schedule_id,
                TacticsId = team.tactics_id,
                UserPlayerId1 = team.user_player_id1,
                UserPlayerId2 = team.user_player_id2,
                UserPlayerId3 = team.user_player_id3,
                UserPlayerId4 = team.user_player_id4,
                UserPlayerId5 = team.user_player_id5,
                UserPlayerIdBench1 = team.user_player_id_bench1,
                UserPlayerIdBench2 = team.user_player_id_bench2,
                UserPlayerIdBench3 = team.user_player_id_bench3,
                UserPlayerIdBench4 = team.user_player_id_bench4,
                UserPlayerIdBench5 = team.user_player_id_bench5,
            }.Send();
            break;
        case MatchType.FriendlyMatch:
            if (FriendlyMatchScene.CurrentUserMatchType == UserMatchType.FriendlyMatch)
            {
                new MessageTrainingFriendlyMatchBeginMatch((result) =>
                    Begun(((MessageTrainingFriendlyMatchBeginMatch)result).TransactionId, null, _onBegin))
                { OpponentUserId = gameState.OpponentUser.user_id, UserPlayerIds = ids }.Send();
            }
            else
            {
                new MessageTrainingUnfriendlyMatchBeginMatch((result) =>
                    Begun(((MessageTrainingUnfriendlyMatchBeginMatch)result).TransactionId, null, _onBegin))
                { OpponentUserId = gameState.OpponentUser.user_id, UserPlayerIds = ids }.Send();
            }
            break;
        case MatchType.ArenaMatch:
            new MessageArenaGetBeginMatch((result) =>
                Begun(((MessageArenaGetBeginMatch)result).TransactionId, null, _onBegin))
            { OpponentUserId = gameState.OpponentUser.user_id }.Send();
            break;
        // Every other type begins as a special match, matching the default case in EndMatch.
        default:
            new MessageSpecialMatchBeginMatch((result) =>
            {
                var response = (MessageSpecialMatchBeginMatch)result;
                return Begun(response.TransactionId, response.User, _onBegin);
            })
            { special_match_id = gameState.SpecialMatchId, UserPlayerIds = ids }.Send();
            break;
        }
    }

    private bool Begun(string _transactionId, UserData _user, Action _onBegin)
    {
        var gameState = Singleton<GameStateManager>.Instance;
        // The transaction id is stored before _onBegin runs, so the quarter play and the later
        // save both use it.
        gameState.TransactionId = _transactionId;
        if (_user != null)
        {
            gameState.User.UpdateData(_user);
        }
        // Begun always returns true, and the begin handlers pass that back as their own result.
        _onBegin();
        return true;
    }

    /// <summary>
    /// 試合に出るユーザー選手ID（スタメンとベンチ、空き枠なし）
    /// </summary>
    private int[] GetUserPlayerIds()
    {
        // Slots with id 0 or below are empty and dropped, e.g. five starters and two bench players
        // give seven ids.
        return TeamUtility.GetTeamMemberArray(Singleton<GameStateManager>.Instance.UserTeams.Value[0], UserTeamCategory.All)
            .Where(id => id > 0).ToArray();
    }

    /// <summary>
    /// 保存で送る選手（疲労度とスタッツ）
    /// </summary>
    private List<MatchPlayerData> GetMatchPlayers()
    {
        var list = new List<MatchPlayerData>();
        foreach (var id in GetUserPlayerIds())
        {
            // A player missing from the user data is sent with tiredness 0.
            var player = PlayerDataUtility.GetUserPlayerData(id);
            // Stats are read for the user side only; play time, points, rebounds, assists, steals
            // and blocks go into the save.
            var stats = StatsUtillity.GetStats(id, OwnerType.User);
            list.Add(new MatchPlayerData
            {
                user_player_id = id,
                tiredness = player != null ? player.tiredness : 0,
                play_time = stats.time,
                point = stats.pts,
                rebound = stats.reb,
                assist = stats.ast,
                steal = stats.stl,
                block = stats.blk,
            });
        }
        return list;
    }

    /// <summary>
    /// チート判定の試合種類（判定しない試合は NotMatch）
    /// </summary>
    private CheatLogData.MatchType GetCheatMatchType(MatchType _matchType)
    {
        switch (_matchType)
        {
        case MatchType.Quest:
            // A quest with a special quest id above 0 counts as a special quest.
            return Singleton<GameStateManager>.Instance.SpecialQuestId > 0 ? CheatLogData.MatchType.SpecialQuest : CheatLogData.MatchType.Quest;
        case MatchType.Championship:
            return CheatLogData.MatchType.Championship;
        case MatchType.FriendlyMatch:
            return CheatLogData.MatchType.FriendlyMatch;
        }
        // Arena, Raid, NormalMatch, SpecialMatch and every other type get NotMatch.
        return CheatLogData.MatchType.NotMatch;
    }

    /// <summary>
    /// 試合が終わった後に戻るモードのシーン
    /// </summary>
    public GameScene GetModeScene(MatchType _matchType)
    {
        // Championship maps to the playoff scene; every type not listed, including Raid and
        // NormalMatch, returns to the special match scene.
        switch (_matchType)
        {
        case MatchType.Championship:  return GameScene.PlayOff;
        case MatchType.FriendlyMatch: return GameScene.FriendlyMatch;
        case MatchType.ArenaMatch:    return GameScene.Arena;
        case MatchType.Quest:         return GameScene.Quest;
        }
        return GameScene.SpecialMatch;
    }
}
