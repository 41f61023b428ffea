namespace DataBase
{
    /// <summary>
    /// チーム名 (text table OriginalTeamNames.csv)
    /// </summary>
    public class OriginalTeamNames : TextDataManagerBase<OriginalTeamNames>
    {
    }
}
