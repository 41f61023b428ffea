namespace DataBase
{
    /// <summary>
    /// アリーナ報酬の award_item_type
    /// </summary>
    public enum AwardItemType
    {
        player = 1,
        item = 2,
        equipment = 3,
    }
}
