/*
 * Holds one play's outcome: the set play, the score before and after, the winning and losing
 * players, the scene choice, and the skills and bonuses of each side. The skill lists, bonus
 * objects and free throw list start out non-null.
 */
using System.Collections.Generic;
using GameDecisions;
using GameDecisions.StateTypes;

/// <summary>
/// 1 プレイ（1 回の攻撃）の対戦データ。SetPlay.Decision が作り、GameDecision が再生シーンの選択に、
/// カットシーンと実況がその内容の表示に使う。
/// </summary>
public class MatchData
{
    public int id;                          // クォーター内の通し番号
    public int quarterNum;                  // クォーター（1～4、5 はオーバータイム）
    public int Tactics;                     // 攻撃側の戦術ID（戦術のセットプレイでなければ 0）
    public int SetPlayId;                   // セットプレイID
    public int SetPlayPoint;                // セットプレイの得点（マスター値）
    public int MatchUpNum;                  // マッチアップ数（最後のマッチアップで決着）
    public float SuccessRate;               // 攻撃の成功率（％）

    public ActionType UserAction;           // ユーザーの攻守
    public ResultType Result;               // 勝敗
    public PointType Point;                 // 得点
    public ScoreType Score;                 // 得点方法
    public EndPlayType EndPlay;             // 終了タイプ

    public int pointPlayerId;               // 勝ち選手（ユーザー選手ID）
    public int defeatPlayerId;              // 負け選手（ユーザー選手ID）
    public int offenseLastActionId;         // 攻撃側の終了プレイ
    public int defenseLastActionId;         // 守備側の終了プレイ

    /// <summary>
    /// Keeping scores from before and after lets the change be worked out, e.g. 10 then 12 is a
    /// two-point play.
    /// </summary>
    public int UserPoint;                   // プレイ後のユーザースコア
    public int RaivalPoint;                 // プレイ後の相手スコア
    public int OldUserPoint;                // プレイ前のユーザースコア
    public int OldRaivalPoint;              // プレイ前の相手スコア

    public float time;                      // クォーター内の経過時間（秒）

    public bool isPreview;                  // 大再生に選ばれた
    public bool isWatched;                  // 再生済み
    public bool isClutchTime;               // クラッチタイム

    public int SceneID;                     // 再生シーンID
    public int SubSceneID;                  // サブシーンID
    public int SceneTypeID;                 // シーンタイプ

    /// <summary>
    /// One entry for each player whose skills fired in this play; an empty list means that side
    /// fired none.
    /// </summary>
    public List<SkillInvocation> UserPlayerSkills = new List<SkillInvocation>();
    public List<SkillInvocation> OpponentPlayerSkills = new List<SkillInvocation>();
    public BonusParameter UserSkillBonus = new BonusParameter();
    public BonusParameter OpponentSkillBonus = new BonusParameter();
    public BonusParameter TacticsBonus = new BonusParameter();
    public List<int> FreeThrowIds = new List<int>();   // フリースローの成否（1 成功 / 0 失敗）

    /// <summary>
    /// 両チームが同時にスキルを出したプレイか（ログ用）
    /// </summary>
    public string CheckDoublePut()
    {
        // Returns YES only when each side has at least one skill entry.
        return (UserPlayerSkills.Count > 0 && OpponentPlayerSkills.Count > 0) ? "YES" : "NO";
    }
}
