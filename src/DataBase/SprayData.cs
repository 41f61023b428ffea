/*
 * Describes one spray's rarity, type, icon and description, and fetches a row by id through the
 * Sprays table.
 */
namespace DataBase
{
    /// <summary>
    /// スプレーマスター (Sprays)
    /// </summary>
    public class SprayData
    {
        public int spray_id;
        public int rarity;
        public int spray_type;
        public string icon_file;
        public string description;

        public static SprayData Get(int id)
        {
            return Sprays.Get(id);
        }
    }
}
