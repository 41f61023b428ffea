namespace DataBase
{
    /// <summary>
    /// アリーナグループ名 (text table ArenaGroupNames.csv)
    /// </summary>
    public class ArenaGroupNames : TextDataManagerBase<ArenaGroupNames>
    {
    }
}
