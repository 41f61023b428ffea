namespace DataBase
{
    /// <summary>
    /// スプレー説明 (text table SprayDescriptions.csv)
    /// </summary>
    public class SprayDescriptions : TextDataManagerBase<SprayDescriptions>
    {
    }
}
