/// <summary>
/// Order matters: _SetRange compares the template TYPE integer directly, and value 14 is
/// E_SKILL_TYPE_SPAWN; inserting members shifts those values.
/// </summary>
public enum eSkillType {
	E_SKILL_TYPE_NONE = 0,
	E_SKILL_TYPE_NORMAL,
	E_SKILL_TYPE_MISSILE,
	E_SKILL_TYPE_AREA,
	E_SKILL_TYPE_EFFECT_ATTACK,
	E_SKILL_TYPE_EFFECT_BUFF,
	E_SKILL_TYPE_PASSIVE,
	E_SKILL_TYPE_ALONE_BUFF,
	E_SKILL_TYPE_PARTY_BUFF,
	E_SKILL_TYPE_DEFENCE_TOWER,
	E_SKILL_TYPE_STATUS_PER_ONESELF,
	E_SKILL_TYPE_STATUS_PER_OTHER,
	E_SKILL_TYPE_MISSILE_TARGET,
	E_SKILL_TYPE_BIT_TORNADO,
	E_SKILL_TYPE_SPAWN,
	E_SKILL_TYPE_FIELD,
	E_SKILL_TYPE_MOVE_AREA,
	E_SKILL_TYPE_EFFECT_TEXT,
	E_SKILL_TYPE_BARRIER,
	E_SKILL_TYPE_GUARD_BLIZZARD,
	E_SKILL_TYPE_GUARD_SLOW,
	E_SKILL_TYPE_AREA_TARGET,
	E_SKILL_TYPE_NORMAL_TARGET,

	eSkillType_MAX,
}

/// <summary>
/// Table column ids; values identify fields in the data files and must match the exported tables.
/// </summary>
public enum eSkillTemplateProperty {
	INDEX								=400001,
	TEMPLATE_INDEX						=400002,
	NAME								=400003,
	TYPE								=400004,
	/// <summary>
	/// 0 - 적, 1 - 아군, 2 - 적/아군. Code also reads ally-target destinations, so more values exist.
	/// </summary>
	DEST								=400005,		//대상지정 0 - 적, 1 - 아군, 2 - 적/아군
	DEST_TYPE							=400006,		//0 - SELF, 1 - FIRST, 2 - ALL, 3 - RANDOM
	WEAPON_TYPE							=400007,
	RANGE_TYPE							=400008,		// 범위 타입 1-원, 2-사각, 3-스폰(원, 방위무시)
	RANGE_DATA_1						=400009,		// 범위 타입에 1
	RANGE_DATA_2						=400010,		// 범위 타입에 2
	RANGE_DATA_3						=400011,		// 범위 타입에 3
	RANGE_X								=400012,		// 유닛 스킬 전용 X
	RANGE_Z								=400013,		// 유닛 스킬 전용 Z

	TARGET_BONE							=400014,		// 과녁
	DIRECTION							=400015,		// 방위체크 여부(탑뷰게임에서 방향에 따라 효과/애니 바꿔야할 때)
	COMBO								=400016,		// 0일시 측정하지않음
	SEQUENCE							=400017,		// 0일시 측정하지않음
	LOOP								=400018,		// 0일시 측정하지않음
	COOL_TIME							=400019,		//초단위

	DIST_END							=400020,		//포물선 종료 지점(보스 발 디딤돌 소환같은 곳에 사용할 듯)
	ROTATION							=400021,		//시계방향 회전하면서 발사 (창 난사등 책에서 사용)

	ORDER								=400022,		//콤보순서(0.스킬발동 1.공격끝나고 11...12...?)
	EFFECT_COUNT						=400023,		//총 난사할 효과/미사일 갯수

	EFFECT_TIME_GAP						=400024,		//효과끼리의 시간차(ms)
	LEVEL_MIN							=400025,
	LEVEL_MAX							=400026,
	STATUS								=400027,		//상태이상
	STATUS_PERCENT						=400028,		//상태이상 확률
	TERMS_TYPE							=400030,		//조건 type
	TERMS_VALUE							=400031,		//조건 va
	STANCE_ACTION_CHECK					=400032,		//히트 리액션 모션 유무(1이면 경직, 나머지 무시)
	/// <summary>
	/// 50 in the table means 100%, so 75 means 150%.
	/// </summary>
	DAMAGE								=400033,		//데미지 계수(50 -> 100%)
	RANK								=400034,		//스킬 평타 우선순위
	RELOAD_HP_RATIO						=400035,		//HP 기준 재장전 
	RELOAD_HP							=400036,		//HP 감소
	RELOAD_KILL							=400037,		//MOB 킬 기준 재장전 
	RELOAD_BUFF							=400038,		//버프 기준 재장전 
	RELOAD_TERM							=400039,		//시간 기준 재장전 
	ATTACH_TYPE							=400040,		//0-위치, 1-본 추적
	DEL_ATTACH							=400041,		//0-안사라짐, 1-사라짐
	EFFECT_LIST							=400042,
	PREFAB_LIST							=400043,
	GROW_TABLE							=400044,
	TAGS								=400045,
	ONLY_TAG_SELF						=400046,
	ONLY_TAG_OTHER						=400047,
	TARGET_COUNT						=400048,
	NOT_IN_SPAWN_TIME					=400049,		//스폰 스킬시 안되는 경우 대상을 찾지 못한경우(D%)
	NOT_IN_MAX_SPAWN_CNT				=400050,		//스폰 스킬시 안되는 경우 대상을 너무 많은 경우(D%)
	END_OF_CAST							=400051,
	END_OF_DOT							=400052,		//애너미 이펙트의 경우 스폰시 세팅 쪽에 보너스로 다는 것
	SFX_ACTION							=400053,
	SFX_CASTER_ASPD						=400054,
	SFX_CASTER_ACT_SPEED				=400055,
	COMBO_TYPE							=400056,
	MAX_STACK							=400057,		//최대 몇 스택까지 애너미 바뀌어 내려오나
	MOTION_KEY							=400058,		//약공격, 중공격, 강공격, 캐스팅, 소환, 기타1, 기타2
	AI									=400059,		//몹이 어떤 AI로 인식하냐
	MAX_STUCK							=400060,		//최대 몇 스택까지 올라가는지
	TIER								=400061,
	LEADER_SOCIAL_LINK_NEW				=400062,		//리더 Social Link
	LEADER_SOCIAL_POINT_NEW				=400063,		//리더 Social Link 포인트
	ALLY_SOCIAL_LINK_NEW				=400064,		//Social Link NEW 리더 이외의 추가 파티원의 Social Link Template레퍼런스
	
	SKY_BOX_EFFECT						=400065,        // 스카이 박스 이펙트 index
	SKY_BOX_BLUR						=400066,        // 스카이 박스 블러 처리
	SPAWN_EFFECT						=400067,        // 스폰 이펙트
	REMAIN_SPAWN_EFFECT					=400068,        // 스폰 이펙트 남기기
	SKY_BOX_ORDER						=400069,        // order 순서별 간격
	SKILL_STOP_TRIGGER					=400070,		//스킬 중단 되는 경우 1:넉다운, 2:스턴, 3:아이언바디
	TERMS_VALUE_SUBSTANCE				=400071,		//조건의 실제 수치가 연산 없이 적어둘 수 있도록 한다]
	TERMS_VALUE_SUBABILITY				=400072,		//조건의 수치 기반 서브어빌리티
	TERMS_VALUE_SUBABILITY_TARGET		=400073,		//조건의 수치 기반 서브어빌리티 타겟
	SKILL_REACTION						=400074,		//스킬 반응 정보(강전투시 확률적으로 피격모션 넣기위한 시스템과 연관)(확률,코드;확률,코드...
	KILL_RELOAD                         =400075,		//몬스터 킬수 리로드
	PASSIVE_CONDITION					=400076,		//패시브 스킬 조건(공격형 패시브 판단)
}
/// <summary>
/// SocialSkill and Combo offset from START by the combo type to find each combo's template list, so
/// entries tied to that block must stay aligned.
/// </summary>
public enum eSkillDataProperty {
	INDEX						=200001,
	TEMPLATE_INDEX				=200002,
	DEST						=200003,
	NAME						=200004,
	STATUS						=200005,
	GAUGE_PER					=200006,
	HP							=200007,
	DAMAGE						=200008,
	SKILL_ADD					=200009,

	//Condition
	TAGS						=200010,
	ONLY_TAG_SELF				=200011,
	ONLY_TAG_OTHER				=200012,
	END_OF_COMBO2				=200013,//콤보 2 종료-점프 3공 회전

	//GameSetting
	PRIORITY_GAUGE_PER			=200014,

	//Animation
	MOTION_KEY					=200015,//ex: "MotionEffect_FixedEffect_Loop_Start"
	ANIM_VALUE					=200016,

	SKILL_COND_T1				=200017,
	SKILL_COND_T2				=200018,
	SKILL_COND_T3				=200019,
	SKILL_COND_T4				=200020,
	SKILL_COND_T5				=200021,
	SKILL_COND_T6				=200022,
	SKILL_COND_T7				=200023,
	SKILL_COND_T8				=200024,
	SKILL_COND_T9				=200025,
	SKILL_COND_T10				=200026,
	SKILL_COND_A1				=200027,
	SKILL_COND_A2				=200028,
	SKILL_COND_A3				=200029,
	SKILL_COND_A4				=200030,
	SKILL_COND_A5				=200031,
	SKILL_COND_A6				=200032,
	SKILL_COND_A7				=200033,
	SKILL_COND_A8				=200034,
	SKILL_COND_A9				=200035,
	SKILL_COND_A10				=200036,

	USE_PERCENT					=200037,
	RELOAD_CNT					=200038,
	RELOAD_PERCENT				=200039,
	RELOAD_TERM					=200040,//프레임 단위
	RELOAD_HP					=200041,
	RELOAD_BUFF					=200042,
	RELOAD_KILL					=200043,
	RELOAD_HP_RATIO				=200044,
}
/// <summary>
/// Names double as JSON keys through ToString, so renaming a member breaks lookups against the
/// client data.
/// </summary>
public enum eSkillClientDataProperty {
	SCRIPT = 0,
	MOTION_ANI					=1,
	MOTION_KEY_START			=2,
	MOTION_KEY_START_B			=3,
	MOTION_KEY_START_C			=4,
	MOTION_KEY_COMBO			=5,
	MOTION_KEY_END				=6,
	EFFECT_START				=7,
	EFFECT_START_B				=8,
	EFFECT_START_C				=9,
	EFFECT_COMBO				=10,
	EFFECT_END					=11,
	EFFECT_MISSILE				=12,
	EFFECT_MISSILE_2			=13,
	EFFECT_MISSILE_3			=14,
	EFFECT_MISSILE_4			=15,
	EFFECT_MISSILE_5			=16,
	EFFECT_DOT_NOTICE			=17,

	DAMAGE_AREA					=18,

	SOUND						=19,
	SOUND_ATTACH				=20,
	SOUND_ATTACH_LOOP			=21,
	SOUND_LOOP					=22,

	HIT_EFFECT					=23,
	SHAKE_TIME					=24,
	SHAKE_RANGE					=25,

	IS_PRIORITY					=26,

	EFFECT_BUFF					=27,

	BUBBLE_GAUGE				=28,

	SKILL_NAME					=29,
	TRIGGER_TYPE_DESC			=30,
	SKILL_DESC					=31,

	CAM_EFFECT					=32,//EX)Battle_Teleport

	EXCEPT_BOSS					= 33,
	//공격시 여러개 발사되는 미사일이 아닌 하나만 발사되는 미사일에서 사용되던 것
	MOTION_CHARGING				= 34,

    EFFECT_ADD_COLOR_CHARACTER  = 35,
    EFFECT_ADD_COLOR_TARGET     = 36,

    MATERIAL_CHANGE_CHARACTER   = 37,
    MATERIAL_CHANGE_TARGET      = 38,
	CONNECT_EFFECT              = 39,

    OVERLAPPING_EFFECT          = 40,
    CONTINUOUS_EFFECT           = 41,

    SUPER_ARMOR                 = 42,
	CAM_EFFECT_TIER				= 43,

	GRAPH_TEX_EFFECT			= 44,

	MOTION_KEY_TIER				= 46,

	IGNORE_TIME_SCALE			= 47,

}
public enum eSkillBuff_Property {
	EFFECT_BUFF_INDEX = 20000001,
	EFFECT_BUFF_PLAY_TIME,
	EFFECT_BUFF_PREFAB,
	EFFECT_BUFF_STATUS,
	EFFECT_BUFF_SHADER,
	EFFECT_BUFF_FLOW,
}

public enum eSkill_Add_Attack_Property {
	INDEX							=21000000,
	DEST							=21000001,
	NAME							=21000002,
	STATUS							=21000003,
	DAMAGE							=21000004,
}

/// <summary>
/// TYPE holds a grow status name parsed case-insensitively; VALUE is the amount added.
/// </summary>
public enum eSkillAbilityProperty {
	TABLE_MULTY_INDEX				= 27000001,
	TYPE							= 27000002,
	VALUE							= 27000003,
}

/// <summary>
/// Names are used as JSON keys when reading multi-target rules, via ToString("F").
/// </summary>
public enum eMultiTargetInfoProperty {
	INDEX							=40000001,
	TYPE							=40000002,
	SUB_TYPE						=40000003,
	ORDER							=40000004,
	STAT_TYPE						=40000005,	//수치 선정 기준
	SORT_BY							=40000006,	//정확한 타겟 설정 수치(AUTO 오토/행운 LUCK /체력 HP )
	STATE							=40000007,
	/// <summary>
	/// ORDER and SOLDIER_TYPE must both be arrays in every row or loading throws.
	/// </summary>
	SOLDIER_TYPE					=40000008,	//SUB_TYPE  == 3(ALLY_SOLDIER),4(ENEMY_SOLDIER)대상의 레인지타이프(2.모두 3.파티원모두-서버에서 체크)
}

/// <summary>
/// Read from integer data, so the order of members is part of the data format.
/// </summary>
public enum eMultiTargetInfoSubType_Property {
	NONE		= 0,

	ENEMY_LEADER     ,
	ALLY_LEADER      ,
	ALLY_PARTY       ,
	ENEMY_SOLDIER    ,
	ALLY_SOLDIER     ,
	ENEMY_MONSTER    ,
	ALLY_MONSTER     ,
}
public enum eSkillMultiTarget_StatType {
	NONE						= 0, 

	AUTO						= 1,//오토(탱/딜/체 등 캐릭터 역할군 상관 없이 가장 높은 수치의 캐릭터
	LUCK						= 2,//럭
	HP							= 3,//체력
	ATK							= 4,//공격
	MAG							= 5,//마법
	DEF							= 6,//방어
	MDEF						= 7,//마방
	HIT							= 8,//명중
	DODGE						= 9,//회피
	CHR							= 10,//치명타
	CHDMG						= 11,//치명대미지
	ATKSPD						= 12,//공격속도	
}
public enum eSkill_Stat_Apply_Type {
	NULL = -1,
	E_SKILL_STAT_APPLY_TYPE_NONE = 0,
	E_SKILL_STAT_APPLY_TYPE_OWNER,
	E_SKILL_STAT_APPLY_TYPE_SELF,
	E_SKILL_STAT_APPLY_TYPE_ALL,
	E_SKILL_STAT_APPLY_TYPE_ENEMY,
	E_SKILL_STAT_APPLY_TYPE_ALLY,
	E_SKILL_STAT_APPLY_TYPE_SKILL,
	E_SKILL_STAT_APPLY_TYPE_BONUS,
	E_SKILL_STAT_APPLY_TYPE_STAGE,
	E_SKILL_STAT_APPLY_TYPE_ENCOURAGE,//[2015-06-18]2~5단계 제단 축복효과
	E_SKILL_STAT_APPLY_TYPE_CUSTOMDATA,//[2015-07-10] 제단 외에 커스텀 데이터
}

/// <summary>
/// Names are used as JSON keys when loading the cooldown info table.
/// </summary>
public enum eSkillCoolTimeDecreaseProperty {
	MAIN_ACTIVE_TYPE						= 33000001,//스킬 발동 성공 시 확률
	MAIN_HAVANA_TYPE						= 33000002,//스킬 발동 성공 시 확률
	
	MASTER_ACTIVE_TYPE						= 33000003,//스킬 발동 성공 시 확률
	MAIN_ACTIVE_VALUE						= 33000004,
	MAIN_HAVANA_VALUE						= 33000005,
    MASTER_ACTIVE_VALUE						= 33000006,
    MASTER_SOCIAL_TYPE                      = 33000007,//로얄 소셜력 17 확률
    MASTER_SOCIAL_VALUE                     = 33000008,
}
public enum eSkillCoolTimeLipLog_Property {
	TEMPLATE_INDEX,
	TIME,
	TOTAL_TIME,
	PERCENT,
	SOCIAL_UP,
	SOCIAL_UP_ADD,
	SOCIAL_INDEX,
	SOCIAL_VALUE,
}

public enum eSkillSoundSetting {
	/// <summary>
	/// Caps how many skill sounds can play at once per unit and per soldier.
	/// </summary>
	MAX_SKILL_SOUND_PLAY_UNIT			= 3, //캐릭터... 특정 유닛의 스킬이 최대 몇개가 나올 수 있는다.
	MAX_SKILL_SOUND_PLAY_SOLDIER		= 20, 
}
