namespace DataBase
{
    /// <summary>
    /// スキル説明 (text table SkillDescriptions.csv)
    /// </summary>
    public class SkillDescriptions : TextDataManagerBase<SkillDescriptions>
    {
    }
}
