namespace DataBase
{
    /// <summary>
    /// クエストグループ名 (text table QuestGroupNames.csv)
    /// </summary>
    public class QuestGroupNames : TextDataManagerBase<QuestGroupNames>
    {
    }
}
