namespace DataBase
{
    /// <summary>
    /// 選手マスター。Players.csv
    /// </summary>
    public class Players : ManagerBase<Players, PlayerData>
    {    }
}
