/// <summary>
/// Implicit 0 to 4; NONE is 0, so an unset type reads as NONE.
/// </summary>
public enum eConditionSocialSkill_Type
{
	E_SOCIALSKILL_TYPE_NONE,
	E_SOCIALSKILL_TYPE_MAINCHARACTER,  // 주 캐릭터( 가까이 있는 캐릭터 )
	E_SOCIALSKILL_TYPE_MASTERSELF,  // 자신의 마스터,
	E_SOCIALSKILL_TYPE_OTHERMASTER,  // 다른 마스터,
	E_SOCIALSKILL_TYPE_MONSTER,  // 몬스터
}
