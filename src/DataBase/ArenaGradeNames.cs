namespace DataBase
{
    /// <summary>
    /// アリーナグレード名 (text table ArenaGradeNames.csv)
    /// </summary>
    public class ArenaGradeNames : TextDataManagerBase<ArenaGradeNames>
    {
    }
}
