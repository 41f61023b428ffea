namespace DataBase
{
    /// <summary>
    /// クエストマスター。Quests.csv
    /// </summary>
    public class Quests : ManagerBase<Quests, QuestsData>
    {    }
}
