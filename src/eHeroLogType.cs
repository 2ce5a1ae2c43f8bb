/// <summary>
/// Four hero log kinds numbered from one, so zero matches no member.
/// </summary>
public enum eHeroLogType
{
	SkillChange = 1,
	SkillInit = 2,
	LevelUp = 3,
	GetEXP = 4,
}
