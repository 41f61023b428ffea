/*
 * Holds one score-to-experience row of a personal training minigame, keyed by its own id so a
 * minigame can own several.
 */
namespace DataBase
{
    /// <summary>
    /// 個人練習のスコア別経験値 (PersonalTrainingScoreExps)
    /// </summary>
    public class PersonalTrainingScoreExpData
    {
        public int personal_training_score_exp_id;
        public int personal_training_id;
        public int score;
        public int player_exp;
    }
}
