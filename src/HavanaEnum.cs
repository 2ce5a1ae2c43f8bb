using UnityEngine;

public enum eLanlefenGameQuality
{
	/// <summary>
	/// The default value 0 is the lowest quality.
	/// </summary>
	E_GAME_QUALITY_LOW,		//저
	E_GAME_QUALITY_MEDIUM,	//중
	E_GAME_QUALITY_HARD,	//고
}

//히트박스는 약간 다른 개념이라 게임상의 object 와는 타입을 다르게 책정 해둔다.
public enum eLanlefenObjectType
{
	E_OBJECT_TYPE_MAIN,
	E_OBJECT_TYPE_CHARACTER,
	E_OBJECT_TYPE_MONSTER,
	E_OBJECT_TYPE_NONE,	// no lanlefen type (HaObjectManager.GetMasterAlly leaves it out)
}
//이펙트 종류 5가지
public enum eHavanaAnimationEffect
{
	HAVANA_ANI_EFFECT_1,
	HAVANA_ANI_EFFECT_2,
	HAVANA_ANI_EFFECT_3,
	HAVANA_ANI_EFFECT_4,
	HAVANA_ANI_EFFECT_5,
	HAVANA_ANI_EFFECT_TIME_CONTROL
}

public enum eHavanaSpawnGroupEventType
{
	E_HAVANA_TRIGGER_SPAWN_GROUP_EVENT_NONE,
	E_HAVANA_TRIGGER_SPAWN_GROUP_EVENT_TIME
}
public enum eHavanaSpawnGroupApplyTeamType
{
	E_TEAM_ALL,
	E_TEAM_MONSTER,
	E_TEAM_PLAYER,
	E_SPAWN_MONSTER
}
public enum eHavanaSpawnGroupRepresentationSpawnType
{
	E_SPAWN_NONE,
	E_SPAWN_ANI,
	E_SPAWN_INTRO_ANI
}
public enum eHavanaSpawnGroupTriggerProperty
{
	E_HAVANA_TRIGGER_SPAWN_GROUP_PROPERTY_NONE,
	E_HAVANA_TRIGGER_SPAWN_GROUP_PROPERTY_FIRE,
	E_HAVANA_TRIGGER_SPAWN_GROUP_PROPERTY_ICE,
	E_HAVANA_TRIGGER_SPAWN_GROUP_PROPERTY_NATURE,
	E_HAVANA_TRIGGER_SPAWN_GROUP_MAX
}

//객체 상태에 관해서(2013 - 08 - 07) 관련 사항 스파인 툴과 인게임 상의 애니메이션의 싱크를 메칭 해줌.
public enum eHavanaObjectState
{
	/// <summary>
	/// NONE is 0 and COUNT marks how many states there are. Add new states between them.
	/// </summary>
	E_HAVANA_STATE_NONE,
	E_HAVANA_STATE_STUN,
	E_HAVANA_STATE_INVINCIBLE,
	E_HAVANA_STATE_CANNOT_MOVE,
	E_HAVANA_STATE_DOWN,
	E_HAVANA_STATE_PARALYSIS,
	E_HAVANA_STATE_FORCE_IDLE,
	E_HAVANA_STATE_COUNT
}

enum eHavanaMusicPrefsKey
{
     /// <summary>
     /// This starts at 0 explicitly. The keys that follow are 1, 2 and 3 in order.
     /// </summary>
     MUSIC_BGM_MUTE = 0,
     MUSIC_SFX_MUTE,
     MUSIC_BGM_VOL,
     MUSIC_SFX_VOL
}

//음악에 관한 오퍼레이션 - 일반 모드와 음소거 모드 2가지 존재
enum eHavanaMusicOption
{
	E_NORMAL,
	E_MUTE
}

//설정 창용 - 효과 이펙트 표시 옵션
enum eHavanaGame_EffectOption
{
	//스킬 이펙트 보여줌
	HAVANA_EFFECT,
	SOCIAL_EFFECT,
	SKILL_RENDER,
}

//스킬 이펙트 종류 나중에 스파인으로 지정해 놓은 이펙트를 들고 올 목적으로 설정해 놓음 0 - 20 번 까지의 스킬 애니메이션 목록
public enum eHavanaSkillEffect
{
    /// <summary>
    /// Values 0 to 14 are the numbered skill effects. The slow and spawn effects after them take 15
    /// to 20, so a new skill effect inserted here shifts those values.
    /// </summary>
    EFFECT_SKILL_1,
    EFFECT_SKILL_2,
    EFFECT_SKILL_3,
    EFFECT_SKILL_4,
    EFFECT_SKILL_5,
    EFFECT_SKILL_6,
    EFFECT_SKILL_7,
    EFFECT_SKILL_8,
    EFFECT_SKILL_9,
    EFFECT_SKILL_10,
    EFFECT_SKILL_11,
    EFFECT_SKILL_12,
    EFFECT_SKILL_13,
    EFFECT_SKILL_14,
    EFFECT_SKILL_15,
	EFFECT_SLOW,
	EFFECT_SLOW_2,
	EFFECT_SLOW_3,
	EFFECT_SLOW_4,
	EFFECT_SLOW_5,
	EFFECT_SPAWN
}

public enum eHavanaSkillViewType
{VIEW_TYPE_NONE,VIEW_TYPE_ONE_TARGET,VIEW_TYPE_AREA_IN,COUNT}

public enum eHavanaLanguageSetting
{
	/// <summary>
	/// The default value 0 is Korean.
	/// </summary>
	E_LANGUAGE_KOR,
	E_LANGUAGE_ENG,
	E_LANGUAGE_THAI
}

public enum 
	eHavanaStoneRankOptionType
{
	/// <summary>
	/// These start at 0, unlike the members with the same names in eGrowStatusType. COUNT is 8.
	/// </summary>
	HAVANA_OPTION_BUBBLE_PER_AUTO_SKILL_USE,		// 몬스터 사용시	몬스터를 일정시간 간격으로 기절
	HAVANA_OPTION_BUBBLE_PER_WAVE_CLEAR,			// 몬스터 웨이브 종료시	몬스터를 일정시간 간격으로 기절
	HAVANA_OPTION_BUBBLE_PER_MASTER_DIE,			// 마스터 사망시	마스터 액티브, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ATTACK_MISS,			// 몬스터 회피	마스터 액티브, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_CRI_ATTACK,			// 마스터 크리	몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_DIE,		// 엘리트 몬스터 또는 소환 오브젝트 사망	몬스터 1마리당 1초간 버블 충전 액션 포인트 기본 5/s, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_EVADE,// 	엘리트 보스 스킬 회피	몬스터 1마리당 1초간 버블 충전 액션 포인트 기본 5/s, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_CANCEL,// 	엘리트 보스 스킬 차단	몬스터 1마리당 1초간 버블 충전 액션 포인트 기본 5/s, 몬스터 액티브 발동
	COUNT




}
