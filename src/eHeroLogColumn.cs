/// <summary>
/// Thirteen log columns numbered zero to twelve, from EventDate to Etc.
/// </summary>
public enum eHeroLogColumn
{
	EventDate = 0,
	LogType = 1,
	PlayerKey = 2,
	NickName = 3,
	AccLevel = 4,
	HeroName = 5,
	HeroLevel = 6,
	SkillName = 7,
	BeforeSkillLevel = 8,
	AfterSkillLevel = 9,
	RemainPoint = 10,
	GetExp = 11,
	Etc = 12,
}
