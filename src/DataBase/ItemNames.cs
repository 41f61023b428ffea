namespace DataBase
{
    /// <summary>
    /// アイテム名 (text table ItemNames.csv)
    /// </summary>
    public class ItemNames : TextDataManagerBase<ItemNames>
    {
    }
}
