namespace DataBase
{
    /// <summary>
    /// 選手タイプ名 (text table PlayerTypeNames.csv)
    /// </summary>
    public class PlayerTypeNames : TextDataManagerBase<PlayerTypeNames>
    {
    }
}
