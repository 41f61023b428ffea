/*
 * Reads a set play's numbered match-up columns by name through reflection, so callers pass a
 * match-up number instead of choosing a field. Each public method builds a column prefix and hands
 * it to Column, which returns 0 when the play or the field is missing.
 */
using System.Reflection;

namespace DataBase
{
    /// <summary>
    /// セットプレイマスター。SetPlays.csv
    /// </summary>
    public class SetPlays : ManagerBase<SetPlays, SetPlayData>
    {
        /// <summary>
        /// マッチアップ数
        /// </summary>
        public static int GetMatchUpCnt(int setPlayId)
        {
            int count = 0;
            // Counting stops at 5 or at the first match-up whose action type is 0; e.g. types 3,
            // 1, 0, 2 give 2.
            while (count < 5 && Column(setPlayId, "action_type_id", count + 1) != 0)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// マッチアップの攻撃側 (offense) または守備側のポジション
        /// </summary>
        public static int GetPositionId(int setPlayId, int matchUpNum, bool offense)
        {
            return Column(setPlayId, offense ? "offense_position_id" : "defense_position_id", matchUpNum);
        }

        /// <summary>
        /// マッチアップの攻撃側のプレイ (a ParamType)
        /// </summary>
        public static int GetActionTypeId(int setPlayId, int matchUpNum)
        {
            return Column(setPlayId, "action_type_id", matchUpNum);
        }

        /// <summary>
        /// マッチアップの攻撃側 (isAction) または守備側のスキルテーブル
        /// </summary>
        public static int GetSkilTableId(int setPlayId, int matchUpNum, bool isAction)
        {
            return Column(setPlayId, isAction ? "offense_skill_table_id" : "defense_skill_table_id", matchUpNum);
        }

        private static int Column(int setPlayId, string name, int matchUpNum)
        {
            SetPlayData data = Get(setPlayId);
            // E.g. "action_type_id" and 2 become field action_type_id2; a number outside 1 to 5
            // finds no field.
            FieldInfo field = typeof(SetPlayData).GetField(name + matchUpNum);
            // An unknown id or field gives 0, the same value as an empty match-up.
            return data != null && field != null ? (int)field.GetValue(data) : 0;
        }
    }
}
