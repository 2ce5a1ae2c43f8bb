/// <summary>
/// Implicit values run 0 to 24 by position, so inserting a member anywhere but the end renumbers
/// every member after it.
/// </summary>
public enum eCharacterSkillProperty
{
	ATTACK,
	SKILL,
	PASSIVE,
	SOCIAL_SKILL,
	SOCIAL_SKILL_CONDITION,
	SOCIAL_SKILL_OPEN_CONDITION,
	LANLEFEN_SKILL, 	// 돌진스킬
    RESERVE_SKILL, 	// 예약스킬
    MAIN_OPEN_SKILL_CONDITION, //주인공의 스킬을 열기 위한 조건
    MAIN_OPEN_SKILL, 	//주인공의 스킬
    RUSH_ACTION, // 러쉬행동 - 돌진시 특정 행동
	RUSH_ACTION_POSITION, // 러쉬행동 - 돌진시 특정 행동 (죽었을때 보일 위치) //0:캐릭터의 시작 위치 //1:타겟의 시작위치 
	ACTIVE_RUSH_ACTION, // 액티브 스킬에 러쉬 행동 
	SPECIAL_BEGIN, //스페셜 어택 시작
	SPECIAL_ATTACK, //스페셜 어택 
	SPECIAL_ATTACK_OPTION, //스페셜 어택 옵션
	SPECIAL_END, //스페셜 어택 종료
	CAMP_PASSIVE,  //캠프 전용 패시브
	RUSH, //러쉬 (게임 스피드에 따른 돌진속도 조절을 위한 것)
	SKILL_CONDITION,
	PASSIVE_CONDITION,
    CAMP_PASSIVE_CONDITION,
    HELPER_ATTACK_SKILL,
    HELPER_DEFENCE_SKILL,
    HELPER_UTILITY_SKILL,
}
