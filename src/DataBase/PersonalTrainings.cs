namespace DataBase
{
    /// <summary>
    /// 個人練習マスター。PersonalTrainings.csv
    /// </summary>
    public class PersonalTrainings : ManagerBase<PersonalTrainings, PersonalTrainingData>
    {    }
}
