/*
 * Holds one rarity row (level cap, breakthrough step, a next_rarity_id link and a team point),
 * with Get reading it from Rarities.
 */
namespace DataBase
{
    /// <summary>
    /// レアリティマスター (Rarities)
    /// </summary>
    public class RarityData
    {
        public int rarity_id;
        public int rarity;
        public int max_level;
        public int breakthrough_step;
        public int next_rarity_id;
        public int team_point;

        public static RarityData Get(int id)
        {
            return Rarities.Get(id);
        }
    }
}
