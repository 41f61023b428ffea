/*
 * One item master row. Get finds a row by ID through the Items table and returns null when there
 * is none.
 */
namespace DataBase
{
    /// <summary>
    /// アイテムマスター (Items)
    /// </summary>
    public class ItemData
    {
        public int item_id;
        public int category_id;
        public int effect_id;
        public int effect_value;
        public string icon;
        public string name;

        public static ItemData Get(int id)
        {
            return Items.Get(id);
        }
    }
}
