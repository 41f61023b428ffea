/*
 * Holds the match decision constants in static fields, loaded from GameConstants by
 * InitDecisionConstant and zeroed by Clear, and turns them into percentage rolls. GetSuccessRate
 * picks the weight and coefficient for a play type, scales and clamps the parameter difference,
 * and returns a rate from 0 to 100 that WeightProbability rolls against. The same fields are also
 * written out as a comma-joined string and as a record of strings, so both reflect whatever was
 * last loaded.
 */
using DataBase;
using UnityEngine;

namespace GameDecisions
{
    /// <summary>
    /// 判定用の定数（GameConstants から読む）と確率計算。
    /// 成功率 = 基本値（Weight） + パラメータ差 × 係数（Coefficient）/100。差の影響は InfluenceMin～InfluenceMax に収める。
    /// </summary>
    public static class GameDecisionUtillity
    {
        /// <summary>
        /// Base success rates in percent, returned unchanged when the parameter difference is zero.
        /// </summary>
        public static int m_DribbleWeight;
        public static int m_PassWeight;
        public static int m_InShootWeight;
        public static int m_OutShootWeight;
        public static int m_ReboundWeight;
        /// <summary>
        /// Percent multipliers on the parameter difference: 20 means each point of difference moves
        /// the rate by 0.2, with the fraction dropped.
        /// </summary>
        public static int m_DribbleCoefficient;
        public static int m_PassCoefficient;
        public static int m_InShootCoefficient;
        public static int m_OutShootCoefficient;
        public static int m_ReboundCoefficient;
        /// <summary>
        /// These bounds apply to the scaled difference before the weight is added, not to the final
        /// rate.
        /// </summary>
        public static int m_InfluenceMax;
        public static int m_InfluenceMin;
        public static int m_FoulDiff;           // この差以上で勝ったシュートはファウルを受ける（0 でなし）
        public static int m_CounterBase;        // 守備成功からのカウンター確率（％）
        public static int m_ReboundBase;        // シュート失敗からのリバウンド争いの確率（％）

        /// <summary>
        /// After Clear every rate comes out 0, because the weight and both influence bounds are 0.
        /// Every success roll then fails until InitDecisionConstant runs.
        /// </summary>
        public static void Clear()
        {
            m_DribbleWeight = m_PassWeight = m_InShootWeight = m_OutShootWeight = m_ReboundWeight = 0;
            m_DribbleCoefficient = m_PassCoefficient = m_InShootCoefficient = m_OutShootCoefficient = m_ReboundCoefficient = 0;
            m_InfluenceMax = m_InfluenceMin = m_FoulDiff = m_CounterBase = m_ReboundBase = 0;
        }

        /// <summary>
        /// 判定定数を読み込む（試合開始時）
        /// </summary>
        public static void InitDecisionConstant()
        {
            // This must run before GetSuccessRate or the base-rate rolls, because they read these
            // fields directly.
            m_DribbleWeight       = Get("DRIBBLE_WEIGHT");
            m_PassWeight          = Get("PASS_WEIGHT");
            m_InShootWeight       = Get("IN_SHOOT_WEIGHT");
            m_OutShootWeight      = Get("OUT_SHOOT_WEIGHT");
            m_ReboundWeight       = Get("REBOUND_WEIGHT");
            m_DribbleCoefficient  = Get("DRIBBLE_COEFFICIENT");
            m_PassCoefficient     = Get("PASS_COEFFICIENT");
            m_InShootCoefficient  = Get("IN_SHOOT_COEFFICIENT");
            m_OutShootCoefficient = Get("OUT_SHOOT_COEFFICIENT");
            m_ReboundCoefficient  = Get("REBOUND_COEFFICIENT");
            m_InfluenceMax        = Get("INFLUENCE_MAX");
            m_InfluenceMin        = Get("INFLUENCE_MIN");
            m_FoulDiff            = Get("FOUL_DIFF");
            m_CounterBase         = Get("COUNTER_BASE");
            m_ReboundBase         = Get("REBOUND_BASE");
        }

        private static int Get(string _key)
        {
            return GameConstants.Get(_key).intValue;
        }

        /// <summary>
        /// weight ％の確率で true
        /// </summary>
        public static bool WeightProbability(int _weight)
        {
            // Random.Range with ints never returns 100, so the roll is 0 to 99. A weight of 0
            // never passes, 100 or more always passes, and 30 passes on 30 of the 100 values.
            return Random.Range(0, 100) < _weight;
        }

        /// <summary>
        /// 攻撃側のプレイ（ドリブル・パス・シュート・リバウンド）の成功率（0～100）。
        /// _diff は攻撃側パラメータ - 守備側パラメータ。
        /// </summary>
        public static int GetSuccessRate(ParamType _type, int _diff)
        {
            int weight;
            int coefficient;
            switch (_type)
            {
            case ParamType.Dribble:     weight = m_DribbleWeight;  coefficient = m_DribbleCoefficient;  break;
            case ParamType.Pass:        weight = m_PassWeight;     coefficient = m_PassCoefficient;     break;
            case ParamType.InsideShoot: weight = m_InShootWeight;  coefficient = m_InShootCoefficient;  break;
            case ParamType.OutsideShoot:weight = m_OutShootWeight; coefficient = m_OutShootCoefficient; break;
            // Rebound and any type not listed above use the rebound constants.
            default:                    weight = m_ReboundWeight;  coefficient = m_ReboundCoefficient;  break;
            }
            // Integer division truncates toward zero: with coefficient 20, a diff of 30 gives 6
            // and a diff of -7 gives -1. The result is then held between the influence bounds.
            int influence = Mathf.Clamp(_diff * coefficient / 100, m_InfluenceMin, m_InfluenceMax);
            // Example: weight 50 plus influence 6 gives 56. The final clamp keeps a large weight
            // or influence inside a valid percentage.
            return Mathf.Clamp(weight + influence, 0, 100);
        }

        /// <summary>
        /// 改ざん検知用の値の並び（MD5 の元）
        /// </summary>
        public static string GetStringValue()
        {
            // The string depends on the order of the values, so reordering or adding fields
            // changes it even when no value changes.
            return string.Join(",", new int[] {
                m_DribbleWeight, m_PassWeight, m_InShootWeight, m_OutShootWeight, m_ReboundWeight,
                m_DribbleCoefficient, m_PassCoefficient, m_InShootCoefficient, m_OutShootCoefficient, m_ReboundCoefficient,
                m_InfluenceMax, m_InfluenceMin, m_FoulDiff, m_CounterBase, m_ReboundBase });
        }

        /// <summary>
        /// チートログ用の記録
        /// </summary>
        public static GameDecisionUtillityRecord GetData()
        {
            // The same fifteen values as GetStringValue, each converted to a string.
            return new GameDecisionUtillityRecord
            {
                m_DribbleWeight       = m_DribbleWeight.ToString(),
                m_PassWeight          = m_PassWeight.ToString(),
                m_InShootWeight       = m_InShootWeight.ToString(),
                m_OutShootWeight      = m_OutShootWeight.ToString(),
                m_ReboundWeight       = m_ReboundWeight.ToString(),
                m_DribbleCoefficient  = m_DribbleCoefficient.ToString(),
                m_PassCoefficient     = m_PassCoefficient.ToString(),
                m_InShootCoefficient  = m_InShootCoefficient.ToString(),
                m_OutShootCoefficient = m_OutShootCoefficient.ToString(),
                m_ReboundCoefficient  = m_ReboundCoefficient.ToString(),
                m_InfluenceMax        = m_InfluenceMax.ToString(),
                m_InfluenceMin        = m_InfluenceMin.ToString(),
                m_FoulDiff            = m_FoulDiff.ToString(),
                m_CounterBase         = m_CounterBase.ToString(),
                m_ReboundBase         = m_ReboundBase.ToString(),
            };
        }
    }
}
