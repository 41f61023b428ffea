namespace DataBase
{
    /// <summary>
    /// トレード可能選手マスター。TradablePlayers.csv
    /// </summary>
    public class TradablePlayers : ManagerBase<TradablePlayers, TradablePlayerData>
    {    }
}
