/*
 * Holds one auto training option: its training point cost and a minimum and maximum player
 * experience.
 */
namespace DataBase
{
    /// <summary>
    /// 自動練習 (PersonalTrainingAutos)
    /// </summary>
    public class PersonalTrainingAutoData
    {
        public int personal_training_auto_id;
        public int training_point_cost;
        public int min_player_exp;
        public int max_player_exp;
    }
}
