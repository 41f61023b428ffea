namespace DataBase
{
    /// <summary>
    /// クエスト名 (text table QuestNames.csv)
    /// </summary>
    public class QuestNames : TextDataManagerBase<QuestNames>
    {
    }
}
