namespace ArenaRanking
{
    /// <summary>
    /// One reward row of the arena ranking lists; the same holder as the raid ranking's.
    /// </summary>
    public class AwardData : RaidRanking.AwardData
    {
    }
}
