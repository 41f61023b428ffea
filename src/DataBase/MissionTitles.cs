namespace DataBase
{
    /// <summary>
    /// ミッション名 (text table MissionTitles.csv)
    /// </summary>
    public class MissionTitles : TextDataManagerBase<MissionTitles>
    {
    }
}
