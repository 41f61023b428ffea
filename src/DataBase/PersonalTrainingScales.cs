namespace DataBase
{
    /// <summary>
    /// 個人練習倍率マスター。PersonalTrainingScales.csv
    /// </summary>
    public class PersonalTrainingScales : ManagerBase<PersonalTrainingScales, PersonalTrainingScaleData>
    {    }
}
