/// <summary>
/// スキル演出の持ち主 (自分 / 相手). Two digits of the backdrop sprite name (skill01_R, skill02_R).
/// </summary>
public enum SkillExplainOwnerId
{
	OWN = 1,
	OPP = 2,
}
