/// <summary>
/// Implicit states from NONE 0 through SKILL_3 6, in declaration order.
/// </summary>
public enum eCharacterCreateStateType
{
	NONE,
	START,
	IDLE,
	TOUCH,
	SKILL_1,
	SKILL_2,
	SKILL_3,
}
