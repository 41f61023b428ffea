/*
 * One arena grade row: its group and its match point cost.
 */
namespace DataBase
{
    /// <summary>
    /// アリーナのグレード (ArenaGrades)
    /// </summary>
    public class ArenaGradeData
    {
        public int arena_grade_id;
        public int arena_group_id;
        public int match_point_cost;
    }
}
