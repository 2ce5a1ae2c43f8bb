using UnityEngine;

/// <summary>
/// Each member indexes a template setting; the numbers in comments are sample settings, while the
/// enum values run 0 to 9 by position.
/// </summary>
public enum eEmergenceRaid_TemplateProperty
{
	STAGE_REMAIN_TIME,							//3600		// 스테이지 진행시간.
	STAGE_REOPEN_TIME,							//1000		// 스테이지 재오픈 시간.
	STAGE_DISCOVER_LIMIT,						//3			// 스테이지 발견 제한 숫자.
	STAGE_DISCOVER_COOLTIME,					//300		// 발견자 유지 시간.
	DISCOVERER_ENTRANCE_TIME,					//150		// 발견자이 퇴장제한 시간.
	BOSS_COUNT,									//5			// 보스 몬스터 숫자.
	/// <summary>
	/// A sample of 36 as the maximum level sits beside a note that 100% gives a level-30 boss, so
	/// the two are distinct figures.
	/// </summary>
	BOSS_MAX_LEVEL,								//36		// 보스 몬스터 최대 레벨. (100% 도달시 30레벨 보스)
	FIXED_FIRST_DISCOVER_GRADE,					//1			// 고정 발견시간 적용기준 Level
	FIXED_FIRST_DISCOVER_EPISODE,				//1003		// 고정 발견시간 적용기준 EpisodeId
	FIXED_FIRST_DISCOVER_STAGE,					//1050		// 고정 발견시간 적용기준 StageId
}
