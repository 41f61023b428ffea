/*
 * Finds a player level row by both level and rarity, since each rarity keeps its own rows per
 * level.
 */
namespace DataBase
{
    /// <summary>
    /// 選手レベルマスター。PlayerLevels.csv
    /// </summary>
    public class PlayerLevels : ManagerBase<PlayerLevels, PlayerLevelData>
    {
        /// <summary>
        /// レアリティ別のレベルの行。無ければ null
        /// </summary>
        public static PlayerLevelData Get(int level, int rarityId)
        {
            // The first row matching both keys is returned.
            return AllData.Find(n => n.level == level && n.rarity_id == rarityId);
        }
    }
}
