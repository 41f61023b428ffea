namespace DataBase
{
    /// <summary>
    /// ファウルトラブル：ファウル数ごとのスティール・パスカットの低下率（％）。FoulTroubles.csv
    /// </summary>
    public class FoulTroubles : ManagerBase<FoulTroubles, FoulTroubleData>
    {
    }
}
