namespace DataBase
{
    /// <summary>
    /// アリーナグレードの枠スプライト名 (text table ArenaGradeFrames.csv)
    /// </summary>
    public class ArenaGradeFrames : TextDataManagerBase<ArenaGradeFrames>
    {
    }
}
