/*
 * Resolves one attack. It picks a set play for the attacking team's tactic, then walks its
 * match-ups in order: finding both players, running skill checks, comparing parameters plus
 * bonuses and rolling the success rate. The first failed roll ends the attack and DefenseWin
 * settles the outcome. Clearing every match-up scores, or goes to FreeThrow when the last
 * difference reaches the foul threshold. The finished MatchData gets the new scores and a clock
 * time, and both teams' starters tire before it is appended to GameDecision.m_MatchData.
 */
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;
using UnityEngine;

namespace GameDecisions
{
    /// <summary>
    /// 1 回の攻撃（セットプレイ）の判定。
    /// 攻撃チームの戦術のセットプレイを選び、マッチアップごとに攻撃側と守備側の選手のパラメータ
    /// （スキル・戦術の加算込み）で成否を決め、最後のマッチアップ（シュート）まで通れば得点。
    /// 結果は MatchData として GameDecision.m_MatchData に追加する。
    /// </summary>
    public class SetPlay
    {
        /// <summary>
        /// Lengths in seconds of a regular quarter and of overtime, used by GetTime.
        /// </summary>
        private const float QUARTER_SECONDS = 600f;
        private const float OVER_TIME_SECONDS = 300f;

        /// <summary>
        /// 攻撃 1 回分を判定する
        /// </summary>
        /// <param name="_offenseTeam">攻撃チーム</param>
        /// <param name="_defenseTeam">守備チーム</param>
        /// <param name="_setPlayNo">クォーター内の攻撃番号（1 始まり）</param>
        /// <param name="_action">ユーザーの攻守</param>
        public void Decision(UserTeamData _offenseTeam, UserTeamData _defenseTeam, int _setPlayNo, StateTypes.ActionType _action)
        {
            // Every owner and result below is chosen from this one flag, so the user side stays
            // consistent whether it attacks or defends.
            var userOffense = _action == StateTypes.ActionType.Offense;
            var offOwner = userOffense ? StateTypes.OwnerType.User : StateTypes.OwnerType.Opponent;
            var defOwner = userOffense ? StateTypes.OwnerType.Opponent : StateTypes.OwnerType.User;
            var offResult = userOffense ? StateTypes.ResultType.User : StateTypes.ResultType.Opponent;
            var defResult = userOffense ? StateTypes.ResultType.Opponent : StateTypes.ResultType.User;

            int setPlayId = ChoiceSetPlayId(_offenseTeam.tactics_id);
            var setPlay = SetPlays.Get(setPlayId);
            // A generic set play has tactics_id 0, and only a set play of the team's own tactic
            // counts as a tactic play.
            bool isTactics = setPlay.tactics_id != 0 && setPlay.tactics_id == _offenseTeam.tactics_id;

            MatchData data = new MatchData();
            // The ID is one past the current count, so it must be set before the Add at the end.
            data.id             = GameDecision.m_MatchData.Count + 1;
            data.quarterNum     = (int)GameDecision.m_Quarter + 1;
            data.Tactics        = isTactics ? setPlay.tactics_id : 0;
            data.SetPlayId      = setPlayId;
            data.SetPlayPoint   = setPlay.point;
            data.MatchUpNum     = SetPlays.GetMatchUpCnt(setPlayId);
            data.UserAction     = _action;
            data.SceneID        = setPlay.game_scene_id;
            data.SubSceneID     = setPlay.game_scene_subId;
            // Scores before this attack, read before ScoreUpdate changes them.
            data.OldUserPoint   = GameDecision.m_UserScore;
            data.OldRaivalPoint = GameDecision.m_OpponentScore;
            data.Score          = StateTypes.ScoreType.Normal;
            data.EndPlay        = StateTypes.EndPlayType.Normal;
            // Stays Non unless a scoring branch below sets it.
            data.Point          = StateTypes.PointType.Non;
            if (isTactics)
            {
                // The tactic bonus is only added on the offense side, in the parameter comparison
                // below.
                data.TacticsBonus.SetBonusParams(Tactics.Get(setPlay.tactics_id));
            }
            // These refer to the same objects as data's skill bonus fields, so bonuses added to
            // those fields are what the comparison reads.
            var offBonus = userOffense ? data.UserSkillBonus : data.OpponentSkillBonus;
            var defBonus = userOffense ? data.OpponentSkillBonus : data.UserSkillBonus;

            DebugWindowMatchLogic.Log("SetPlayId = " + setPlayId + " 戦術 = " + data.Tactics + " マッチアップ数 = " + data.MatchUpNum);

            // 戦術のウェイト補正は最初のスキル判定だけに効く
            Skill skill = new Skill(_offenseTeam.tactics_id, setPlayId);

            // These outlive the loop: afterwards they hold the last match-up's players, the
            // previous attacker, and the last parameter difference.
            UserPlayerData offPlayer = null;
            UserPlayerData defPlayer = null;
            UserPlayerData prevOffPlayer = null;
            bool offenseWin = true;
            int diff = 0;
            // ChoiceSetPlayId only returns set plays with at least one match-up, so the loop body
            // runs at least once.
            for (int matchUp = 1; matchUp <= data.MatchUpNum; matchUp++)
            {
                int offPos = SetPlays.GetPositionId(setPlayId, matchUp, true);
                int defPos = SetPlays.GetPositionId(setPlayId, matchUp, false);
                // The previous attacker must be saved before it is overwritten; it is credited as
                // the passer when the attack scores.
                prevOffPlayer = offPlayer;
                offPlayer = GamePlayerUtillity.GetPlayer(GamePlayerUtillity.GetPositionPlayerId(_offenseTeam, offPos), offOwner);
                defPlayer = GamePlayerUtillity.GetPlayer(GamePlayerUtillity.GetPositionPlayerId(_defenseTeam, defPos), defOwner);

                // スキル判定（攻撃側・守備側）
                var offSkills = skill.Decision(skill.GetDecisionData(offOwner, offPlayer, matchUp, true));
                var defSkills = skill.Decision(skill.GetDecisionData(defOwner, defPlayer, matchUp, false));
                skill.SetSkillInvocationData(matchUp, offPlayer, offSkills, _action, ref data.UserPlayerSkills, ref data.OpponentPlayerSkills, userOffense);
                skill.SetSkillInvocationData(matchUp, defPlayer, defSkills, _action, ref data.UserPlayerSkills, ref data.OpponentPlayerSkills, !userOffense);
                skill.SetSkillBonusValue(data.UserSkillBonus, data.OpponentSkillBonus, offSkills, defSkills, _action);

                // パラメータ比較
                var offType = (ParamType)SetPlays.GetActionTypeId(setPlayId, matchUp);
                var defType = GetDefenseType(offType);
                // The attacker adds both skill and tactic bonuses; the defender adds only skill
                // bonuses. Example: 60 + 5 + 3 = 68 against 55 + 2 = 57 gives a diff of 11.
                int offParam = offPlayer.GetOneParam(offType, (PositionId)offPos, offOwner, true) + offBonus.GetBonusOneParam(offType) + data.TacticsBonus.GetBonusOneParam(offType);
                int defParam = defPlayer.GetOneParam(defType, (PositionId)defPos, defOwner, true) + defBonus.GetBonusOneParam(defType);
                // Only the bonus part is added to the quarter totals, not the base parameter.
                AddPowUpValue(userOffense, offBonus.GetBonusOneParam(offType) + data.TacticsBonus.GetBonusOneParam(offType), defBonus.GetBonusOneParam(defType));

                diff = offParam - defParam;
                int rate = GameDecisionUtillity.GetSuccessRate(offType, diff);
                // This is overwritten at every match-up, so it ends as the rate of the last
                // match-up tried, which FreeThrow reuses.
                data.SuccessRate = rate;
                DebugWindowMatchLogic.Log("マッチアップ" + matchUp + " " + offType + " " + offParam + " vs " + defType + " " + defParam + " 成功率 " + rate);

                // One failed roll ends the attack; later match-ups are not tried.
                if (!GameDecisionUtillity.WeightProbability(rate))
                {
                    offenseWin = false;
                    data.offenseLastActionId = GetOffenseLastActionId(offType, setPlay.shoot_type_id, diff);
                    data.defenseLastActionId = GetDefenseLastActionId(offType, diff);
                    break;
                }
            }

            // This stays true only if every match-up passed.
            if (offenseWin)
            {
                // シュート成功。大差で勝ったシュートはファウルを受けてフリースロー
                data.Result = offResult;
                data.pointPlayerId = offPlayer.user_player_id;
                data.defeatPlayerId = defPlayer.user_player_id;
                // A threshold of 0 disables fouls. With a threshold of 20, a final diff of 25
                // sends the play to free throws instead of a normal basket.
                if (GameDecisionUtillity.m_FoulDiff > 0 && diff >= GameDecisionUtillity.m_FoulDiff)
                {
                    FreeThrow(data, offPlayer, defPlayer, offOwner, defOwner);
                }
                else
                {
                    // The point value comes straight from the set play's point field.
                    data.Point = (StateTypes.PointType)setPlay.point;
                    data.offenseLastActionId = setPlay.shoot_type_id;
                    StatsUtillity.SetOffenseWinStats(offPlayer.user_player_id, prevOffPlayer != null ? prevOffPlayer.user_player_id : 0, data.Point,
                        userOffense ? StateTypes.ActionType.Offense : StateTypes.ActionType.Defense);
                }
            }
            else
            {
                // The end ids set in the loop decide which branch DefenseWin takes.
                DefenseWin(data, _offenseTeam, _defenseTeam, offPlayer, defPlayer, offOwner, defOwner, offResult, defResult, setPlay.point);
            }

            // Point and Result must be final before this call, since the new scores are read right
            // after it.
            GameDecision.ScoreUpdate(data.Point, data.Result);
            data.UserPoint   = GameDecision.m_UserScore;
            data.RaivalPoint = GameDecision.m_OpponentScore;
            data.time        = GetTime(_setPlayNo);

            // Starters on both teams tire after every attack, whatever the result.
            GamePlayerUtillity.AddTiredness(_offenseTeam, offOwner);
            GamePlayerUtillity.AddTiredness(_defenseTeam, defOwner);

            // The append comes last, so the next attack's id counts this entry.
            GameDecision.m_MatchData.Add(data);
        }

        /// <summary>
        /// 攻撃チームの戦術のセットプレイ（戦術なしのものを含む）から 1 つ選ぶ。該当がなければ全体から。
        /// マッチアップの無いセットプレイは選ばない。
        /// </summary>
        private int ChoiceSetPlayId(int _tacticsId)
        {
            // Set plays with no match-ups are left out everywhere, fallback included.
            var playable = SetPlays.AllData.Where(n => SetPlays.GetMatchUpCnt(n.set_play_id) > 0).ToList();
            var candidates = playable.Where(n => n.tactics_id == _tacticsId || n.tactics_id == 0).Select(n => n.set_play_id).ToList();
            if (candidates.Count == 0)
            {
                candidates = playable.Select(n => n.set_play_id).ToList();
            }
            // The integer Random.Range excludes the upper bound, so each candidate is equally
            // likely.
            return candidates[Random.Range(0, candidates.Count)];
        }

        /// <summary>
        /// 守備が勝った：ターンオーバー・スティール・パスカット・ブロック。
        /// シュート失敗はリバウンド争い、ボールを奪ったらカウンターがある。
        /// </summary>
        private void DefenseWin(MatchData _data, UserTeamData _offenseTeam, UserTeamData _defenseTeam, UserPlayerData _offPlayer, UserPlayerData _defPlayer,
            StateTypes.OwnerType _offOwner, StateTypes.OwnerType _defOwner, StateTypes.ResultType _offResult, StateTypes.ResultType _defResult, int _point)
        {
            // These defaults credit the defender and can be changed by the rebound branch.
            _data.Result = _defResult;
            _data.pointPlayerId = _defPlayer.user_player_id;
            _data.defeatPlayerId = _offPlayer.user_player_id;

            var offStats = StatsUtillity.GetStats(_offPlayer.user_player_id, _offOwner);
            var defStats = StatsUtillity.GetStats(_defPlayer.user_player_id, _defOwner);
            switch (_data.defenseLastActionId)
            {
            case GameDecision.LAST_ACTION_NAME_STEAL:
            case GameDecision.LAST_ACTION_NAME_PASSCUT:
                // A steal or pass cut counts as a turnover for the attacker, then falls through to
                // the counter roll.
                offStats.to++;
                defStats.stl++;
                break;
            case GameDecision.LAST_ACTION_NAME_BLOCK:
                // A block counts as a missed field goal, and a three-point attempt too when the
                // set play is worth three.
                offStats.fgTry++;
                if (_point == (int)StateTypes.PointType.Three) offStats.threePointTry++;
                defStats.blk++;
                break;
            case 0:
                // A turnover that the defense did not force ends here with no counter.
                if (_data.offenseLastActionId == GameDecision.LAST_ACTION_NAME_TO)
                {
                    offStats.to++;
                    return;
                }
                // シュートを外した：リバウンド争い（センター同士）
                offStats.fgTry++;
                if (_point == (int)StateTypes.PointType.Three) offStats.threePointTry++;
                // Position-5 players fight for the rebound; if one cannot be found, the player
                // from the last match-up stands in.
                var offCenter = GamePlayerUtillity.GetPlayer(_offenseTeam.user_player_id5, _offOwner) ?? _offPlayer;
                var defCenter = GamePlayerUtillity.GetPlayer(_defenseTeam.user_player_id5, _defOwner) ?? _defPlayer;
                int diff = offCenter.GetOneParam(ParamType.Rebound, PositionId.Center, _offOwner, true) - defCenter.GetOneParam(ParamType.Rebound, PositionId.Center, _defOwner, true);
                // Both rolls must pass. With a rebound base of 40 and a success rate of 50, the
                // offense gets the ball back 20 percent of the time.
                if (GameDecisionUtillity.WeightProbability(GameDecisionUtillity.m_ReboundBase)
                 && GameDecisionUtillity.WeightProbability(GameDecisionUtillity.GetSuccessRate(ParamType.Rebound, diff)))
                {
                    // オフェンスリバウンドからのゴール下
                    _data.Result = _offResult;
                    // A won offensive rebound flips the result to the attackers and scores two for
                    // the center.
                    _data.Point = StateTypes.PointType.Two;
                    _data.offenseLastActionId = GameDecision.LAST_ACTION_NAME_REBOUND;
                    _data.pointPlayerId = offCenter.user_player_id;
                    _data.defeatPlayerId = defCenter.user_player_id;
                    StatsUtillity.GetStats(offCenter.user_player_id, _offOwner).reb++;
                    StatsUtillity.SetOffenseWinStats(offCenter.user_player_id, 0, _data.Point,
                        _offOwner == StateTypes.OwnerType.User ? StateTypes.ActionType.Offense : StateTypes.ActionType.Defense);
                    return;
                }
                // A defensive rebound keeps the defense result but leaves Point at Non and skips
                // the counter roll.
                _data.defenseLastActionId = GameDecision.LAST_ACTION_NAME_REBOUND;
                _data.pointPlayerId = defCenter.user_player_id;
                _data.defeatPlayerId = offCenter.user_player_id;
                StatsUtillity.GetStats(defCenter.user_player_id, _defOwner).reb++;
                return;
            }

            // ボールを奪ったらカウンター
            if (GameDecisionUtillity.WeightProbability(GameDecisionUtillity.m_CounterBase))
            {
                _data.defenseLastActionId = GameDecision.LAST_ACTION_NAME_COUNTER;
                _data.Point = StateTypes.PointType.Two;
                StatsUtillity.SetOffenseWinStats(_defPlayer.user_player_id, 0, _data.Point,
                    _defOwner == StateTypes.OwnerType.User ? StateTypes.ActionType.Offense : StateTypes.ActionType.Defense);
            }
        }

        /// <summary>
        /// シュートでファウルを受けた：得点分のフリースロー。成功率は最後のマッチアップと同じ。
        /// </summary>
        private void FreeThrow(MatchData _data, UserPlayerData _offPlayer, UserPlayerData _defPlayer, StateTypes.OwnerType _offOwner, StateTypes.OwnerType _defOwner)
        {
            _data.Score = StateTypes.ScoreType.FreeThrow;
            _data.EndPlay = StateTypes.EndPlayType.FreeThrow;
            _data.offenseLastActionId = GameDecision.LAST_ACTION_NAME_FREETHROW;
            StatsUtillity.GetStats(_defPlayer.user_player_id, _defOwner).pf++;

            var stats = StatsUtillity.GetStats(_offPlayer.user_player_id, _offOwner);
            int point = 0;
            // One attempt per point of the set play, each rolled at the last match-up's rate.
            // Example: a three-point play at 70 percent with two hits scores 2.
            for (int i = 0; i < _data.SetPlayPoint; i++)
            {
                bool success = GameDecisionUtillity.WeightProbability((int)_data.SuccessRate);
                // Each attempt is logged in order, 1 for a make and 0 for a miss.
                _data.FreeThrowIds.Add(success ? 1 : 0);
                stats.freeThrowTry++;
                if (success)
                {
                    stats.freeThrowSuccess++;
                    point++;
                }
            }
            // Points are added to the stats directly here, not through SetOffenseWinStats.
            stats.pts += point;
            // The number of made free throws becomes the point value.
            _data.Point = (StateTypes.PointType)point;
        }

        /// <summary>
        /// 攻撃側の終了プレイ。負け方が守備の力によらない（パラメータで勝っていた）ならターンオーバー。
        /// </summary>
        private int GetOffenseLastActionId(ParamType _type, int _shootTypeId, int _diff)
        {
            switch (_type)
            {
            // Losing a dribble or pass while ahead on parameters counts as a turnover.
            case ParamType.Dribble: return _diff >= 0 ? GameDecision.LAST_ACTION_NAME_TO : GameDecision.LAST_ACTION_NAME_DRIBBLE;
            case ParamType.Pass:    return _diff >= 0 ? GameDecision.LAST_ACTION_NAME_TO : GameDecision.LAST_ACTION_NAME_PASS;
            }
            // A shot, and any other type, returns the set play's shot type whatever the
            // difference.
            return _shootTypeId;
        }

        /// <summary>
        /// 守備側の終了プレイ（0 は守備の手柄でない：ターンオーバーかシュートミス）
        /// </summary>
        private int GetDefenseLastActionId(ParamType _type, int _diff)
        {
            // When the attacker was not behind on parameters, the defense gets no credit and
            // DefenseWin sees 0.
            if (_diff >= 0)
            {
                return 0;
            }
            switch (_type)
            {
            case ParamType.Dribble: return GameDecision.LAST_ACTION_NAME_STEAL;
            case ParamType.Pass:    return GameDecision.LAST_ACTION_NAME_PASSCUT;
            }
            // A shot lost while behind, or any other type, counts as a block.
            return GameDecision.LAST_ACTION_NAME_BLOCK;
        }

        /// <summary>
        /// 攻撃側パラメータに対する守備側パラメータ
        /// </summary>
        private ParamType GetDefenseType(ParamType _type)
        {
            switch (_type)
            {
            case ParamType.Dribble: return ParamType.Steal;
            case ParamType.Pass:    return ParamType.Passcut;
            case ParamType.Rebound: return ParamType.Rebound;
            }
            // Both shot types, and any type not listed, are defended with Block.
            return ParamType.Block;
        }

        /// <summary>
        /// スキル・戦術のパワーアップ値をクォーター合計に足す
        /// </summary>
        private void AddPowUpValue(bool _userOffense, int _offValue, int _defValue)
        {
            // The user side is credited with the attacking bonus when on offense and the defending
            // bonus otherwise; the opponent gets the other one.
            GameDecision.m_UserTotalPowUpValue += _userOffense ? _offValue : _defValue;
            GameDecision.m_OpponentTotalPowUpValue += _userOffense ? _defValue : _offValue;
        }

        /// <summary>
        /// プレイの時刻：クォーターの時間を攻撃回数で等分した終わり
        /// </summary>
        private float GetTime(int _setPlayNo)
        {
            // The quarter is divided into twice the listed attack count, and the floor of 1
            // prevents a division by zero.
            int attacks = Mathf.Max(1, GameDecision.m_QuarterAtackNum[(int)GameDecision.m_Quarter] * 2);
            float seconds = GameDecision.m_Quarter == StateTypes.QuarterType.OverTime ? OVER_TIME_SECONDS : QUARTER_SECONDS;
            // Example: 10 attacks give 20 slots, so attack 5 ends at 600 × 5 / 20 = 150 seconds.
            return seconds * _setPlayNo / attacks;
        }
    }
}
