namespace DataBase
{
    /// <summary>
    /// ガチャ名 (text table GachaNames.csv)
    /// </summary>
    public class GachaNames : TextDataManagerBase<GachaNames>
    {
    }
}
