namespace DataBase
{
    /// <summary>
    /// 選手タイプ（レベルごとのパラメータ成長量）。PlayerTypes.csv
    /// </summary>
    public class PlayerTypes : ManagerBase<PlayerTypes, PlayerTypeData>
    {
    }
}
