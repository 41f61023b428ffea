namespace DataBase
{
    /// <summary>
    /// 戦術マスター。Tactics.csv
    /// </summary>
    public class Tactics : ManagerBase<Tactics, TacticData>
    {    }
}
