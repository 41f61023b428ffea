namespace DataBase
{
    /// <summary>
    /// レイドグループ名 (text table RaidGroupNames.csv)
    /// </summary>
    public class RaidGroupNames : TextDataManagerBase<RaidGroupNames>
    {
    }
}
