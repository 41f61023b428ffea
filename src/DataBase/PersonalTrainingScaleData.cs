/*
 * Holds one multiplier for personal training, tied through personal_training_id to its minigame.
 */
namespace DataBase
{
    /// <summary>
    /// 個人練習の倍率 (PersonalTrainingScales)
    /// </summary>
    public class PersonalTrainingScaleData
    {
        public int personal_training_scale_id;
        public int personal_training_id;
        public int scale;
    }
}
