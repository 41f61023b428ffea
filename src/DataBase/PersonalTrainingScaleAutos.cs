namespace DataBase
{
    /// <summary>
    /// 自動練習倍率マスター。PersonalTrainingScaleAutos.csv
    /// </summary>
    public class PersonalTrainingScaleAutos : ManagerBase<PersonalTrainingScaleAutos, PersonalTrainingScaleAutoData>
    {    }
}
