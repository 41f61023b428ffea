namespace DataBase
{
    /// <summary>
    /// アリーナグレードマスター。ArenaGrades.csv
    /// </summary>
    public class ArenaGrades : ManagerBase<ArenaGrades, ArenaGradeData>
    {    }
}
