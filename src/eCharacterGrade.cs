/// <summary>
/// Grades run 1 to 6 above NONE 0, while ALL sits apart at 1000, outside that range.
/// </summary>
public enum eCharacterGrade
{
	E_CHARACTER_GRADE_NONE = 0,
	E_CHARACTER_GRADE_BOSS = 1,
	E_CHARACTER_GRADE_PLAYER = 2,
	E_CHARACTER_GRADE_GOBLIN = 3,
	E_CHARACTER_GRADE_ELITE = 4,
	E_CHARACTER_GRADE_TOWER = 5,	
	E_CHARACTER_GRADE_SIEGE = 6,
	
	E_CHARACTER_GRADE_ALL = 1000, // 계급 없음, 전체
}
