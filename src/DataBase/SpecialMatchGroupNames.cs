namespace DataBase
{
    /// <summary>
    /// スペシャルマッチグループ名 (text table SpecialMatchGroupNames.csv)
    /// </summary>
    public class SpecialMatchGroupNames : TextDataManagerBase<SpecialMatchGroupNames>
    {
    }
}
