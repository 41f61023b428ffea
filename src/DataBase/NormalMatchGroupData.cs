/*
 * Holds one normal match group, pairing its id with a rank and an unlock id.
 */
namespace DataBase
{
    /// <summary>
    /// 通常試合のランク (NormalMatchGroups)
    /// </summary>
    public class NormalMatchGroupData
    {
        public int normal_match_group_id;
        public int rank;
        public int unlock_id;
    }
}
