/*
 * Combo membership table with two lookups: from a player to its combos, and from a combo to its
 * players. Each lookup returns a new dictionary.
 */
using System.Collections.Generic;

namespace DataBase
{
    /// <summary>
    /// コンボ構成マスター。ComboSets.csv
    /// </summary>
    public class ComboSets : ManagerBase<ComboSets, ComboSetData>
    {
        /// <summary>
        /// 選手が入っているコンボ (combo_id -> row)
        /// </summary>
        public static Dictionary<int, ComboSetData> GetComboSetsBySamePlayerId(int samePlayerId)
        {
            Dictionary<int, ComboSetData> result = new Dictionary<int, ComboSetData>();
            foreach (ComboSetData data in AllData.FindAll(n => n.same_player_id == samePlayerId))
            {
                // A later row with the same combo_id replaces the earlier one, so a player listed
                // twice in one combo keeps only its last row.
                result[data.combo_id] = data;
            }
            return result;
        }

        /// <summary>
        /// コンボの選手 (same_player_id -> row)
        /// </summary>
        public static Dictionary<int, ComboSetData> GetComboSetsByComboId(int comboId)
        {
            Dictionary<int, ComboSetData> result = new Dictionary<int, ComboSetData>();
            foreach (ComboSetData data in AllData.FindAll(n => n.combo_id == comboId))
            {
                // Here too, the last row for each player wins.
                result[data.same_player_id] = data;
            }
            return result;
        }
    }
}
