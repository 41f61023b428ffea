namespace DataBase
{
    /// <summary>
    /// コンボ構成 (ComboSets): one player of a combo
    /// </summary>
    public class ComboSetData
    {
        public int combo_id;
        public int same_player_id;
        public int combo_type_id;
    }
}
