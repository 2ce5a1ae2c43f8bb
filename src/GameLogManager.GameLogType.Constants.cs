#region Enums.
// 이벤트 타입 - 접속 로그.
public enum eConnectLogType
{
	NewAccount,			// 신규 생성.
	DoFBLogin,			// FB 연동.
}

// 게임 경제에 대한 재화 변동 이벤트 타입.
public enum eGoodsLogType
{
	Get = 1,				// 획득
	Consume = 2,			// 소비
}

// 게임 경제에 대한 재화 변동 기점.
public enum eGoodsLogReason
{
	MonsterHunting = 1,			// 몬스터 잡기
	Quest = 2,					// 퀘스트 합류 보상
	UserInventory = 3,			// 유저 인벤토리 확장
	WarehouseInventory = 4,		// 창고 인벤토리 확장
	EquipForging = 5,			// 장비 강화
	EquipEnchant = 6,			// 장비 인챈트
	EquipRankUp = 7,			// 장비 그레이드
	EquipOptionChange = 8,		// 장비 옵션 변경
	SkillInit = 9,				// 스킬 초기화
	SkillExtend = 10,			// 스킬 확장
	MasterTraining = 11,		// 마스터 수련
	Goblin = 12,				// 골드 던전 클리어 여부
	Story = 13,					// 스토리 스테이지 클리어
	Raid = 14,					// 레이드 이벤트 클리어
	Dungeon = 15,				// 던전 클리어
	Chest = 16,					// 보물상자
	Arena = 17,					// 팔레스 클리어
	Level = 18,					// 나의 레벨
	/// <summary>
	/// Other has the same value as Goblin (12), so the two reasons cannot be told apart.
	/// </summary>
	Other = 12,					// 기타
}

// 아이템 변동 이벤트 타입.
public enum eItemLogType
{
	Get,						// 획득.
	Consume,					// 사용.
}

// 아이템 변동 종류.
public enum eItemLogPropertyType
{
	Gold = 1,					// 골드.
	Crystal = 2,				// 크리스탈.
	ArenaCrystal = 3,			// 팔레스 코인.
	Honor = 4,					// 명예			(X)
	GoldenCoin = 5,				// 금화.		(X)
	GuildCrystal = 6,			// 길드코인.
}

// 아이템 변동 기점.
public enum eItemLogReasonCode
{
	Monster = 1,				// 몬스터 처치 드롭
	Item = 2,					// 아이템 판매
	Material = 3,				// 소재 판매
	Part = 4,					// 강화재료 판매
	Potion = 5,					// 물약 판매
	Artifact = 6,				// 유물 판매
	Familiar = 7,				// 용병 판매
	Scroll = 8,					// 스크롤 판매
	Stone = 9,					// 파편 판매
	Weapon = 10,				// 무기 판매
	ShopPurchase = 11,			// 구매
	GoldenCoin = 12,			// 금화 판매			(X)
	Honor = 13,					// 명예 판매			(X)
	PvP = 14,					// PvP보상			(X)
	Mail = 15,					// 우편 일괄 수령
	ChestReward = 16,			// 보물상자
	Ruby = 17,					// 루비 획득			(X)
	Other = 18,					// 기타
}

// 강화 변동 이벤트 타입.
public enum eEnchantLogType
{
	LevelUp,					// Levelup.
	Enhance,					// 강화.
	RankUp,						// 랭크업.
	OptionChange,				// 옵션 변경.
	OptionValueChange,			// 옵션 값 변경.
}

// 영웅 변동 타입.
public enum eHeroLogType
{
	SkillLevelUp,				// 스킬 레밸업.
	SkillInit,					// 스킬 초기화.
	SkillExtend,				// 스킬 확장.
}

// 마스터 변동 이벤트 타입.
public enum eMasterLogType
{
	/// <summary>
	/// Numbering starts at 1, so (int) codes are offset by one from the zero-based enums in this
	/// file.
	/// </summary>
	Upgrade = 1,				// 마스터 업그레이드
	LevelUpSkill,				// 스킬 레벨업
}

// 마스터 변동 사유 타입
public enum eMasterLogReasonCode
{
	Upgrade = 1,				// 마스터 업그레이드
	Exp,						// 수련전 마스터 강화
	Skill,						// 스킬 레벨업
}

// 스토리 스테이지 시작 및 종료 이벤트.
public enum eStoryLogType
{
	StoryStart,					// 스토리 시작.
	StoryEnd,					// 스토리 끝.
	Revival,					// 스토리 유료 부활.
}

// 도전 클리어 이벤트 타입.
public enum eChallengeLogType
{
	DungeonStart = 1,			// 도전 시작.
	DungeonEnd,					// 도전 종료.
}

// 도전 던전 속성.
public enum eChallengeLogDungeonType
{
	None,
	Gold,						// 골드.
	Trial,						// 시련.
	MasterPrison,				// 마스터 유배지.
	RuneWarehouse,				// 룬 창고.
}

// 팔레스 이벤트 타입.
public enum eArenaLogType
{
	ArenaStart,					// 팔레스 시작.
	ArenaEnd,					// 팔레스 끝.
}

// 레이드 이벤트 타입.
public enum eRaidLogType
{
	Discover,					// 레이드 발견.
	RaidStart,					// 레이드 시작.
	RaidEnd,					// 레이드 끝.
}

// 월드보스 이벤트 타입
public enum eWBossLogType
{
	None = 0,
	StageStart = 1,
	StageEnd = 2,
	InfinityStart = 3,
	InfinityEnd = 4,
}

// 퀘스트 이벤트 타입.
public enum eQuestLogType
{
	TriggerStart,				// 트리거 시작.
	TriggerEnd,					// 트리거 끝.
	MissionStart,				// 미션 시작.
	MissionEnd,					// 미션 끝.
}

// 게임로그에 등록되는 퀘스트 미션 타입.
public enum eQuestLogMissionType
{
	None,
	Achievement = 1,			// 업적.
	Daily       = 2,			// 일일.
	Weekly      = 3,			// 주간.
	Quest       = 4,			// 퀘스트.
	EventMission= 5,			// 이벤트 미션.
}

// 메일 이벤트 타입.
public enum eMailLogType
{
	Get,					// 획득.
	Consume,				// 소비.
}

public enum eSocialLogType
{
	AddFriend = 1,				// 친구초대
	DeleteFriend,				// 친구삭제
	SendFriendEnergy,			// 친구에게 에너지 보냄
	RecvFriendEnergy,			// 친구에게 에너지 받음
}

public enum eSocialLogStateFriend
{
	DonotNothing,				// 아무처리안함
	SendRequestFriend,			// 친구에게 요청함
	RecvRequestFriend,			// 친구에게 요청받음
}

public enum eBillingLogType
{
	PurchaseComplete = 1,		// 결재 성공 로그 입력
}

public enum eBillingLogStore
{
	Entier,						// Entier.
	IOS,                        // 애플.
	GooglePlay,                 // 구글 플레이.
	Amazon,						// 아마존.
	NStore,						// NStore.
	FaceBook,					// FB 인앱결제.
}

#endregion
