namespace DataBase
{
    /// <summary>
    /// 個人練習スコア経験値マスター。PersonalTrainingScoreExps.csv
    /// </summary>
    public class PersonalTrainingScoreExps : ManagerBase<PersonalTrainingScoreExps, PersonalTrainingScoreExpData>
    {    }
}
