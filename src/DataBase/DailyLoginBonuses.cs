namespace DataBase
{
    /// <summary>
    /// ログインボーナスマスター。DailyLoginBonuses.csv
    /// </summary>
    public class DailyLoginBonuses : ManagerBase<DailyLoginBonuses, DailyLoginBonusData>
    {    }
}
