namespace DataBase
{
    /// <summary>
    /// スペシャルマッチチームマスター。SpecialMatchTeams.csv
    /// </summary>
    public class SpecialMatchTeams : ManagerBase<SpecialMatchTeams, SpecialMatchTeamsData>
    {    }
}
