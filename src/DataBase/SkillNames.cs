namespace DataBase
{
    /// <summary>
    /// スキル名 (text table SkillNames.csv)
    /// </summary>
    public class SkillNames : TextDataManagerBase<SkillNames>
    {
    }
}
