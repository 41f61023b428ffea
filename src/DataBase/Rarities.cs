namespace DataBase
{
    /// <summary>
    /// レアリティマスター。Rarities.csv
    /// </summary>
    public class Rarities : ManagerBase<Rarities, RarityData>
    {    }
}
