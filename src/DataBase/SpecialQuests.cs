namespace DataBase
{
    /// <summary>
    /// スペシャルクエストマスター。SpecialQuests.csv
    /// </summary>
    public class SpecialQuests : ManagerBase<SpecialQuests, SpecialQuestsData>
    {    }
}
