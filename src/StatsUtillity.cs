/*
 * Records per-player match stats in two lists on GameStateManager, one per side, chosen by
 * OwnerType. InitStatsData has to run before a match, because GetStats only stores new entries
 * when the chosen list exists. Every update goes through GetStats, which finds or creates the
 * player's entry, and the caller then changes that entry in place.
 */
using System.Collections.Generic;
using GameDecisions.StateTypes;
using Network;

/// <summary>
/// 試合中のスタッツ集計。ユーザー側は GameStateManager.Stats、相手側は OpponentStats に持つ。
/// </summary>
public static class StatsUtillity
{
    private const int QUARTER_MINUTES = 10;
    private const int OVER_TIME_MINUTES = 5;

    /// <summary>
    /// 試合開始時にスタッツを空にする
    /// </summary>
    public static void InitStatsData()
    {
        Singleton<GameStateManager>.Instance.Stats = new List<StatsData>();
        Singleton<GameStateManager>.Instance.OpponentStats = new List<StatsData>();
    }

    /// <summary>
    /// 選手のスタッツ。まだなければ追加する（ID 0 と試合外は記録しない）。
    /// </summary>
    public static StatsData GetStats(int _userPlayerId, OwnerType _owner)
    {
        // Any owner other than User goes to the opponent list.
        var list = _owner == OwnerType.User ? Singleton<GameStateManager>.Instance.Stats : Singleton<GameStateManager>.Instance.OpponentStats;
        var stats = (list != null) ? list.Find(n => n.userPlayerId == _userPlayerId) : null;
        if (stats == null)
        {
            stats = new StatsData { userPlayerId = _userPlayerId };
            // An id of 0 or less, or a missing list, gives back a detached entry whose updates are
            // lost; e.g. SetSkillCnt(0, User) stores nothing.
            if (list != null && _userPlayerId > 0)
            {
                list.Add(stats);
            }
        }
        return stats;
    }

    public static void SetSkillCnt(int _userPlayerId, OwnerType _owner)
    {
        GetStats(_userPlayerId, _owner).skillCnt++;
    }

    public static int GetStatsPfCount(int _userPlayerId, OwnerType _owner)
    {
        return GetStats(_userPlayerId, _owner).pf;
    }

    /// <summary>
    /// 攻撃側の得点。_action はユーザーの攻守（Offense ならユーザー選手の得点）。
    /// </summary>
    public static void SetOffenseWinStats(int _pointPlayerId, int _assistPlayerId, PointType _point, ActionType _action)
    {
        // _action is seen from the user's side: Offense credits the user's list, and anything else
        // credits the opponent's.
        var owner = _action == ActionType.Offense ? OwnerType.User : OwnerType.Opponent;
        var stats = GetStats(_pointPlayerId, owner);
        // The enum's numeric value is added as points. Each scored shot also counts as one made
        // field-goal attempt, and a three also counts as a made 3P attempt.
        stats.pts += (int)_point;
        stats.fgTry++;
        stats.fgSuccess++;
        if (_point == PointType.Three)
        {
            stats.threePointTry++;
            stats.threePointSuccess++;
        }
        // No assist is recorded for an empty id, or when the scorer is also given as the assister.
        if (_assistPlayerId > 0 && _assistPlayerId != _pointPlayerId)
        {
            GetStats(_assistPlayerId, owner).ast++;
        }
    }

    /// <summary>
    /// クォーター終了時、そのクォーターのスタメンに出場時間と得点を足す
    /// </summary>
    public static void SetUserPlayingTimeAndScoreDifference(UserTeamData _team, int _score, QuarterType _quarter)
    {
        SetPlayingTime(TeamUtility.GetTeamMemberArray(_team, UserTeamCategory.StartingMember), OwnerType.User, _score, _quarter);
    }

    public static void SetOpponentPlayingTimeAndScoreDifference(OpponentTeamData _team, int _score, QuarterType _quarter)
    {
        SetPlayingTime(TeamUtility.GetTeamMemberArray(_team, UserTeamCategory.StartingMember), OwnerType.Opponent, _score, _quarter);
    }

    private static void SetPlayingTime(int[] _starters, OwnerType _owner, int _score, QuarterType _quarter)
    {
        foreach (var id in _starters)
        {
            // Empty slots are skipped.
            if (id <= 0)
            {
                continue;
            }
            var stats = GetStats(id, _owner);
            // Every starter of the quarter gets its full length; four quarters plus one overtime
            // give 4 × 10 + 5 = 45 minutes.
            stats.time += _quarter == QuarterType.OverTime ? OVER_TIME_MINUTES : QUARTER_MINUTES;
            // _score is added unchanged to each starter of that side.
            stats.scoreDifference += _score;
        }
    }
}
