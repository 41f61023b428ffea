namespace DataBase
{
    /// <summary>
    /// アイテム説明 (text table ItemDescriptions.csv)
    /// </summary>
    public class ItemDescriptions : TextDataManagerBase<ItemDescriptions>
    {
    }
}
