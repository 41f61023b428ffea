namespace DataBase
{
    /// <summary>
    /// レイドチームマスター。RaidTeams.csv
    /// </summary>
    public class RaidTeams : ManagerBase<RaidTeams, RaidTeamData>
    {    }
}
