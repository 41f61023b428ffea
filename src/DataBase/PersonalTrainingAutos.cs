namespace DataBase
{
    /// <summary>
    /// 自動練習マスター。PersonalTrainingAutos.csv
    /// </summary>
    public class PersonalTrainingAutos : ManagerBase<PersonalTrainingAutos, PersonalTrainingAutoData>
    {    }
}
