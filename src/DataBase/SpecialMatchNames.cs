namespace DataBase
{
    /// <summary>
    /// スペシャルマッチ名 (text table SpecialMatchNames.csv)
    /// </summary>
    public class SpecialMatchNames : TextDataManagerBase<SpecialMatchNames>
    {
    }
}
