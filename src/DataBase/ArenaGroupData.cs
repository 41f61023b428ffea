namespace DataBase
{
    /// <summary>
    /// アリーナのグループ (the arena scene keeps the current one)
    /// </summary>
    public class ArenaGroupData
    {
    }
}
