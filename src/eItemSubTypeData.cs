/// <summary>
/// Item sub types are grouped by range: 1000s are wealth, 2000s usable, 3000s equip, 4000s material
/// and up to 8000s for stones.
/// </summary>
public enum eItemSubTypeData
{
    //None
    E_ITEM_SUB_TYPE_NONE = 0,
    /// <summary>
    /// Only sub type below the wealth range besides none.
    /// </summary>
    E_ITEM_SUB_TYPE_NORMAL_CHARACTER_SELECT = 1,	// 캐릭터 상점에서 사용하는 특수한 아이템

    //Wealth : 1000~1999
    E_ITEM_SUB_TYPE_WEALTH_MONEY = 1000,		// Gold
    E_ITEM_SUB_TYPE_WEALTH_CASH = 1001,			// Crystal
    E_ITEM_SUB_TYPE_WEALTH_HONOR = 1002,		// Loyalty
    E_ITEM_SUB_TYPE_WEALTH_COST = 1003,         // 피로도
    E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS = 1004,   // 주간보스 피로도
    E_ITEM_SUB_TYPE_WEALTH_MATE_POINT = 1005,   // 우정포인트 재화
    E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET = 1006,   // 황금 동근 입장권
    E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET = 1007,   // 보석의 변환석( 특성 변경 티켓 )
    E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET = 1008,   // 마법석( 옵션 변경 티켓 )
    E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET = 1009,   // 고대 비법서( 방어구 일반강화 레벨 감소 티켓 )
    //pvp
    E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET = 1011,		// Pvp Ticket
    E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL = 1012,		// Pvp Crystal
    //뽑기권
    E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER = 1015,	        //용병뽑기권
    E_ITEM_SUB_TYPE_WEALTH_GACHA_ARMOR = 1016,	        //갑옷뽑기권					
    E_ITEM_SUB_TYPE_WEALTH_GACHA_WEAPON = 1017,        //무기뽑기권
    E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC = 1018,	        //장신구뽑기권	
    //guild
    E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL = 1020,		// 길드 크리스탈
    //Secret shop
    E_ITEM_SUB_TYPE_SECRET_SHOP_TICKET = 1021,	//비밀상점 리셋 티켓
    /// <summary>
    /// Sits inside the wealth range even though it is grouped with booster and mission items.
    /// </summary>
    E_ITEM_SUB_TYPE_VIRTUAL_GOOGLE_ACHIEVE_XP = 1022, //! 구글 업적 경험치
    E_ITEM_SUB_TYPE_EXP_BOOSTER = 1030,			//! 경험치 부스터
    E_ITEM_SUB_TYPE_ITEM_BOOSTER = 1031,		//! 아이템 드랍률 부스터

    E_ITEM_SUB_TYPE_PACKAGE_MISSION_CREATE = 1040,    // 미션탭 활성화 아이템

    /// <summary>
    /// Values 1050 to 1052 are still in the wealth range.
    /// </summary>
    E_ITEM_SUB_TYPE_WEALTH_JOKER_SOUL_STONE = 1050,    // 용병 강화석 감소권
    E_ITEM_SUB_TYPE_FASTCLEAR_TICKET = 1051, //신속퇴치
    E_ITEM_SUB_TYPE_WEALTH_LUCKY_TICKET = 1052, //럭키 스타터팩 티켓

    //Skill : 1100~1199
    E_ITEM_SUB_TYPE_SKILL_POINT = 1100,	//! 스킬 포인트

    //Corps : 1200-1299
    E_ITEM_SUB_TYPE_WEALTH_CORPS_PVP_A = 1200, // Pvp Ticket ( 하급 )
    E_ITEM_SUB_TYPE_WEALTH_CORPS_PVP_B = 1201, // Pvp Ticket ( 일반 ) 
    E_ITEM_SUB_TYPE_WEALTH_CORPS_PVP_C = 1202, // Pvp Ticket ( 중급 ) 
    E_ITEM_SUB_TYPE_WEALTH_CORPS_PVP_D = 1203, // Pvp Ticket ( 고급 ) 
    E_ITEM_SUB_TYPE_WEALTH_CORPS_PVP_E = 1204, // Pvp Ticket ( 특별 ) 

    //Daily : 1300~1399
    E_ITEM_SUB_TYPE_WEALTH_DAILY_TICKET = 1300, // 일일퀘스트 티켓
    E_ITEM_SUB_TYPE_WEALTH_DAILY_RESET_TICKET = 1301, // 일퀘 리셋 티켓

    //Infinity 1400~1499
    E_ITEM_SUB_TYPE_WEALTH_INFINITY = 1400, // 무한의 탑 돌 재화.
    E_ITEM_SUB_TYPE_WEALTH_INFINITY_ACCESS = 1401, // 무한의 탑 입장권
    E_ITEM_SUB_TYPE_WEALTH_INFINITY_ACCESS_RECOVEY = 1402, // 무한의 탑 입장권 회복

    // 약탈전
    E_ITEM_SUB_TYPE_WEALTH_PILLAGE_COST = 1500, // 약탈전 소모재화

    // 멤버십카드
    E_ITEM_SUB_TYPE_MEMBER_CARD = 1600, // 멤버십 카드

    //new Reserved 1900~1999
    E_ITEM_SUB_TYPE_WEALTH_WEAPON_TICKET = 1900, // 무기 소환권
    E_ITEM_SUB_TYPE_WEALTH_DEFENCE_TICKET = 1901, // 방어구 소환권
    E_ITEM_SUB_TYPE_WEALTH_ACC_TICKET = 1902, // 액세서리 소환권

    //Usable : 2000~3999
    E_ITEM_SUB_TYPE_USABLE_SKILL = 2000,		  //! 비전
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_SOUL_STONE = 2001,	  //! 영혼석
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_ITEM = 2002,	  //! 장비 로또
    /// <summary>
    /// 2003 is skipped between item and rune lottery.
    /// </summary>
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_RUNE = 2004,		  //! 룬 강화석
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_WEALTH = 2005,	  //! 재화 로또
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_MATERIAL = 2006,//! 강화 재료 로또
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_BOX = 2007,	  //! 아이템 박스 로또
    E_ITEM_SUB_TYPE_USABLE_LOTTERY_AWAKENING_STONE = 2008,	  //! 각성석 로또

    //Equip : 3000~3999
    E_ITEM_SUB_TYPE_EQUIP_WEAPON = 3000,		//! 무기
    E_ITEM_SUB_TYPE_EQUIP_BODY = 3001,		//! 몸통
    E_ITEM_SUB_TYPE_EQUIP_HEAD = 3002,		//! 머리
    E_ITEM_SUB_TYPE_EQUIP_BOOTS = 3003,		//! 신발
    E_ITEM_SUB_TYPE_EQUIP_RING = 3004,		//! 반지
    E_ITEM_SUB_TYPE_EQUIP_NECK = 3005,		//! 목걸이
    E_ITEM_SUB_TYPE_EQUIP_FLAG = 3006,			//! 깃발  
    E_ITEM_SUB_TYPE_EQUIP_ACCESSORY_4 = 3007,			//! 기타장비 1
    E_ITEM_SUB_TYPE_EQUIP_ACCESSORY_5 = 3008,			//! 기타장비 2
    E_ITEM_SUB_TYPE_EQUIP_CHARM_GLASSES = 3009,			//! 참 안경: 착용 장비 구간(무기~)의 끝

    E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE = 3010,	//! 하바나 스톤

    //3011-3020 용병 장비

    E_ITEM_SUB_TYPE_EQUIP_RUNE_R = 3021,	//! 룬. RED
    E_ITEM_SUB_TYPE_EQUIP_RUNE_G = 3022,	//! 룬. GREEN
    E_ITEM_SUB_TYPE_EQUIP_RUNE_B = 3023,	//! 룬. BLUE
    E_ITEM_SUB_TYPE_EQUIP_RUNE_L = 3024,	//! 룬. LIGHT
    E_ITEM_SUB_TYPE_EQUIP_RUNE_D = 3025,	//! 룬. DARK

    E_ITEM_SUB_TYPE_EQUIP_COSTUME = 3031,	//! 코스튬.

    //Material : 4000~4999
    E_ITEM_SUB_TYPE_MATERIAL_ENHANCE = 4000,	//! 장비 강화재료
    E_ITEM_SUB_TYPE_MATERIAL_LEVELUP = 4001,	//! 장비 레벨업 재료
    E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP = 4002,	//! 용병 장비 랭크업 재료

    //영혼스톤 5000~5999
    E_ITEM_SUB_TYPE_SOUL_STONE = 5000,	//! 한번에 최대 1명의 용병만 레벨업시키는 스톤

    //가루 6000~6999
    E_ITEM_SUB_TYPE_POWDER = 6000,	//! 거울에 양분을 주는 가루

    //경험치 7000~7999
    E_ITEM_SUB_TYPE_EXP = 7000,	//! 경험치 증가 아이템

    // 정령계석 & 보석 & 각성석 & 정령석 & 개화석 8000~
    E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON = 8001,	//! 제조 무기 재료
    E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR = 8002,	//! 제조 갑옷 재료
    E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC = 8003,	//! 제조 장신구 재료
    /// <summary>
    /// These three stones share 8005, so they are equal values and a switch on them can keep only
    /// one label.
    /// </summary>
    E_ITEM_SUB_TYPE_FIRE_AWAKENING_STONE = 8005,	//! 속성석. 불
    E_ITEM_SUB_TYPE_WATER_AWAKENING_STONE = 8005,	//! 속성석.물
    E_ITEM_SUB_TYPE_NATURE_AWAKENING_STONE = 8005,	//! 속성석.대지
    /// <summary>
    /// Essence values pack the element into the tens digit and the role into the ones digit, for
    /// example 8021 is water tank.
    /// </summary>
    E_ITEM_SUB_TYPE_ESSENCE_FIRE_MELEE = 8010,	//! 속성 보석. 불 근거리
    E_ITEM_SUB_TYPE_ESSENCE_FIRE_DEFENCE = 8011,	//! 속성 보석. 불 탱커
    E_ITEM_SUB_TYPE_ESSENCE_FIRE_RANGE = 8012,	//! 속성 보석. 불 원거리
    E_ITEM_SUB_TYPE_ESSENCE_FIRE_SUPPORT = 8013,	//! 속성 보석. 불 힐러
    E_ITEM_SUB_TYPE_ESSENCE_WATER_MELEE = 8020,	//! 속성 보석. 물 근거리
    E_ITEM_SUB_TYPE_ESSENCE_WATER_DEFENCE = 8021,	//! 속성 보석. 물 탱커
    E_ITEM_SUB_TYPE_ESSENCE_WATER_RANGE = 8022,	//! 속성 보석. 물 원거리
    E_ITEM_SUB_TYPE_ESSENCE_WATER_SUPPORT = 8023,	//! 속성 보석. 물 힐러
    E_ITEM_SUB_TYPE_ESSENCE_NATURE_MELEE = 8030,	//! 속성 보석. 나무 근거리
    E_ITEM_SUB_TYPE_ESSENCE_NATURE_DEFENCE = 8031,	//! 속성 보석. 나무 탱커
    E_ITEM_SUB_TYPE_ESSENCE_NATURE_RANGE = 8032,	//! 속성 보석. 나무 원거리
    E_ITEM_SUB_TYPE_ESSENCE_NATURE_SUPPORT = 8033,	//! 속성 보석. 나무 힐러
    /// <summary>
    /// Listed as retired by its own note; the values 8050 to 8054 stay reserved.
    /// </summary>
    E_ITEM_SUB_TYPE_FIRE_STIMULANT_1 = 8050,	//! SUB_TYPE이 변경되어서 사용하지 않음.  없슴.
    E_ITEM_SUB_TYPE_FIRE_STIMULANT_2 = 8051,	//! SUB_TYPE이 변경되어서 사용하지 않음.  없슴.
    E_ITEM_SUB_TYPE_FIRE_STIMULANT_3 = 8052,	//! SUB_TYPE이 변경되어서 사용하지 않음.  없슴.
    E_ITEM_SUB_TYPE_FIRE_STIMULANT_4 = 8053,	//! SUB_TYPE이 변경되어서 사용하지 않음.  없슴.
    E_ITEM_SUB_TYPE_FIRE_STIMULANT_5 = 8054,	//! SUB_TYPE이 변경되어서 사용하지 않음.  없슴.
    /// <summary>
    /// Role-only essences use 8100 plus the same role digit as the elemental ones.
    /// </summary>
    E_ITEM_SUB_TYPE_ESSENCE_MELEE = 8100,	//! 정령석 계열. 강화용 속성 보석. 근거리
    E_ITEM_SUB_TYPE_ESSENCE_DEFENCE = 8101,	//! 정령석 계열. 강화용 속성 보석. 탱커
    E_ITEM_SUB_TYPE_ESSENCE_RANGE = 8102,	//! 정령석 계열. 강화용 속성 보석. 원거리
    E_ITEM_SUB_TYPE_ESSENCE_SUPPORT = 8103,	//! 정령석 계열. 강화용 속성 보석. 힐러
}
