namespace DataBase
{
    /// <summary>
    /// チームレベルマスター。TeamLevels.csv
    /// </summary>
    public class TeamLevels : ManagerBase<TeamLevels, TeamLevelData>
    {    }
}
