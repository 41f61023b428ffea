namespace DataBase
{
    /// <summary>
    /// スプレー名 (text table SprayNames.csv)
    /// </summary>
    public class SprayNames : TextDataManagerBase<SprayNames>
    {
    }
}
