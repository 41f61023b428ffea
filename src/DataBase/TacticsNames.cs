namespace DataBase
{
    /// <summary>
    /// 戦術名 (text table TacticsNames.csv)
    /// </summary>
    public class TacticsNames : TextDataManagerBase<TacticsNames>
    {
    }
}
