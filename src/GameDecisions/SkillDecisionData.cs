/*
 * Carries one player's skill check input: owner side, user player id, matchup count, candidate
 * skill ids and whether that player is attacking.
 */
using System.Collections.Generic;

namespace GameDecisions
{
    /// <summary>
    /// スキル判定の入力（Skill.GetDecisionData が作る）
    /// </summary>
    public class SkillDecisionData
    {
        public StateTypes.OwnerType owner;
        public int userPlayerId;
        public int matchUpNum;
        public List<int> playerSkills;
        public bool isAction;       // 攻撃側（マッチアップを仕掛ける側）か
    }
}
