/*
 * Holds one personal training minigame row with its training point cost, max_num and
 * score_type_excellent.
 */
namespace DataBase
{
    /// <summary>
    /// 個人練習のミニゲーム (PersonalTrainings)
    /// </summary>
    public class PersonalTrainingData
    {
        public int personal_training_id;
        public int training_point_cost;
        public int max_num;
        public int score_type_excellent;
    }
}
