namespace DataBase
{
    /// <summary>
    /// スペシャルマッチマスター。SpecialMatches.csv
    /// </summary>
    public class SpecialMatches : ManagerBase<SpecialMatches, SpecialMatchData>
    {    }
}
