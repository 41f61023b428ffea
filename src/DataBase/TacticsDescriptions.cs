namespace DataBase
{
    /// <summary>
    /// 戦術説明 (text table TacticsDescriptions.csv)
    /// </summary>
    public class TacticsDescriptions : TextDataManagerBase<TacticsDescriptions>
    {
    }
}
