namespace DataBase
{
    /// <summary>
    /// 選手レベル (PlayerLevels): experience to the next level, per rarity
    /// </summary>
    public class PlayerLevelData
    {
        public int level;
        public int rarity_id;
        public int exp;
    }
}
