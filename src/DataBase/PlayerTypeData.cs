/*
 * Holds, for one player type, how much each of the nine parameters grows per level, in the same
 * columns as PlayerData's parameters.
 */
namespace DataBase
{
    /// <summary>
    /// 選手タイプ 1 行：1 レベルあたりの成長量
    /// </summary>
    public class PlayerTypeData
    {
        public int player_type_id;
        public int inside_shoot;
        public int outside_shoot;
        public int dribble;
        public int pass;
        public int rebound;
        public int block;
        public int steal;
        public int passcut;
        public int stamina;
    }
}
