namespace DataBase
{
    /// <summary>
    /// スペシャルクエスト名 (text table SpecialQuestNames.csv)
    /// </summary>
    public class SpecialQuestNames : TextDataManagerBase<SpecialQuestNames>
    {
    }
}
