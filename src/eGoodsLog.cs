/// <summary>
/// 재화 소모/획득 로그에서 사용하는 로그 컬럼 리스트
/// </summary>
public enum eGoodsLogColumn : int
{
	/// <summary>
	/// Columns run 0 to 19 by position; Etc is 20, so log rows depend on this order.
	/// </summary>
	EventDate,					// 이벤트일시
	LogType,					// 로그형태
	PlayerKey,					// 유저키
	NickName,					// 캐릭터명
	AccLevel,					// 계정레벨
	HeroName,					// 영웅명
	HeroLevel,					// 영웅레벨
	Reason,						// 변동원인...

// 재화 종류 리스트	
	ChangeCrystal,				// 크리스탈 변경수치
	AfterCrystal,				// 크리스탈 변경후 수치
	ChangeGold,					// 골드 변경수치
	AfterGold,					// 골드 변경후 수치
	ChangeACrystal,				// 어비셜 크리스탈 변경수치
	AfterACrystal,				// 어비셜 크리스탈 변경후 수치
	ChangeAP,					// 행동력 변경수치
	AfterAP,					// 행동력 변경후 수치
	ChangeATicket,				// 모험 티켓 변경수치
	AfterATicket,				// 모험 티켓 변경후 수치
	ChangeGCoin,				// G코인 변경수치
	AfterGCoin,					// G코인 변경후 수치
// 추가로 사용되는 값
	Etc,						// 기타정보
};

/// <summary>
/// 재화 소모/획득 원인
/// </summary>
public enum eGoodsLogReason : int
{
	/// <summary>
	/// Unknown is 0, the default reason.
	/// </summary>
	Unknown,

// 상점획득 원인목록
	BuyAtGoldShop,				// 상점 골드탭에서 획득
	BuyAtCrystalShop,			// 상점 크리스탈탭에서 획득
	BuyAtTicketShop,			// 상점 티켓탭에서 획득
	BuyAtCommonShop,			// 상점 잡화탭에서 획득
	BuyAtArenaShop,				// 상점 아레나탭에서 획득

// 가챠뽑기로 인한 획들/소모
	GachaMaster,				// 액비스!?탭에서 소환
	GachaWeapon,				// 액비스!?탭에서 소환
	GachaArmor,					// 액비스!?탭에서 소환
	GachaAccessory,				// 액비스!?탭에서 소환

// 컨텐츠 사용으로 인한 소모
	PlayStory,					// 스토리스캔 입장
	PlayArena,					// 아레나에 입장
	PlayWorldBoss,				// World Boss에 입장
	PlayMasterPrison,			// 액비스 수감실에 입장
	PlayRuneWarehouse,			// 액비스 보관실에 입장
	PlayGoldDungeon,			// 전설의 황금던전에 입장
	PlayTrialDungeon,			// 전설의 시련 던전에 입장
	PlayEmergenceRaid,			// 긴급 토벌전 입장
	StageRevival,				// 스테이지 재도전

// 컨텐츠 보상으로 인한 획득
	SellWeapon,					// 무기판매
	SellArmor,					// 갑옷판매
	SellAccessory,				// 악세서리 판매
	SellHavanaStone,			// 하바나석 판매
	SellMaterial,				// 재료 판매
	SellRune,					// 룬 판매
	RewardArenaSeason,			// 아레나 시즌보상
	RewardWorldBossSeason,		// World Boss 시즌보상
	/// <summary>
	/// Both raid rewards share one comment; only the member names differ.
	/// </summary>
	RewardEmergenceRaidDiscoverer,				// 긴급 토벌전 시즌보상
	RewardEmergenceRaidContribution,				// 긴급 토벌전 시즌보상

// 누적 미션을 클리어한 보상으로 인한 획득
	ClearDailyMission,			// 일일 미션을 클리어한 보상 획득
	ClearWeeklyMission,			// 주간 미션을 클리어한 보상 획득
	ClearQuest,					// 퀘스트를 클리어한 보상 획득
	ClearAchievement,			// 업적을 클리어한 보상 획득
	ClearEpisodeStarMission,	// 에피소드별 별갯수 미션보상 획득

// 이벤트를 통한 소모/획득
	GachaMileageUse,			// 가챠 인연포인트 사용
	PushEvent,					// 날짜별 미션, 팝업창을 통해 획득
	SpecialMission,				// 스페셜 미션을 클리어한 보상으로 획득
	Attendance,					// 출석부 보상을 통해 획득

// 친구 관련 보상
	FriendSendTicket,			// 친구에게 선물하기로 제공한 행동력
	FriendReceiveTicket,		// 친구의 선물하기를 통해 획득한 행동력

// 리셋에 의한 변화.
	RecoveryCommonShop,			// 잡화 상점 갱신비용
	RecoveryArenaShop,			// 아레나 상점 갱신비용
	RecoveryMasterPrison,		// 수감실 해방비용
	RecoveryRuneWarehouse,		// 보관실 초기화 비용
	RecoveryArenaList,			// 아레나 보관 변경비용
	//소환사의 월드사용
	BuySkillTreePoint,			// 스킬트리 포인트 구매-크리스탈 소모
	ResetSkillTree,				// 스킬트리 초기화

	/// <summary>
	/// These entries continue the same count, so Donation takes the last value.
	/// </summary>
	MasterRankUp,				// 영웅 등급업 소모.
	EquipItemRankUp,			// 장비아이템 등급업 소모.
	EquipItemReinforce,			// 장비아이템 강화 소모.
	EquipItemLevelUp,			// 장비아이템 성장 소모.
	CostumeLevelUp,				// 코스튬 성장 소모.
	RuneRankUp,					// 룬 등급업 소모.
	RuneCompound,				// 룬 합성 소모.
	RuneUnequip,				// 룬 탈착 소모.
	Donation,					// 기부 소모.
};
