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
