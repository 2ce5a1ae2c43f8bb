using UnityEngine;

//CHA(Character) 캐릭터
//ITEM 착용장비
//R(Rate)률
//ACCOUNT_EXP 첫누적경험치
//CHARACTER_EXP 캐릭터 경험치
//CURRENT 현재 체력
//INCREASE 증가량
public enum   eGrowStatusType
{
	/// <summary>
	/// Values follow declaration order from 0 up to RUN_SPEED at 16. Inserting a member above
	/// ITEM_BASE_PER_CRI shifts every value before the first explicit one.
	/// </summary>
	LVL,										//LVL 레벨
	CURRENT_HP,									//CURRENT_HP 현재 체력
	SEARCH_RANGE,								//SEARCH_RANGE 시야
	ACCOUNT_EXP,								//ACCOUNT_EXP 계정 경험치
	CHARACTER_EXP,								//CHARACTER_EXP 캐릭터 경험치
	GOLD,										//GOLD 골드
	WALK_SPEED,									//WALK_SPEED 걷는속도
	CROWD_CONTROL,								//CROWD_CONTROL 군중 제어
	CHA_DAMAGE,									//CHA_DAMAGE 캐릭터 원본 공격력
	CHA_PER_DAMAGE_RANGE,						//CHA_PER_DAMAGE_RANGE 캐릭터 원본 공격력의 데미지 범위
	CHA_PER_EVADE,								//CHA_PER_EVADE 캐릭터 원본 회피률
	CHA_PER_CRITICAL,							//CHA_PER_CRITICAL 캐릭터 원본 크리확률
	CHA_PER_CRITICAL_DAMAGE,					//CHA_PER_CRITICAL_DAMAGE 캐릭터 원본 크리피해량
	CHA_DEFENSE,								//CHA_DEFENSE 캐릭터 원본 방어력
	CHA_HP,										//CHA_HP 캐릭터 원본 체력
	CHA_PER_ATK_SPEED,							//CHA_PER_ATK_SPEED 캐릭터 원본 공격속도
	RUN_SPEED,									//RUN_SPEED 달리는속도 (여러가지 판정때문에 분리)
	/// <summary>
	/// Explicitly set to 20, so values 17 to 19 belong to no member. Adding more than three members
	/// after RUN_SPEED would run into this value and duplicate it.
	/// </summary>
	ITEM_BASE_PER_CRI							= 20,   //ITEM_BASE_PER_CRI 착용장비 기본 크리확률
	ITEM_BASE_MAX_DAMAGE,						//ITEM_BASE_MAX_DAMAGE 착용장비 기본최대공격력
	ITEM_BASE_MIN_DAMAGE,
	ITEM_BASE_DAMAGE,							//ITEM_BASE_DAMAGE 착용장비 기본공격력
	ITEM_BASE_DEFENSE,							//ITEM_BASE_DEFENSE 착용장비 기본방어력
	ITEM_BASE_HP,								//ITEM_BASE_HP 착용장비 기본체력
	ITEM_BASE_PER_ATTACK_SPEED,					//ITEM_BASE_PER_ATTACK_SPEED 착용장비 기본공격속도
	ITEM_BASE_PER_CRITICAL_DAMAGE,				//ITEM_BASE_PER_CRITICAL_DAMAGE 착용장비 기본크리피해량
	ITEM_OPTION_DAMAGE,							//ITEM_OPTION_DAMAGE 착용장비 옵션0 공격력
	ITEM_OPTION_DEFENSE,						//ITEM_OPTION_DEFENSE 착용장비 옵션1 방어력
	ITEM_OPTION_HP,								//ITEM_OPTION_HP 착용장비 옵션2 체력
	ITEM_OPTION_DPS,							//ITEM_OPTION_DPS 착용장비 옵션3 공격력 변화량
	
	ITEM_OPTION_PER_MELEE_DEFENSE,
	ITEM_OPTION_PER_RANGE_DEFENSE,
	ITEM_OPTION_PER_ELITE_DEFENSE,
	ITEM_OPTION_PER_ELITE_DAMAGE,
	ITEM_OPTION_PER_NORMAL_DAMAGE,
	ITEM_OPTION_PER_NORMAL_DEFENSE,

	ITEM_OPTION_PER_EVADE,						//ITEM_OPTION_PER_EVADE 착용장비 회피률
	ITEM_OPTION_PER_ATTACK_SPEED,				//ITEM_OPTION_PER_ATTACK_SPEED 착용장비 공격속도
	ITEM_OPTION_PER_CRITICAL_DAMAGE,			//ITEM_OPTION_PER_CRITICAL_DAMAGE 착용장비 크리피해량
	ITEM_OPTION_PER_CRITICAL,					//ITEM_OPTION_PER_CRITICAL 착용장비 크리확률
	ITEM_OPTION_PER_PVP_DAMAGE,
	ITEM_OPTION_PER_PVP_DEFENSE,
	ITEM_OPTION_PER_COOLTIME,
	ITEM_OPTION_CRITICAL_RESIST,
	SKILL_DAMAGE,								//SKILL_DAMAGE 스킬 공격력
	SKILL_HEAL,									//SKILL_HEAL 스킬 체력회복량
	SKILL_DPS,									//SKILL_DPS 스킬 공격력 변화량
	SKILL_DEFENSE,								//SKILL_DEFENSE 스킬 방어력
	SKILL_HP,									//SKILL_HP 스킬 체력
	SKILL_PER_DAMAGE,							//SKILL_PER_DAMAGE 스킬 공격력 추가량
	SKILL_PER_HEAL_HP,							//SKILL_PER_HEAL_HP 스킬 체력회복량 추가량
	SKILL_PER_CHAIN_DAMAGE,
	SKILL_PER_PENETRATE,
	SKILL_PER_ACTIVE_DAMAGE,					//SKILL_PER_ACTIVE_DAMAGE 액티브 스킬 공격력제어 증가량
	SKILL_PER_ACTIVE_EFFECT_INCREASE_DAMAGE,	//SKILL_PER_ACTIVE_EFFECT_INCREASE_DAMAGE 액티브 스킬 효과 공격력 증가
	SKILL_PER_ACTIVE_EFFECT_DECREASE_DAMAGE,	//SKILL_PER_ACTIVE_EFFECT_DECREASE_DAMAGE 액티브 스킬 효과 공격력 감소
	SKILL_PER_ACTIVE_EFFECT_REDUCE_DAMAGE,

	SKILL_PER_ACTIVE_EFFECT_ATK_SPEED,			//SKILL_PER_ACTIVE_EFFECT_ATK_SPEED 액티브 스킬 효과 공격속도 증가
	SKILL_PER_ACTIVE_EFFECT_CRITICAL,			//SKILL_PER_ACTIVE_EFFECT_CRITICAL 액티브 스킬 효과 크리확률 증가
	SKILL_PER_ACTIVE_EFFECT_CRITICAL_DAMAGE,	//SKILL_PER_ACTIVE_EFFECT_CRITICAL_DAMAGE 액티브 스킬 효과 크리피해량 증가
	SKILL_PER_ACTIVE_EFFECT_EVADE,				//SKILL_PER_ACTIVE_EFFECT_EVADE 액티브 스킬 효과 회피률 증가
	SKILL_PER_ACTIVE_EFFECT_MOVE_SPEED,			//SKILL_PER_ACTIVE_EFFECT_MOVE_SPEED 액티브 스킬 효과 이동속도 증가
	SKILL_PER_ACTIVE_EFFECT_MAX_HP,				//SKILL_PER_ACTIVE_EFFECT_MAX_HP 액티브 스킬 효과 최대체력 증가
	SKILL_PER_PASSIVE_DAMAGE,					//SKILL_PER_PASSIVE_DAMAGE 패시브 스킬 공격력 증가
	SKILL_PER_PASSIVE_DEFENSE,					//SKILL_PER_PASSIVE_DEFENSE 패시브 스킬 방어력 증가
	
	SKILL_PER_PASSIVE_ATK_SPEED,				//SKILL_PER_PASSIVE_ATK_SPEED 패시브 스킬 공격 속도 증가
	SKILL_PER_PASSIVE_CRITICAL,					//SKILL_PER_PASSIVE_CRITICAL 패시브 스킬 크리확률 증가
	SKILL_PER_PASSIVE_CRITICAL_DAMAGE,			//SKILL_PER_PASSIVE_CRITICAL_DAMAGE 패시브 스킬 크리피해량 증가
	SKILL_PER_PASSIVE_EVADE,					//SKILL_PER_PASSIVE_EVADE 패시브 스킬 회피률 증가
	SKILL_PER_PASSIVE_MOVE_SPEED,				//SKILL_PER_PASSIVE_MOVE_SPEED 패시브 스킬 이동속도 증가
	SKILL_PER_PASSIVE_MAX_HP,					//SKILL_PER_PASSIVE_MAX_HP 패시브 스킬 최대체력 증가
	SKILL_PASSIVE_FIRE_DEFENSE,					//SKILL_PASSIVE_FIRE_DEFENSE 패시브 스킬 불 방어력 증가
	SKILL_PASSIVE_ICE_DEFENSE,					//SKILL_PASSIVE_ICE_DEFENSE 패시브 스킬 얼음 방어력 증가
	SKILL_PASSIVE_NATURE_DEFENSE,				//SKILL_PASSIVE_NATURE_DEFENSE 패시브 스킬 자연 방어력 증가
	
	SKILL_PASSIVE_FIRE_DAMAGE,					//SKILL_PASSIVE_FIRE_DAMAGE 패시브 스킬 불 공격력 증가
	SKILL_PASSIVE_ICE_DAMAGE,					//SKILL_PASSIVE_ICE_DAMAGE 패시브 스킬 얼음 공격력 증가
	SKILL_PASSIVE_NATURE_DAMAGE,				//SKILL_PASSIVE_NATURE_DAMAGE 패시브 스킬 자연 공격력 증가
	SKILL_PASSIVE_COOLTIME,						//SKILL_PASSIVE_COOLTIME 패시브  스킬 쿨타임 감소

	//////강화용 오라 100%, ()안에는 0까지 올라 감
	SKILL_CHA_PER_ENHANCE_HP,					//SKILL_CHA_PER_ENHANCE_HP (체력회복량 증가)
	SKILL_CHA_PER_ENHANCE_DAMAGE,				//SKILL_CHA_PER_ENHANCE_DAMAGE (공격력 증가)
	SKILL_CHA_PER_ENHANCE_DEFENSE,				//SKILL_CHA_PER_ENHANCE_DEFENSE (방어력 증가)
	
	/// <summary>
	/// The implicit count reaches exactly 83 here, so this explicit value adds no gap. Any member
	/// added above it would give two members the same number instead of shifting this one.
	/// </summary>
	ITEM_OPTION_PER_FIRE_DEFENSE				= 83,   //ITEM_OPTION_PER_FIRE_DEFENSE 착용장비 옵션0 불 방어력
	ITEM_OPTION_PER_ICE_DEFENSE,				//ITEM_OPTION_PER_ICE_DEFENSE 착용장비 옵션1 얼음 방어력
	ITEM_OPTION_PER_NATURE_DEFENSE,				//ITEM_OPTION_PER_NATURE_DEFENSE 착용장비 옵션2 자연 방어력
	
	//수급
	WEAPON_GATHER				                =86,
	ARMOR_GATHER,
	ACCESSORY_GATHER,

	RECOVERYHP_PER_SECOND,
	WAIT_RECOVERYHP_PER_SECOND,
	
	DIFFICULTY,                              //각종 대미지는 몬스터의 활동 범위의 난이도에 의존한다.
	
	//몬스터  또는 캐릭터 고유의 특성
	KNOCKBACK_RESISTANCE,                    //넉백 저항 %는 넉백·넉다운·손목 꼽기 공격·중량 0 개체에 적용 , 고정 값에는 적용불가. 이속 증가 정도에는 적용 가능, 계산식 , 원래 데미지 * ((100-%)/100) , %는 0~100 0 무제한 저항. 100 아예 저항 없음. 패시브 스킬이 아닌 캐릭터 고유 값.
	PULL_IMMUNE,                             //당겨짐 무시 %는 넉백·넉다운 타입에 적용. 계산식, 원래 데미지 * ((100-%)/100), %는 0~100 0 타입적용. 100 타입무시. 패시브 스킬이 아닌 캐릭터 고유 값

	CHA_TEAM_PROPERTY,                       //캐릭터 팀별 성향(아군/경계대상/적군/기타). 현재 정의되는 값은 아군, 적군, 몬스터, 경계대상



	///// 20131130 S스킬 tooltip 문제로 신규 추가------------------------------
	
	SKILL_PER_DEFENSE,//SKILL_PER_DEFENSE 스킬 방어력 증가
	SKILL_PER_HEAL_RATE,// 체력회복률 증가
	SKILL_PER_ACTIVE_DEFENSE,// Active중 증가 하는 방어력 데이터
	SKILL_MAXHP_PER_SHIELD,// Active중 증가하는 혜미 실드 데이터
	SKILL_VALUE_SHIELD,// 일정 데미지를 온 액티브 발동시 생기는 혜미 실드
	SKILL_PER_ACTIVE_DRAIN,// Active중 증가하는 데미지 피해 흡수 퍼센트
	SKILL_PER_PASSIVE_ATTACK_DRAIN,// 패시브 발동시 흡수중 광역일때
	SKILL_PER_PASSIVE_ATTACK_FIRE,// 패시브 발동시 흡수중 불속성 공격일때
	SKILL_PER_PASSIVE_ATTACK_ICE,// 패시브 발동시 흡수중 얼음속성 공격일때
	SKILL_PER_PASSIVE_ATTACK_POISON,// 패시브 발동시 흡수중 독일때
	SKILL_MAXHP_PER_SHIELD_PROPERTY,//최대체력 비례 보호막 속성(소속함), 최대 체력 비례 보호막 속성인 SKILL_MAXHP_PER_SHIELD, SKILL_MAXHP_PER_SHIELD 값으로 설정, Property는 의도에 벗어나는 개념 이나 보호막 중복 처리 알고리즘 개선 전 우선 Client 측에서 해결, Attrubte로 추후 바뀔 수 있음.

	SKILL_PASSIVE_ATTACK_COOLTIME,
	
	SKILL_PER_PASSIVE_CC_RESIST,//SKILL_PER_PASSIVE_CC_RESIST 패시브 군중 제어 저항
	SKILL_PER_PASSIVE_INCREASE_HEAL,//SKILL_PER_PASSIVE_INCREASE_HEAL 체력 회복량 증가(액티브/아이템 등에 의한 체력회복력을 증가시켜줌, Tooltip마다 표시 여부 다름)
	
	ITEM_OPTION_PER_NORMAL_ATTACK_DAMAGE,// 일반 공격의 데미지
	ITEM_OPTION_PER_SKILL_ATTACK_DAMAGE,// 스킬 공격의 데미지
	ITEM_OPTION_PER_ATTACK_DRAIN,// 피해 흡수
	ITEM_OPTION_PER_ATTACK_DRAIN_PROPERTY,// 피해 흡수 속성
	
	ITEM_OPTION_PER_COOLTIME_BYKILL,
	ITEM_OPTION_PER_DAMAGE_BYSKILL,
	ITEM_OPTION_PER_CC_RESIST,//군중 제어 저항
	
	ITEM_OPTION_PER_HP,//HP 상승
	ITEM_OPTION_PER_DEFENSE,//방어력 상승
	ITEM_OPTION_PER_DAMAGE,//데미지 상승
	
	//20131209
	SKILL_PER_PASSIVE_FIRE_RESIST,//패시브 스킬 불 저항 증가
	SKILL_PER_PASSIVE_ICE_RESIST,//패시브 스킬 얼음 저항 증가
	SKILL_PER_PASSIVE_POISON_RESIST,//패시브 스킬 독 저항 증가
	SKILL_PER_PASSIVE_STUN_RESIST,//패시브 스킬 기절 저항 증가
	SKILL_PER_PASSIVE_DOWN_RESIST,//패시브 스킬 넉백/넉다운 저항 증가

	//20131209
	ITEM_OPTION_PER_FIRE_RESIST,//불 저항 상승
	ITEM_OPTION_PER_ICE_RESIST,//얼음 저항 상승
	ITEM_OPTION_PER_POISON_RESIST,//독 저항 상승
	ITEM_OPTION_PER_STUN_RESIST,//기절 저항 상승
	ITEM_OPTION_PER_DOWN_RESIST,//넉백/넉다운 저항 상승

	// 제어기 데미지 퍼센트 업
	SKILL_PER_CC_DAMAGE,//제어기 데미지 퍼센트 업

	//액티브 방어력 비례 데이지 추가 데이터
	SKILL_PER_ACTIVE_DAMAGE_PER_DEF,//방어력에 비례하여 데미지 업

	//액티브 효과 회복량 감소
	SKILL_PER_ACTIVE_EFFECT_DECREASE_HEAL,//액티브 효과 회복량 감소

	//액티브 방어력 감소 퍼센트
	SKILL_PER_ACTIVE_DECREASE_DEFENSE,//액티브 적의 방어력 감소퍼센트.

	//장비 강화하기 보너스
	ENHANCE_PER_ATK,// 강화 단계에 따라서 본래 착용장비로 인해서 증가한 공격력을 퍼센티지로 계산하여 추가로 상승.
	ENHANCE_PER_DEF,// 강화 단계에 따라서 본래 착용장비로 인해서 증가한 방어력을 퍼센티지로 계산하여 추가로 상승.
	ENHANCE_PER_HP,// 강화 단계에 따라서 본래 착용장비로 인해서 증가한 체력을 퍼센티지로 계산하여 추가로 상승.

	//장비 강화 모드 특성
	HAVANA_OPTION_BUBBLE_PER_AUTO_SKILL_USE,		// 몬스터 사용시	몬스터를 일정시간 간격으로 기절
	HAVANA_OPTION_BUBBLE_PER_WAVE_CLEAR,			// 몬스터 웨이브 종료시	몬스터를 일정시간 간격으로 기절
	HAVANA_OPTION_BUBBLE_PER_MASTER_DIE,			// 마스터 사망시	마스터 액티브, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ATTACK_MISS,			// 몬스터 회피	마스터 액티브, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_CRI_ATTACK,			// 마스터 크리	몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_DIE,		// 엘리트 몬스터 또는 소환 오브젝트 사망	몬스터 1마리당 1초간 버블 충전 액션 포인트 기본 5/s, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_EVADE,// 	엘리트 보스 스킬 회피	몬스터 1마리당 1초간 버블 충전 액션 포인트 기본 5/s, 몬스터 액티브 발동
	HAVANA_OPTION_BUBBLE_PER_ELITE_BOSS_SKILL_CANCEL,// 	엘리트 보스 스킬 차단	몬스터 1마리당 1초간 버블 충전 액션 포인트 기본 5/s, 몬스터 액티브 발동

	//새로운 공식에 필요한 어트리 뷰트들 추가.
	SKILL_PER_HEAL_ATK,// 회복력 공격력 계수
	SKILL_PER_PASSIVE_ENHANCE_ATK,// 패시브 계산 값 때문에 분리
	
	SKILL_PER_PASSIVE_COMMON_DAMAGE,// 패시브 일반 데미지
	SKILL_PER_PASSIVE_SKILL_DAMAGE, // 패시브 스킬 데미지
	
	ITEM_OPTION_PER_COMMON_DAMAGE, // 일반 데미지 아이템
	ITEM_OPTION_PER_SKILL_DAMAGE,  // 스킬 데미지 아이템
	
	SKILL_PER_PASSIVE_ELITE_DAMAGE,     // 패시브 엘리트에게 가하는 데미지 상승
	SKILL_PER_PASSIVE_MELEE_DEFENSE,    // 패시브 근접 공격에 받는 피해량 감소
	SKILL_PER_PASSIVE_RANGE_DEFENSE,    // 패시브 원거리 공격에 받는 피해량 감소
	SKILL_PER_PASSIVE_ELITE_DEFENSE,    // 패시브 엘리트에게 받는 피해량 감소

	//20140106 Passive
	ITEM_BASE_PER_ATTACK_DRAIN,// 공격시 체력 흡수량
	ITEM_BASE_PER_HP_RECOVERY,// 체력 회복
	
	SKILL_PER_PASSIVE_HP_RECOVERY, // 체력회복 증가량
	
	ITEM_OPTION_PER_DECREASE_DAMAGE,
	SKILL_PER_PASSIVE_DECREASE_DAMAGE,

	ITEM_OPTION_PER_CURSE_RESIST,
	SKILL_PER_PASSIVE_CURSE_RESIST,

	ITEM_OPTION_PER_SILENCE_RESIST,
	SKILL_PER_PASSIVE_SILENCE_RESIST,

	SKILL_PER_ACTIVE_DEBUFF_CANCEL,
	SKILL_PER_ACTIVE_BUFF_CANCEL,

	SKILL_PER_PASSIVE_ENHANCE_DEFENSE,
	SKILL_PER_PASSIVE_ENHANCE_HP,

	ITEM_OPTION_PER_BONDAGE_RESIST,
	SKILL_PER_PASSIVE_BONDAGE_RESIST,

	FIRE_ATTACK_DECREASE_FACTOR,
	ICE_SPEED_DECREASE_FACTOR,
	NATURE_DEFENSE_DECREASE_FACTOR,

	//20140127
	REVIVAL_PER_HP,

	//20140304
	SKILL_PER_PASSIVE_COOLTIME_REDUCE ,              //액티브 스킬 쿨타임 감소

	//20140415
	SKILL_ACTIVE_SUMMON_OBJECT,


	PART_RANK_ENHANCE_PER_ATK, /// 떼어 놓은 접두 데일때 한 fiel 당의 강화 데미지 증가량 . 20140607

	PART_RANK_ENHANCE_PER_DEF,
	PART_RANK_ENHANCE_PER_HP,

	AWAKENING_ENHANCE_PER_ATK, 
	AWAKENING_ENHANCE_PER_DEF,
	AWAKENING_ENHANCE_PER_HP,


	DESTINY_ENHANCE_PER_ATK,
	DESTINY_ENHANCE_PER_DEF,
	DESTINY_ENHANCE_PER_HP,

	/// <summary>
	/// The value is in units of 1/10000. Example: max HP 5000 with a value of 500 caps healing at
	/// 5000 * 500 / 10000 = 250.
	/// </summary>
	BUFF_CHARACTERHP_PER_HEAL, // 해바라기 회복, 회복율 5초당 증가 , 20140623 , 최대회복 제한량까지 , 최대회복제한량 = 케릭터 최대 HP * 해바라기 증가량(BUFF_CHARACTERHP_PER_HEAL)/10000

	//20150313 추가 스킬
	
	SKILL_PER_PASSIVE_ADD_DAMAGE_NORMAL_ATTACK_BY_STATE,  //상태 이상인 몬스터에게 일반 공격시 추가 데미지
	SKILL_PER_PASSIVE_DRAIN_BY_MONSTER_KILL_ONLYOWNER,    //몬스터 킬시 지정 비율 만큼 캐릭터의 Max HP  회복
	
	/// <summary>
	/// This is one past the last value, not the number of members, because 17 to 19 are unused.
	/// Keep it last so it still bounds every stat index.
	/// </summary>
	StatusTypeCount
}
