namespace DataBase
{
    /// <summary>
    /// 通常試合チームマスター。NormalMatchTeams.csv
    /// </summary>
    public class NormalMatchTeams : ManagerBase<NormalMatchTeams, NormalMatchTeamData>
    {    }
}
