namespace DataBase
{
    /// <summary>
    /// スキルマスター。Skills.csv
    /// </summary>
    public class Skills : ManagerBase<Skills, SkillData>
    {    }
}
