namespace DataBase
{
    /// <summary>
    /// チームマスター。OriginalTeams.csv
    /// </summary>
    public class OriginalTeams : ManagerBase<OriginalTeams, OriginalTeamData>
    {    }
}
