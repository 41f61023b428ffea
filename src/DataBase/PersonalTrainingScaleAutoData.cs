/*
 * Holds one multiplier for auto training, keyed by its own id.
 */
namespace DataBase
{
    /// <summary>
    /// 自動練習の倍率 (PersonalTrainingScaleAutos)
    /// </summary>
    public class PersonalTrainingScaleAutoData
    {
        public int personal_training_scale_auto_id;
        public int scale;
    }
}
