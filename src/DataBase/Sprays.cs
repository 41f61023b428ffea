namespace DataBase
{
    /// <summary>
    /// スプレーマスター。Sprays.csv
    /// </summary>
    public class Sprays : ManagerBase<Sprays, SprayData>
    {    }
}
