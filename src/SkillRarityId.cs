/// <summary>
/// スキルのレア度. Also the suffix of the skill call backdrop sprite (skillNN_R).
/// </summary>
public enum SkillRarityId
{
	NORMAL = 1,
	SPECIAL = 2,
}
