namespace DataBase
{
    /// <summary>
    /// スキルテーブル (SkillSets): one skill of a skill table
    /// </summary>
    public class SkillSetData
    {
        public int skill_table_id;
        public int skill_id;
    }
}
