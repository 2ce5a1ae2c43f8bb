using UnityEngine;

// 월드맵 스테이지 잠금 원인
public enum eWorldmapLockCause
{
	STAGE_ALREADY_SELECTED			= 0,	// 이번에 선택된 스테이지거나 다른 에피소드 스테이지는 비공개
	STAGE_NOT_IMPLEMENTED			= 1,	// 시나리오는 비공개
	STAGE_NOT_IMPLEMENTED_1			= 2,	// 월드 보스는 비공개
	STAGE_NOT_IMPLEMENTED_2			= 3,	// 무한 던전은 비공개
	STRING_DIFFICULTY_UNOPEN		= 4,	// 전 난이도 깨야 함
	STAGE_SUCCESSED					= 5,	// 스테이지를 깬경우(검은 창)
}
