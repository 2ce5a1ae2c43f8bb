using System;

using SimpleJSON;
using UnityEngine;


////////////////////////////////////////////////////////////////////////////

public enum SortingDirection
{
    /// <summary>
    /// The values are signs. Multiplying a comparison result by (int)Ascending keeps the order, and
    /// multiplying by (int)Descending flips it. Invalid is 0 and would make every pair compare
    /// equal.
    /// </summary>
    Invalid = 0,
    Ascending = 1,
    Descending = -1
};

public enum ShortCutDataType
{
    ITEM_SHORTCUT_TABLE = 0,
    TUTORIAL_SHORTCUT_TABLE,
    ACHIEVEMENT_SHORTCUT_TABLE,
    CONTENTS_TABLE,
};

/// <summary>
/// Members are numbered by position from 0. Inserting a sound shifts the value of every sound after
/// it.
/// </summary>
public enum UI_Sound_KeyName
{
    Equipment_Put_On = 0,
    Equipment_Wear_Off,
    Character_Master_Skill_Level_Up,
    Item_Sell,
    Item_Use_Exp_Potion,
    Summon_Open_CommonCard,
    Summon_Open_RareCard,
    System_Success,
    Character_Hero_Skill_Up,
    Character_Hero_Skill_Down,
    Character_Hero_Skill_Save,
    Post_Get_All_Open_Each,
    Post_Get_All_Open_Finish,
    Character_Level_Up,
    Content_Clear_Get_Star,
    SE_UI_SUMMON_11_LOWCARD_a_v1,
    SE_UI_SUMMON_12_MIDDLECARD_a_v1,
    SE_UI_SUMMON_13_HIGHCARD_a_v1,
    Kei_Cloth_Change,
    Irene_Cloth_Change,
    Leah_Cloth_Change,
    Content_Clear_Get_Money_Count,
    Equipment_Level_UP_NO_CHANGE,
    Equipment_Level_UP_NO_CHANGE_ING,
    Content_Clear_Get_First_Clear_Item,
    SE_UI_SUMMON_8_CARDOPENANDBRIGHT_a_v1,
    SE_UI_SUMMON_10_RIBBONGETPLACE_a_v1,
    Secret_Shop_Card_Get_Place,
    Secret_Shop_Card_Open,
};

public enum TestState
{
    NotStarted = 0,
    Doing,
    Done,
};

public enum TestResult
{
    NotFinished = 0,
    Succeed,
    Failed,
    Error,
};

//////////////////////////////////////////////////////////////////////////

// 인게임 캐싱 메모리 이미지 로직 알파치환 색상 테이블
[System.Serializable]
public struct StageInfoColor
{
    /// <summary>
    /// [System.Serializable] lets Unity serialize this struct inside serialized fields and arrays.
    /// Because it is a struct it is copied on assignment, so changing a copy leaves the stored
    /// element as it was.
    /// </summary>
    public GameObject m_EffectObject;
    public Color m_Color;
}

public enum PromotionStartType_Key
{
    PROMOTION_START_NONE = 0,                   // 값 없음
    PROMOTION_START_UI_OPEN,                    // UI가 시작되었을때
    PROMOTION_START_LEVELUP,                    // 레벨업 이후
    PROMOTION_START_CONDITION,                  // 프로모션 특정 조건 충족시점
}

/// <summary>
/// 띄우는 컴포넌트 종류
/// </summary>
public enum Pop_Component_Types
    {
    /// <summary>
    /// There are no explicit values: Testing_Prefab_1 is 0 and DrinkInfo_Prefab is 12. Inserting a
    /// member shifts every later one, including the indexed variants at 9 and 10.
    /// </summary>
    Testing_Prefab_1,        // Example Attack Speed & Gold Component Popup
    Testing_Prefab_2,        // Example Cooldown Component Popup
    ActiveSkill_Prefab,      // Hero Active Skill Component Popup
    SelfSkill_Prefab,        // Hero Self State, Self Skill Component Popup
    TroopPassives_Prefab,    // Hero Troop Passives Skill Component Popup
    Testing_Prefab_3,        // Example External JSON On the fly generation Component Popup
    LogInRewardItems,        // LogIn Reward / Gift Item Rewards Popup
    NPC_Girl,                // Gigi NPC Common Popup Component
    LogInRewardDescription,  // LogIn Reward / Gift Item descriptions Component Popup
    SelfSkill_Indexed_Prefab,// Hero Self State, Self Index Skill Component Popup
    TroopPassives_Indexed_Prefab,// Hero Self State, Self Index Skill Component Popup
    SimpleItemTip_Prefab, //아이템 툴팁
    DrinkInfo_Prefab,               // Drink Info 
}

public enum WEB_SERVER_TYPE
{
    WEB_TYPE_API_SERVER,
    WEB_TYPE_RECEIPT_SERVER,
}

public enum WEB_SERVER_ENUM
{
    CDNAddress = 0,
    LobbyAddress,
    OptionKey,
};

//WORLDBOSS 서버에서 정의되어있는 상태값 bold
public enum WorldBossServerState
{
    /// <summary>
    /// NONE is 0 and is the default. The states that follow are consecutive, so comparing values
    /// follows the listed order from NOT_OPEN to CALCULATE_END.
    /// </summary>
    WORLDBOSS_STATE_NONE = 0,
    WORLDBOSS_STATE_NOT_OPEN,
    WORLDBOSS_STATE_OPEN,
    WORLDBOSS_STATE_CLOSE,
    WORLDBOSS_STATE_CALCULATE_DELAY,
    WORLDBOSS_STATE_CALCULATE_START,
    WORLDBOSS_STATE_CALCULATE_END,
}

public enum WorldBossTableKey
{
    WORLDBOSS_UI_INFO = 0,                  //월드보스 UI에 대한 설정값 테이블명
    WORLD_BOSS_WAVE_REWARD = 1,             //월드보스 주차별 보상 테이블명 (보상 미리보기에 사용함)
    WORLDBOSS_INFINITE_INFO = 2,            //월드보스 InfiniteMode BG에 대한 설정값 테이블명
}

public enum SUB_TYPE
{
    SUB_TYPE_ATTACK_ONE = 0,
    SUB_TYPE_ATTACK_TWO = 1,
    SUB_TYPE_SUPPORT_ONE = 2,
    SUB_TYPE_SUPPORT_TWO = 3,
}

public enum SWITCH_TYPE
{
    SWITCH_OFF = 0,
    SWITCH_ON = 1,
}

public enum OperateType   //운영공지 종류
{
    None = 0,
    Notice = 1,    //서버 공지
    Kick_User = 2,    //강제 종료
    HotTime = 3,    //핫타임
    PushEvent = 4,    //푸쉬 이벤트
}

public enum eAccountMarketType
{
    /// <summary>
    /// None is 0, so a default value names no market.
    /// </summary>
    None = 0,
    googlePlay = 1,
    appStore = 2,
    kakaogameShop = 3,
    oneStore = 4,
}

public enum eApplyCountType
{
    E_APPLY_COUNT_TYPE_ADD = 0,
    E_APPLY_COUNT_TYPE_MAX,
    E_APPLY_COUNT_TYPE_ADD_AND_AUTO_LEVEL_UP,
    E_APPLY_COUNT_TYPE_MAX_AND_AUTO_LEVEL_UP,
};

/// <summary>
/// These share member names with eAggroConditionSubType but not numbers. TIME is 2 here and 0
/// there, so casting one enum to the other through int changes the meaning.
/// </summary>
public enum eAggroConditionType
{
    TIME_AND_ATTACKCOUNT = 0,
    TIME_OR_ATTACKCOUNT,
    TIME,
    ATTACKCOUNT,
};

public enum eAggroConditionSubType
{
    TIME = 0,
    ATTACKCOUNT,
};

public enum eAggroCalcType
{
    FIRST = 0,
    SECOND,
};


public enum eAggroType{
	NONE = 0,
	MON_DEFENCE,
	MON_ATTACK,
	MON_RANGE,
	MON_SUPPORT,
	MON_ELEIT_DEFENCE,
	MON_ELEIT_ATTACK,
	MON_ELEIT_RANGE,
	MON_ELEIT_SUPPORT,
    MON_BOSS,
	MASTER_DEFENCE,
	MASTER_ATTACK,
	MASTER_RANGE,
	MASTER_SUPPORT,
	PC_KNIGHT,
	PC_ARCHER,
	PC_MAGE,
};




public enum eActorPropertyType
{
	E_ACTOR_PROPERTY_TYPE_FLOAT = 0,
	E_ACTOR_PROPERTY_TYPE_INT,
	E_ACTOR_PROPERTY_TYPE_COLOR,
};

public enum eActorUVLoopType
{
    E_ACTOR_UV_LOOP_NONE = 0,
    E_ACTOR_UV_LOOP_RESET_SAVE_VALUE,
    E_ACTOR_UV_LOOP_RESET_RAND_VALUE,
    E_ACTOR_UV_LOOP_CONTINUE_SAVE_VALUE,
    E_ACTOR_UV_LOOP_CONTINUE_RAND_VALUE,
};

/// <summary>
/// Numbering starts at 1, so a default value of 0 is not an announce type.
/// </summary>
public enum eAnnounceType
{
    ANNOUNCE_TYPE_ITEM_RANKUP = 1,
    ANNOUNCE_TYPE_ITEM_SUMMON = 2,
    ANNOUNCE_TYPE_ITEM_ENHANCE = 3,
    ANNOUNCE_TYPE_MASTER_EVOLUTION = 4,
    ANNOUNCE_TYPE_MASTER_AWAKENING = 5,
    ANNOUNCE_TYPE_RECENTLY_CHATTING = 6,
}

/// <summary>
/// Values are explicit and grouped in bands: 1000s daily, 2000s boss, 3000s custom, 4000s tower,
/// 5000s world boss, and 10000 and up for network, story and movie. A member added without an
/// initializer takes the previous value plus one, so after E_AI_TYPE_SUMMON it would be 3008. Give
/// each new member its own number.
/// </summary>
public enum eAIType
{
    E_AI_TYPE_NONE = 0,
    E_AI_TYPE_DEFAULT = 1,
    E_AI_TYPE_MAIN_CHARACTER = 2,
    E_AI_TYPE_MAIN_CHARACTER_AUTO = 3,
    E_AI_TYPE_RUSH = 4,
    E_AI_TYPE_SKILL_TOOL = 5,
    E_AI_TYPE_ANIMATION_TOOL = 6,

    E_AI_TYPE_SUB_CHARACTER = 7,

    E_AI_TYPE_WB_CRAYON = 8,

    E_AI_TYPE_MAIN_CHARACTER_PVP_KEI = 9,
    E_AI_TYPE_MAIN_CHARACTER_PVP_IRENE = 10,
    E_AI_TYPE_MAIN_CHARACTER_PVP_LEAH = 11,

    E_AI_TYPE_MAIN_CORPS_PVP = 12,//코어스 사령관 아군 AI 
    E_AI_TYPE_SUB_CORPS_PVP = 13,//코어스 부하 아군 AI 

    E_AI_TYPE_CREATE_MAIN = 14,

    E_AI_TYPE_MAIN_CHARACTER_CONTENTS = 15,

    /// <summary>
    /// This sits at 100, separate from E_AI_TYPE_DAILY_AI_1 to _5 at 1000 to 1004. All six remain
    /// distinct members.
    /// </summary>
    E_AI_TYPE_DAILY_AI_TEMPLATE = 100, // 기존 5개의 일일던전 AI를 하나의 Type으로 묶어서 사용.

    E_AI_TYPE_GOBLIN_AI = 300, //300번으로 시작 APC AI 1,2,3


    //////////////////////////////////////////////////////////////////////////
    E_AI_TYPE_DAILY_AI_1 = 1000,
    E_AI_TYPE_DAILY_AI_2 = 1001,
    E_AI_TYPE_DAILY_AI_3 = 1002,
    E_AI_TYPE_DAILY_AI_4 = 1003,
    E_AI_TYPE_DAILY_AI_5 = 1004,

    E_AI_TYPE_StageBoss_AI_1 = 2000,
    E_AI_TYPE_GOLD_BOSS_AI = 2001,

    //Custom AI Move below
    E_AI_TYPE_SUB_CUSTOM_BASE = 3000,
    E_AI_TYPE_SUB_CUSTOM_HEAL = 3001,
    E_AI_TYPE_SUB_CUSTOM_ONCEHEAL = 3002,
    E_AI_TYPE_SUB_CUSTOM_ENCOUNTERMELEE = 3003,
    E_AI_TYPE_SUB_CUSTOM_CUREMAINSTUN = 3004,
    E_AI_TYPE_SUB_CUSTOM_MAINSTATECASTING = 3005,
    E_AI_TYPE_CATAPULT = 3006,
    E_AI_TYPE_SUMMON = 3007,

    // 탑소속 설정값
    E_AI_TYPE_TOWER = 4000,
    E_AI_TYPE_SIEGE = 4001,
    E_AI_TYPE_SUICIDE = 4002,
    E_AI_TYPE_DEFENCETOWER = 4003,
    E_AI_TYPE_WEEKLY_WORLDBOSS_SKILL_HELPER = 4004,

	//월드보스 AI 설정 값
	E_AI_TYPE_WB_NORMAL_MODE_CRAYON = 5000,
	E_AI_TYPE_WB_INFINITY_MODE_CRAYON = 5001,
  
    //Custom AI Move above

    E_AI_TYPE_NETWORK = 10000,

    // 시나리오 생성시 설정한 구간에 선택하는 ai
    E_AI_TYPE_STORY = 10001,

    // 동작을 수행하는 동안 ai의 플래그를 변경하는 용도로 사용되는 strMovieActor가 사용하는 ai
    E_AI_TYPE_MOIVIE_ACTOR = 10002,
};

public enum eAI_ThrowEventType
{
    E_THROW_REVIVE_SET_POSITION = 0,
    E_THROW_AI_ENABLE = 1,
    E_THROW_SET_DIE_TYPE = 2,
};

/// <summary>
/// ENABLE is 0, so a zero-initialised field means auto search is on.
/// </summary>
public enum eAIAutoSearchEnemyType
{
    E_AI_AUTO_SEARCH_ENEMY_ENABLE = 0,
    E_AI_AUTO_SEARCH_ENEMY_DISABLE = 1,
};

/// <summary>
/// DISABLE is 0, so auto stays off until it is set.
/// </summary>
public enum eAIAutoType
{
    E_AI_AUTO_DISABLE = 0,
    E_AI_AUTO_ENABLE = 1,
    E_AI_AUTO_ENABLE_JOYSTICK = 2,
};

/// <summary>
/// ENABLE is 0, so a default value means fully enabled. Numerically, ALL_DISABLE (3) equals
/// MOVE_DISABLE | SKILL_DISABLE (1 | 2), and ARENA is 4.
/// </summary>
public enum eAIControlModeType
{
    E_AI_CONTROL_ENABLE = 0,
    E_AI_CONTROL_MOVE_DISABLE = 1,  // 이동 불가
    E_AI_CONTROL_SKILL_DISABLE = 2, // 스킬공격 불가
    E_AI_CONTROL_ALL_DISABLE = 3,   // 스킬공격/이동 불가
    E_AI_CONTROL_ARENA = 4,   // 아레나 불가
};
public enum eAIMoveToSkill
{
    E_AI_MOVE_NONE = 0,
    E_AI_MOVE_MOUSEPOS,
};

public enum eAISpecialModeType
{
    E_AI_SPECIAL_MODE_NONE = 0,
    E_AI_SPECIAL_MODE_START,
    E_AI_SPECIAL_MODE_BEGIN_SKILL,
    E_AI_SPECIAL_MODE_ATTACK_SKILL,
    E_AI_SPECIAL_MODE_END_SKILL,
};

/// <summary>
/// E_AI_STATUS_MAX is 16, the count of the statuses above it. New statuses go before it so that it
/// stays a count.
/// </summary>
public enum eAIStatus
{
    E_AI_STATUS_NONE = 0,
    E_AI_STATUS_IDLE,
    E_AI_STATUS_ATTACK,
    E_AI_STATUS_MOVE,
    E_AI_STATUS_PATROL,
    E_AI_STATUS_TURNBACK,
    E_AI_STATUS_SKILL,
    E_AI_STATUS_DIE,
    E_AI_STATUS_SOCIAL,
    E_AI_STATUS_CROWD_CONTROL,
    E_AI_STATUS_REST,
    E_AI_STATUS_SPAWN,
    E_AI_STATUS_WIN,
    E_AI_STATUS_EVENT_MOVIE,
    E_AI_STATUS_INTRO,
    E_AI_STATUS_OUTRO,
    E_AI_STATUS_MAX
};

public enum eAIVehicleMoveType
{
    E_AI_VEHICLE_MOVE_DISABLE,
    E_AI_VEHICLE_MOVE_ENABLE,
};

public enum eAiStateType
{
    E_AI_STATE_TYPE_NONE = 0,
    E_AI_STATE_TYPE_DIE,
    E_AI_STATE_TYPE_CROWD,
};



/// <summary>
/// Members are numbered by position from 0, and Etc is 17. Inserting a member shifts every later
/// column. EventDate to HeroLevel (0 to 6) have the same numbers in eBillingLogColumn and
/// eChallengeLogColumn.
/// </summary>
public enum eArenaLogColumn
{
    EventDate = 0,
    LogType,
    PlayerKey,
    NickName,
    AccLevel,
    HeroName,
    HeroLevel,
    UseATicket,
    AfterATicket,
    Result,
    Win,
    Lose,
    ChangeArenaPoint,
    AfterArenaPoint,
    GetACrystal,
    AfterACrystal,
    TargetNickName,
    Etc,
};

/// <summary>
/// Numbering starts at 1 and ArenaEnd is 2. A zero-initialised field holds 0, which names no
/// member.
/// </summary>
public enum eArenaLogType
{
    ArenaStart = 1,
    ArenaEnd,
};


public enum eArenaBattleAttackType
{
    NONE = 0,
    ATTACK,
    REVENGE,
};
public enum eArenaBattleResult
{
    NONE = 0,
    SUCCESS,
    FAILED,
    NOT_REVANGEABLE,
}
public enum eArenaHistoryType
{
    NONE = 0,
    ATTACK,
    DEFENCE,
    REVENGE,
}

public enum eArenaRankingDataProperty
{
    ARENA_GRADE = 0,
    TYPE,
    RANK_LIMIT,
    SCORE_LIMIT,
    RESET_SCORE,
    POST_ID,
};

public enum eArenaScoreProperty
{
    ARENA_GRADE =0,
    LEAGUE_EMBLEM_IMAGE,
    LEAGUE_FLAG_IMAGE,
    LEAGUE_NAME,
    LEAGUE_TIER_NAME,

};

/// <summary>
/// Count is 4, the number of tabs listed before it. A new tab goes above Count.
/// </summary>
public enum eArenaSelectTabType
{
    eSelectTab_BattleList = 0,
    eSelectTab_BattleHistoryList,
    eSelectTab_RewardList,
    eSelectTab_RankingList,
    
    Count
};

public enum eArenaTeamType
{
    ATTACK =0,
    DEFENCE
};

/////////////////////////////////////////////////////////////////////////
/// <summary>
/// 어택 판정
/// </summary>
public enum eAttackSuccessCheck
{
    SUCCESS = 0,
    MISS,
    DIS_ADVAMTAGE
};

/// <summary>
/// 크리티컬 판정
/// </summary>
public enum eAttackDamageTypeCheck
{
    NORMAL = 0, // 일반
    CRITICAL,   // 크리티컬
    ADVANTAGE,     // 속성
};


public enum eAutoEquipSortType
{
    E_AUTO_EQUIP_SORT_TYPE_DPS = 0,
    E_AUTO_EQUIP_SORT_TYPE_ATTACK,
    E_AUTO_EQUIP_SORT_TYPE_DEFFENCE,
    E_AUTO_EQUIP_SORT_TYPE_BATTLE,
    E_AUTO_EQUIP_SORT_TYPE_WEAPON,
    E_AUTO_EQUIP_SORT_TYPE_BODY,
    E_AUTO_EQUIP_SORT_TYPE_HEAD,
    E_AUTO_EQUIP_SORT_TYPE_PARTS,
    E_AUTO_EQUIP_SORT_TYPE_RING,
    E_AUTO_EQUIP_SORT_TYPE_NECK,
    E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE,
};

/// <summary>
/// 스킬 칸 중에 auto대상 분류
/// </summary>
public enum eAutoSkillGridType
{
    SKILL_HERO = 0,
    SKILL_MASTER,
};


/// <summary>
/// PAUSE is 0 and is the value of a zero-initialised field.
/// </summary>
public enum eAutoUIPauseMode
{
    PAUSE = 0,
    NO_PAUSE,
};



/////////////////////////////////////////////////////////////////////////
public enum eAssetLoadStatus
{
    NONE = 0,
    ING,
    LOADED,
    FAILED,
}

public enum eAttackType
{
    NORMAL = 0,
    SKILL = 1,
};



public enum eBalloonType
{
    E_BALLOON_TYPE_NONE = 0,
    E_BALLOON_TYPE_ACTIVE_SKILL,
    E_BALLOON_TYPE_SOCIAL_SKILL,
};


public enum eBannerType
{
    NONE = 0,
    LOBBY_TOPRIGHT = 1,
    SHOP_SLIDE,
}



public enum eBaseObjectState
{
    E_OBJECT_STATE_ACTIVE = 0,
    E_OBJECT_STATE_DEACTIVE,
    E_OBJECT_STATE_RUSH,
    E_OBJECT_STATE_SPECIAL_RUSH,
    E_OBJECT_STATE_DIE,
};






public enum eBattleTutorialInitProperty
{
    GRADE = 0,
    EPISODE,
    STAGE,
    MAIN_LEVEL,
    SUB_TREE_INDEX,
    SUB_LEVEL,
    SUB_RANK,
};

public enum eBattleTutorialMainCharacterProperty
{
    MAIN_ITEM_LIST = 0,
    MAIN_SKILL_LIST,
};

public enum eBattleTutorialMonsterControlType
{
    E_MONSTER_STATE_ALL_DIE = 0,
    // 몬스터(PC도 포함) 전체 죽이기
};

public enum eBattleTutorialPlayType
{
    E_BATTLE_TUTORIAL_PLAY_AUTO = 0,
    E_BATTLE_TUTORIAL_PLAY_CALL,
    E_BATTLE_TUTORIAL_PLAY_TIME,
};

public enum eBattleTutorialStateType
{
    E_BATTLE_TUTORIAL_NONE = 0,
    E_BATTLE_TUTORIAL_STORY,
    E_BATTLE_TUTORIAL_CHARACTER_MOVE,
    E_BATTLE_TUTORIAL_ENEMY_ATK,
    E_BATTLE_TUTORIAL_MAIN_SKILL_CONTROL,
    E_BATTLE_TUTORIAL_MASTER_SKILL_CONTROL,
    E_BATTLE_TUTORIAL_MONSTER_CONTROL,
    E_BATTLE_TUTORIAL_MONSTER_SKILL_CONTROL,
    E_BATTLE_TUTORIAL_SYSTEM_CONTROL,
    E_BATTLE_TUTORIAL_CHARACTER_PAUSE,
    E_BATTLE_TUTORIAL_END,
};

public enum eBehaviour
{
    NONE = 0,
    SKILL_ANI,
    ANI,
    MOVE,
    ROTATION,
    CHATTING,
    EMOTICON,
    SPAWN,
    DELAY_TIME,
    CAMERA_TRIGGER,
    FADE,
    ACTION_DELAYTIME,
    OBJECT_TRIGGER,
    CAMERA_ACTION,
};

/// <summary>
/// Members are numbered by position from 0, and Etc is 12. Inserting a member shifts every column
/// after it.
/// </summary>
public enum eBillingLogColumn
{
    EventDate = 0,
    LogType,
    PlayerKey,
    NickName,
    AccLevel,
    HeroName,
    HeroLevel,
    PurchaseDate,
    Store,
    OrderID,
    Product,
    Price,
    Etc,
};

/// <summary>
/// The stores are 10 and 20 with no zero member, so a default value names no store.
/// </summary>
public enum eBillingLogStore
{
    IOS = 10,
    AOS = 20,
};

/// <summary>
/// The only member is 1. default(eBillingLogType) is 0 and names nothing.
/// </summary>
public enum eBillingLogType
{
    Purchase = 1,
};


/// <summary>
/// BOARD_COUNT is 28, one past the last board type, and the count includes E_BOARD_TYPE_NONE. Add
/// new types above it to keep it the count.
/// </summary>
public enum eBoardType
{
    E_BOARD_TYPE_NONE = 0,
    E_BOARD_TYPE_HP,
    E_BOARD_TYPE_MAIN_HP,			// 메인 캐릭터만 조건텍스트 보이도록!
    E_BOARD_TYPE_SUB_HP,			// 부하만 조건텍스트 보이도록!
    E_BOARD_TYPE_DAMAGE,            // 데미지
    E_BOARD_TYPE_CRITICAL_DAMAGE,   // 크리티컬데미지
   	E_BOARD_TYPE_GOLD_REWARD,		// 보상
   	E_BOARD_TYPE_EVADE,				// 회피
   	E_BOARD_TYPE_FAILED,            // 실패
    E_BOARD_TYPE_SKILL_NAME,        // 스킬 이름
    E_BOARD_TYPE_RUSH_TEXT,         // 특수돌진 텍스트
   	E_BOARD_TYPE_STUN_TEXT,			// 기절텍스트
	E_BOARD_TYPE_INVINCIBLE_TEXT,	// 무적텍스트
    E_BOARD_TYPE_CUSTOM_TEXT,       // Use this to type in your custom strings

    E_BOARD_TYPE_HEAL,              // Include HEAL text Code for Combat
    E_BOARD_TYPE_QUICK_MENU,        // 퀵메뉴
    E_BOARD_TYPE_GET_COIN,          // 코인 획득 연출
    E_BOARD_TYPE_MAKE_CHARACTER,    // 부하 수급   
    E_BOARD_TYPE_SELF_DAMAGE,       // 혼잣말 데미지

    E_BOARD_TYPE_SELF_CRITICAL_DAMAGE,// 혼잣말 크리티컬 데미지
    E_BOARD_TYPE_CONCEN_ATTACK,     // 격전시 아군공격시
    E_BOARD_TYPE_MONSTER_MARKING,   // 몬스터 타겟 마킹
    E_BOARD_TYPE_SOCIALSKILL_BUTTON,// 소셜 팀원 스킬 사용 버튼
    E_BOARD_TYPE_SOCIALSKILL_CHAT,  // 소셜 스킬 채팅 보드

    E_BOARD_TYPE_CUSTOM_ICON,       // Use this to type in your custom Icon string

    E_BOARD_TYPE_MOVIE_CHATTING,        // 무비 채팅풍선
    E_BOARD_TYPE_MOVIE_EMOTICON,        // 무비 이모티콘
    E_BOARD_TYPE_SKILL_CANCEL,          // 스킬 캔슬

    BOARD_COUNT
};

/// <summary>
/// There are no explicit values, so members are numbered by position from 0. Inserting a member
/// renumbers every later entry, including the movie entries at the end.
/// </summary>
public enum eBoardDataType
{
    E_BOARD_DATA_SET_TARGET_TRANSFORM = 0,
    E_BOARD_DATA_SET_TARGET_POSITION,
    E_BOARD_DATA_SET_DELAY_TIME,
    E_BOARD_DATA_SET_MAX_HP,
    E_BOARD_DATA_SET_CURRENT_HP,
    E_BOARD_DATA_SET_CHAR_PROPERTY,   
    E_BOARD_DATA_SET_HPBOARD_SET_TYPE,
    E_BOARD_DATA_SET_SKILL_BUFF,
    E_BOARD_DATA_REMOVE_SKILL_BUFF,
    E_BOARD_DATA_SET_DAMAGE,
    E_BOARD_DATA_SET_DAMAGE_COLOR,
    E_BOARD_DATA_SET_DAMAGE_SIZE,
    E_BOARD_DATA_SET_DAMAGE_STATE,
    E_BOARD_DATA_SET_REWARD_COUNT,
    E_BOARD_DATA_SET_NAME,
    E_BOARD_DATA_SET_LEVEL,
    E_BOARD_DATA_SET_REINFORCE,

    E_BOARD_DATA_SET_NAME_SUB_LOBBY_SPAWN,


    E_BOARD_DATA_SET_CUSTOM_PREFAB_NAME,    // Use this to type in your custom strings
    E_BOARD_DATA_SET_CUSTOM_PREFAB_OBJECT,    // Use this to type in your custom strings   

    E_BOARD_DATA_SET_HEAL,                  // Heal Text in Combat
    E_BOARD_DATA_SET_MAIN_CHARACTER,        // 메인 캐릭터인지.
    E_BOARD_DATA_SET_QUICK_MENU_FLIP,       // 퀵 메뉴 방향 돌려 세우기.
    E_BOARD_DATA_SET_QUICK_MENU_CALLBACK_TARGET,        // 퀵 메뉴 선택 Callback 형식으로 할 때. 타겟 오브젝트 보관하기
    E_BOARD_DATA_SET_GET_COIN_COUNT,        // 코인 획득 개수.
    E_BOARD_DATA_SET_MAKE_CHARACTER_TREE_INDEX, // 캐릭터 수급 Tree Index.
    E_BOARD_DATA_SET_MAKE_CHARACTER_LOBBY_SPAWN,// 캐릭터 수급 재화 획득.
    E_BOARD_DATA_SET_ARROW_SUB_LOBBY_SPAWN,     // 로비 완드 캐릭터 화살표 붙이기.
    E_BOARD_DATA_SET_MARKING_PLAYER,        // 보드를 플레이어를 따라가도록
    E_BOARD_DATA_SET_MARKING_MONSTER,       // 보드를 몬스터를 따라가도록
    E_BOARD_DATA_SET_SOCIAL_BUTTON,         // 소셜 버튼에 붙은 보드의 경우. 캐릭터 전부 보여주기
    E_BOARD_DATA_SET_SOCIAL_SKILL_TARGET,   // 쌍방향 소셜 버튼의 경우에는 전체 캐릭터 보여주기 대신에 대상 오브젝트로
    E_BOARD_DATA_SET_SOCIAL_LINKER,         // 소셜 대상 오브젝트를 따라가야 하니까..
    E_BOARD_DATA_SET_SOCIAL_SKILL_CHAT,     // 소셜 버튼이 아닌 캐릭터 채팅으로 발동시킬 경우.
    E_BOARD_DATA_SET_DESTROY_TIME,          // 파괴 될 시간 지정
    E_BOARD_DATA_SET_CHAR_TYPE_PROPERTY,

    E_BOARD_DATA_SET_SHIELD_DAMAGE_COLOR,   // 보호막으로 막았을때 데미지. 파랑색으로 하기 위한 데이터
    E_BOARD_DATA_SET_RESET_DAMAGE_COLOR,    // 보호막으로 막고 없어지고나서 색 초기화


    /// 컷씬 무비 전용 보드 시작 ==============
    E_BOARD_DATA_SET_MOVIE_CHATTING,        // 컷씬 무비에서 엑션으로 사용되는 대화창.
    E_BOARD_DATA_SET_MOVIE_EMOTICON,        // 컷씬 무비에서 엑션으로 사용되는 이모티콘
    E_BOARD_DATA_SET_CHANGE_CROWDSTATE_LABEL,
    E_BOARD_DATA_SET_BOARD_INDEX,


};


public enum eBoardCustomDataSetType
{
    LABEL = 0,
    ICON,

    RESIST,
};


/// <summary>
/// Category values equal the tens digit of eBoosterEffectType members: EXP is 1 for 11 to 13, and
/// ITEM is 2 for 21 to 23. 0 names no category.
/// </summary>
public enum eBoosterCategory
{
    E_BOOSTER_CATEGORY_EXP = 1,
    E_BOOSTER_CATEGORY_ITEM = 2,
};

/// <summary>
/// The tens digit of each effect equals its eBoosterCategory value: BOOSTER_EFFECT_ITEM_50 is 22,
/// and 22 / 10 = 2 = E_BOOSTER_CATEGORY_ITEM. A new effect numbered outside this pattern would not
/// divide back to its category.
/// </summary>
public enum eBoosterEffectType
{
    BOOSTER_EFFECT_EXP_30 = 11,
    BOOSTER_EFFECT_EXP_50 = 12,
    BOOSTER_EFFECT_EXP_100 = 13,
    BOOSTER_EFFECT_ITEM_30 = 21,
    BOOSTER_EFFECT_ITEM_50 = 22,
    BOOSTER_EFFECT_ITEM_100 = 23,
};

public enum eBoosterKey
{
    BOOSTER_TEMPLATE = 0,
    BOOSTER_UI_TEMPLATE,
};

public enum eBoosterTemplateProperty
{
    TYPE = 0,
    BOOSTER_EFFECT,
    BOOSTER_STAGE_TYPE,
    BOOSTER_EFFECT_TIME,
    CATEGORY,
};

public enum eBoosterUITemplateProperty
{
    BOOSTER_CHANGE_POPUP_TITLE = 0,
    BOOSTER_CHANGE_POPUP_TOOLTIP,
    LOBBY_ICON,
    BOOSTER_POPUP_TOOLTIP,
};

public enum eBossHitUIAnimationType
{
    E_BOSS_HIT_UI_ANI_TYPE_NONE = 0,
    E_BOSS_HIT_UI_ANI_TYPE_HIT_ANI,
    E_BOSS_HIT_UI_ANI_TYPE_STUN_ANI,
};

public enum eBot_StateType
{
    None = 0,
    Login,
    Lobby,
    Stage,
    Result,
};

/// <summary>
/// The values run from 1 to 3 with no zero member, so a default value names none of them.
/// </summary>
public enum eBot_WorkFrequencyRatio
{
    Fast = 1,
    Normal = 2,
    Slow = 3,
};


public enum eBuffType
{
	NONE = 0,
	E_BUFF_HOTTIME,
	E_BUFF_BOOSTER,
};

public enum eBuildType
{
    NONE = 0,
    RELEASE,
    DEVELOPMENT,
};

public enum eBuyGrowProperty
{
	LEVEL = 0,
	ITEM_ID,
	ITEM_COUNT,
};

public enum eCamSortType
{
    WIDTH = 0,
    HEIGHT,
};

public enum eCameraAction
{
    SHAKE = 0,
};

/// <summary>
/// 상황에 맞게 줌인/줌아웃 구별해서 사용
/// </summary>
public enum eCameraDistanceMode
{
    CAMERA_DISTANCE_MIN = 0,
    CAMERA_DISTANCE_MAX,
};

public enum eCampApplyMode
{
    E_CAMP_APPLY_MODE_STORY = 0,
    E_CAMP_APPLY_MODE_WORLD_BOSS,
    E_CAMP_APPLY_MODE_CORPS_PVP,
    E_CAMP_APPLY_MODE_ENEMY_CORPS_PVP,
};

// 캠프 인덱스
public enum eCampIndexType
{
    CAMP_INDEX_STORY_1 = 0,       // 기본 스토리 영웅이 있는 5개 슬롯
    CAMP_INDEX_STORY_2 = 1,        // 기본+1 스토리 영웅이 있는 6개 슬롯 이벤트 전용
    CAMP_INDEX_STORY_3 = 2,        // 기본+1 스토리 영웅이 있는 6개 슬롯 이벤트 전용 소서러가 추가됨
    CAMP_INDEX_WORLD_BOSS_1 = 10,        // 기본 스토리 영웅이 있는 5 개 슬롯
    CAMP_INDEX_ARENA_ATTACK_TEAM = 20,   // 아레나 공격팀 아레나 슬롯
    CAMP_INDEX_ARENA_DEFENCE_TEAM = 30,  // 아레나 방어팀 아레나 슬롯
    CAMP_INDEX_INFINITY = 40,         // 무한던전 전용 캠프 슬롯
    CAMP_INDEX_DAY = 50,         // 일간 던전 무한던전과는 독립적인 슬롯을 가짐 
    CAMP_INDEX_EXPLORE_MODE_1 = 60,  // 60~62 탐험모드 슬롯들
    CAMP_INDEX_EXPLORE_MODE_2 = 61,
    CAMP_INDEX_EXPLORE_MODE_3 = 62,
    CAMP_INDEX_GUILD = 70,
    CAMP_INDEX_EMERGENCE_RAID = 80,   // 긴급토벌 슬롯
    CAMP_INDEX_TUTORIAL = 100,       // 튜토리얼 백작파티로 진행됨.
};

/// <summary>
/// 카드뽑기 타입
/// </summary>
public enum eCardType
{
    NORMAL      = 0,
    RARE        = 1,
    LEGENDARY   = 2,
}


/// <summary>
/// Members are numbered by position from 0, and Etc is 22. Inserting a member shifts every column
/// after it.
/// </summary>
public enum eChallengeLogColumn
{
    EventDate = 0,
    LogType,
    PlayerKey,
    NickName,
    AccLevel,
    HeroName,
    HeroLevel,
    GetHExp,
    AfterHExp,
    AfterHLevel,
    DungeonType,
    UseAP,
    AfterAP,
    StageGrade,
    StageEpisode,
    StageNo,
    Result,
    GetGold,
    AfterGold,
    GetItem,
    GetItemCount,
    ItemGrade,
    Etc,
};

/// <summary>
/// None is 0, so a default value reads as None. The dungeon types use 11 to 14.
/// </summary>
public enum eChallengeLogDungeonType
{
    None = 0,
    Gold = 11,
    Trial = 12,
    MasterPrison = 13,
    RuneWarehouse = 14,
};

/// <summary>
/// DungeonEnd is 2. A default value of 0 matches neither member.
/// </summary>
public enum eChallengeLogType
{
    DungeonStart = 1,
    DungeonEnd,
};

/// <summary>
/// gold is 0 and is the default. Members are numbered by position, so emergence_raid is 7.
/// </summary>
public enum eChallengeMode
{
    gold= 0,
	daily,
    infinite,
    pvp,
    worldboss,
    raid,
    infinite_2,
    emergence_raid,
}
public enum eChallengeSettingType
{
    CHALLENGE_INFO_TABLE = 0,
}




public enum eAdventureDataProperty
{
    OPEN_CONDITION = 0,
    ADVENTURE_TABLE,
}
