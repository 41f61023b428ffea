/*
 * One combo type row: combo_type_id, which ComboSetData rows also carry, then a percent bonus for
 * each of nine parameters.
 */
namespace DataBase
{
    /// <summary>
    /// コンボ種別 (ComboTypes): parameter bonus in percent
    /// </summary>
    public class ComboTypeData
    {
        public int combo_type_id;
        public int inside_shoot;
        public int outside_shoot;
        public int dribble;
        public int pass;
        public int rebound;
        public int block;
        public int steal;
        public int passcut;
        public int stamina;
    }
}
