namespace DataBase
{
    /// <summary>
    /// アイテム概要 (text table ItemSummaries.csv)
    /// </summary>
    public class ItemSummaries : TextDataManagerBase<ItemSummaries>
    {
    }
}
