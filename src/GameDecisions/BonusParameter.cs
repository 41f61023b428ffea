/*
 * Adds up parameter bonuses from any number of skills and tactics into one array indexed by
 * ParamType. Nothing is ever reset, so an instance keeps the sum of every SetBonusParams call made
 * on it.
 */
using DataBase;

namespace GameDecisions
{
    /// <summary>
    /// スキル・戦術によるパラメータ加算値。複数のスキルは足し合わせる。
    /// </summary>
    public class BonusParameter
    {
        /// <summary>
        /// Index 0 is never written and stays 0, so each ParamType value can index the array
        /// directly.
        /// </summary>
        private int[] m_Params = new int[(int)ParamType.Stamina + 1];

        /// <summary>
        /// スキルの加算値を足す
        /// </summary>
        public void SetBonusParams(SkillData _skill)
        {
            Add(_skill.inside_shoot, _skill.outside_shoot, _skill.dribble, _skill.pass, _skill.rebound,
                _skill.block, _skill.steal, _skill.passcut, _skill.stamina);
        }

        /// <summary>
        /// 戦術の加算値を足す
        /// </summary>
        public void SetBonusParams(TacticData _tactics)
        {
            Add(_tactics.inside_shoot, _tactics.outside_shoot, _tactics.dribble, _tactics.pass, _tactics.rebound,
                _tactics.block, _tactics.steal, _tactics.passcut, _tactics.stamina);
        }

        /// <summary>
        /// パラメータ 1 つ分の加算値
        /// </summary>
        public int GetBonusOneParam(ParamType _type)
        {
            return m_Params[(int)_type];
        }

        private void Add(params int[] _values)
        {
            // _values は ParamType の 1～9 の順
            for (int i = 0; i < _values.Length; i++)
            {
                // Shifts by one so the first value lands at index 1. With dribble 5 from one skill
                // and 3 from another, the dribble slot holds 8.
                m_Params[i + 1] += _values[i];
            }
        }
    }
}
