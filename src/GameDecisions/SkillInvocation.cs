/*
 * Records which skills one player has fired and on which turn. Once an id is in skills,
 * CheckInvocation returns false for it from then on.
 */
using System.Collections.Generic;

namespace GameDecisions
{
    /// <summary>
    /// 選手ごとのスキル発動記録。一度発動したスキルはその試合中は発動しない。
    /// </summary>
    public class SkillInvocation
    {
        public int userPlayerID;
        public int invocationTurn;
        public List<int> skills = new List<int>();

        /// <summary>
        /// まだ発動していないスキルなら true
        /// </summary>
        public bool CheckInvocation(int _skillId)
        {
            return !skills.Contains(_skillId);
        }

        public void Log()
        {
            // The skill ids are joined with commas, e.g. 3,7; an empty list leaves nothing after
            // the last equals sign.
            DebugWindowMatchLogic.Log("プレイヤー = " + userPlayerID + " ターン = " + invocationTurn + " スキル = " + string.Join(",", skills));
        }
    }
}
