namespace DataBase
{
    /// <summary>
    /// コンボ種別マスター。ComboTypes.csv
    /// </summary>
    public class ComboTypes : ManagerBase<ComboTypes, ComboTypeData>
    {    }
}
