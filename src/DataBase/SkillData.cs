/*
 * Holds one skill level row: its type and level, a next_skill_id link, a team point, a lottery
 * weight, its name, and the bonus it adds to each of the nine parameters.
 */
namespace DataBase
{
    /// <summary>
    /// スキルマスター (Skills): lottery weight and parameter bonus
    /// </summary>
    public class SkillData
    {
        public int skill_id;
        public int skill_type_id;
        public int level;
        public int next_skill_id;
        public int team_point;
        public int weight;
        public string name;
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
