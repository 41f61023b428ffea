namespace DataBase
{
    /// <summary>
    /// レイド選手マスター。RaidPlayers.csv
    /// </summary>
    public class RaidPlayers : ManagerBase<RaidPlayers, RaidPlayerData>
    {    }
}
