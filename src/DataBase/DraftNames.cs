namespace DataBase
{
    /// <summary>
    /// ドラフト名 (text table DraftNames.csv)
    /// </summary>
    public class DraftNames : TextDataManagerBase<DraftNames>
    {
    }
}
