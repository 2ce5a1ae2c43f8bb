using UnityEngine;

public enum eFuryDataType
{
	ATTACK_ADD_FURY_POINT, // n초당 누적분노 게이지
	UNDER_ATTACK_ADD_FURY_POINT, // 공격받을 때당 누적분노 게이지
	TIME_ADD_FURY_POINT, // 분노 틱 걸릴 때당 누적 분노게이지
	FURY_SKILL_ID, // 스킬 아이디
}
