namespace DataBase
{
    /// <summary>
    /// シューズ名 (text table ShoesNames.csv)
    /// </summary>
    public class ShoesNames : TextDataManagerBase<ShoesNames>
    {
    }
}
