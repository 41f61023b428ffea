namespace DataBase
{
    /// <summary>
    /// アリーナグレードのスプライト名 (text table ArenaGradeSprites.csv)
    /// </summary>
    public class ArenaGradeSprites : TextDataManagerBase<ArenaGradeSprites>
    {
    }
}
