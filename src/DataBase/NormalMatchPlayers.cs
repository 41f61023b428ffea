namespace DataBase
{
    /// <summary>
    /// 通常試合選手マスター。NormalMatchPlayers.csv
    /// </summary>
    public class NormalMatchPlayers : ManagerBase<NormalMatchPlayers, NormalMatchPlayerData>
    {    }
}
