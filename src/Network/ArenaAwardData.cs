namespace Network
{
    /// <summary>
    /// アリーナで獲得した報酬 1 件分.
    /// item_type follows ArenaScene.AwardTypes, item_category ArenaScene.AwardInventoryCategory.
    /// </summary>
    [JsonSerializable]
    public class ArenaAwardData
    {
        public int item_type;
        public int item_category;
        public int item_id;
        public int item_count;

        public override string ToString()
        {
            return Utility.ToDefaultString(this);
        }
    }
}
