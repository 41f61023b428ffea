namespace DataBase
{
    /// <summary>
    /// スペシャルクエストグループ名 (text table SpecialQuestGroupNames.csv)
    /// </summary>
    public class SpecialQuestGroupNames : TextDataManagerBase<SpecialQuestGroupNames>
    {
    }
}
