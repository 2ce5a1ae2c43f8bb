/// <summary>
/// Declares plain enumerations with no methods or shared state. They give integer codes to post
/// templates, publisher messages and login states, ranking server messages and results, quest and
/// raid log columns, rune slots, shop data and saved settings. Some enums set every value
/// explicitly, so each integer is fixed. Others number implicitly from zero, so inserting a member
/// shifts every later value. Several end in a COUNT or MAX member that can serve as an array length
/// or loop bound. Two carry the Flags attribute, so their members can be combined bitwise.
/// </summary>
public enum ePostTemplateKey {
    ARENA_POST_TEMPLATE = 0, WORLDBOSS_SEASON_POST_TEMPLATE = 1, FRIEND_POST_TEMPLATE = 2, EMERGENCE_RAID_POST_TEMPLATE = 3, GUILD_SHRINE_POST_TEMPLATE = 4, SHOP_POST_TEMPLATE = 5,
}
public enum ePromotionProperty {
    LOAD_PREFAB_NAME = 0, OPEN_UI_NAME = 1, OPEN_CONDITION = 2, USE = 3,
}
/// <summary>
/// Each value is a separate bit (1, 2, 4, 8), so one state can hold several at once; for example
/// Read | Expired is 6. No member is 0, so default(ePublisherMessageState) has no name.
/// </summary>
[global::System.FlagsAttribute()]
public enum ePublisherMessageState {
    Unread = 1, Read = 2, Expired = 4, Deleted = 8,
}
public enum ePublisherMessageSenderType {
    NONE = 0, ACHIEVEMENT = 1, ADMIN = 2, COUPON = 3, NOTICE = 4, PROMOTION = 5, TOURNAMENT = 6,
}
public enum ePublisherResult {
    SUCCESS = 0, FAILED = 1, RETRY = 2, RESET = 3, DISABLED = 4,
}
/// <summary>
/// Numbered implicitly from IDLE = 0 to LOGIN_DONE = 10, so declaration order fixes each value;
/// inserting a state in the middle changes the integer of every state after it.
/// </summary>
public enum ePublisherState {
    IDLE, START_WAITING, START_FAILED_CONNECTION, START_FAILED_RETRY, START_FAILED_ERROR, START_SUCCESSED_AUTO_LOGIN, START_SUCCESSED_NO_LOGIN, LOGIN_READY, LOGIN_WAITING, LOGIN_RECEIVING, LOGIN_DONE
}
/// <summary>
/// COUNT is 3, the number of members before it, NONE included.
/// </summary>
public enum ePublisherType {
    NONE = 0, VALRINOR = 1, DEFAULT = 2, COUNT = 3,
}
public enum ePushOptionType {
    PUSH_PLAYER = 0, PUSH_NIGHT = 1, COUNT = 2,
}
/// <summary>
/// The first seven columns, EventDate through HeroLevel at 0 to 6, match eRaidLogColumn index for
/// index; the two enums diverge from index 7.
/// </summary>
public enum eQuestLogColumn {
    EventDate = 0, LogType = 1, PlayerKey = 2, NickName = 3, AccLevel = 4, HeroName = 5, HeroLevel = 6, MissionNo = 7, MissionType = 8, Etc = 9,
}
/// <summary>
/// None is -1, so default(eQuestLogMissionType), which is 0, is Daily rather than None.
/// </summary>
public enum eQuestLogMissionType {
    None = -1, Daily = 0, Weekly = 1, Quest = 2, Achievement = 3, EventMission = 4,
}
/// <summary>
/// The only member is 1; an uninitialised value of 0 has no name here.
/// </summary>
public enum eQuestLogType {
    Complete = 1,
}
public enum eRaidBucketType {
    EmergenceRaidInfo = 0, EmergenceRaidJoiner = 1, Bucket_Count = 2,
}
/// <summary>
/// Indices run 0 to 19 with no gaps; Etc is the last column here, at 19, while in eQuestLogColumn
/// it is at 9.
/// </summary>
public enum eRaidLogColumn {
    EventDate = 0, LogType = 1, PlayerKey = 2, NickName = 3, AccLevel = 4, HeroName = 5, HeroLevel = 6, BossName = 7, BossLevel = 8, BossHp = 9, BossRemainHp = 10, UseAP = 11, AfterAP = 12, HeroAfterLevel = 13, HeroGetExp = 14, HeroTotalExp = 15, GetGold = 16, AfterGold = 17, BossDetector = 18, Etc = 19,
}
public enum eRaidLogType {
    Discover = 1, RaidStart = 2, RaidEnd = 3,
}
/// <summary>
/// Values start at 1, so 0 matches no property.
/// </summary>
public enum eRankingData_TypeProperty {
    RANK_LIMIT = 1, RANK_RATE_LIMIT = 2, SCORE_LIMIT = 3,
}
/// <summary>
/// Values run 0 to 23 with no gaps.
/// </summary>
public enum eRankingMessageBody {
    None = 0, Result = 1, ArenaInstance = 2, ArenaEnemyList = 3, ArenaEnemyListInitTime = 4, ArenaTeamSimpleInfo = 5, ArenaTeamDetailInfo = 6, ArenaHistoryList = 7, ArenaInitProcess = 8, WorldBossCurrentStageGrade = 9, WorldBossSeasonRemainingTimeTicks = 10, WorldBossPreviousStageGrade = 11, WorldBossSeasonIndex = 12, WorldBossInstance = 13, WorldBossUserInstanceList = 14, WorldBossInstanceList = 15, WorldBossInitProcess = 16, EmergenceRaidInfo = 17, EmergenceRaidInfoList = 18, EmergenceRaidRankingInfo = 19, EmergenceRaidDiscoverer = 20, EmergenceRaidCloseResult = 21, EmergenceRaidBossIndex = 22, WorldBossRankingInfo = 23,
}
/// <summary>
/// Codes are grouped by hundreds: 0 to 4 general, 101 to 104 arena, 201 to 202 world boss, 301 to
/// 307 emergence raid. Integer division by 100 gives the group, e.g. Locked_EmergenceRaid 304 / 100
/// = 3, Invalid_Packet 3 / 100 = 0.
/// </summary>
public enum eRankingMessageResult {
    None = 0, System_Error = 1, Success = 2, Invalid_Packet = 3, Invalid_NickName = 4, Invalid_ArenaUUID = 101, Invalid_ArenaBattleAttackType = 102, Invalid_ArenaBattleResult = 103, Invalid_ArenaTeam = 104, Invalid_WorldBossUUID = 201, Not_Found_WorldBossInstance = 202, Invalid_EmergenceRaidUUID = 301, Invalid_EmergenceRaidStage = 302, Already_Opened_EmergenceRaid = 303, Locked_EmergenceRaid = 304, Closed_EmergenceRaid = 305, Invalid_Damage = 306, Invalid_EmergenceRaidLocker = 307,
}
/// <summary>
/// Regular types run 0 to 21; CheatArenaScore, CheatArenaReward and Withdraw sit apart at 10001 to
/// 10003, so a range check against 21 does not cover them.
/// </summary>
public enum eRankingMessageType {
    None = 0, RankingServerPort = 1, ArenaGetInstance = 2, ArenaChangeEnemyList = 3, ArenaRefreshEnemyList = 4, ArenaTeamSimpleInfo = 5, ArenaTeamDetailInfo = 6, ArenaHistoryList = 7, ArenaBattleResult = 8, ArenaSeasonReward = 9, ArenaDefenceTeam = 10, ArenaRefreshRanking = 11, ArenaSeasonInit = 12, WorldBossGetInstance = 13, WorldBossGetInstanceList = 14, WorldBossUpdateInstance = 15, WorldBossSeasonReward = 16, WorldBossSeasonInfo = 17, WorldBossRefreshRanking = 18, WorldBossSeasonInit = 19, WorldBossGetInstanceByUserUUID = 20, worldBossGetRanking = 21, CheatArenaScore = 10001, CheatArenaReward = 10002, Withdraw = 10003,
}
/// <summary>
/// TYPE_NONE is -1, so default(eRealDBLoaderType) is TYPE_REDIS, not TYPE_NONE.
/// </summary>
public enum eRealDBLoaderType : int {
    TYPE_NONE = -1, TYPE_REDIS = 0, TYPE_RDB = 1,
}
public enum eRecordBattleType {
    NONE = 0,
    ATTACK = 1,
    DEFENCE = 2,
}
public enum eRecoveryType {
    E_RECOVERY_LIMIT = 0, E_RECOVERY_INFINITE = 1,
}
/// <summary>
/// Apart from None, the five members match the five basic Redis data types: string, list, set,
/// sorted set and hash.
/// </summary>
public enum eRedisStoreType {
    None = 0, String = 1, List = 2, Set = 3, SortedSet = 4, Hash = 5,
}
/// <summary>
/// Values are plain consecutive integers from 0 to 26, not bit flags, so MASTER_ALL and
/// HERO_EQUIP_ALL are not bitwise combinations of the entries that follow them.
/// </summary>
public enum eRedPointType {
    NONE = 0, MISSION = 1, MAIN_CHARACTER_SKILL = 2, MASTER_ALL = 3, MASTER_SKILL = 4, MASTER_DESTINY = 5, MASTER_RUNE = 6, MASTER_RANK_UP = 7, MASTER_AWAKENING = 8, GACHA_SHOP_ALL = 9, HERO_EQUIP_ALL = 10, HERO_EQUIP_EQUIPMENT = 11, HERO_EQUIP_WEAPON = 12, HERO_EQUIP_DEFENCE = 13, HERO_EQUIP_ACC = 14, HERO_EQUIP_HAVANA = 15, HERO_EQUIP_AUTO = 16, HERO_EQUIP_COSTUME = 17, LOBBY_LEFT_SIDEMENU_ALL = 18, GUIDEMISSION_REVOLUTION = 19, GUIDEMISSION_EXPEDITION = 20, GUIDEMISSION_UNSUCCESSFUL = 21, GUIDEMISSION_REVOLUTION_MILEAGE_1 = 22, GUIDEMISSION_REVOLUTION_MILEAGE_2 = 23, GUIDEMISSION_REVOLUTION_MILEAGE_3 = 24, ATTENDANCE_ONLINEREWARD = 25, FRIEND_RECV_REQUEST = 26,
}
public enum eRefineryComplexTabType {
    E_TAB_NONE = 0,
    E_TAB_FIRE_ESSENCE = 1,
    E_TAB_WATER_ESSENCE = 2,
    E_TAB_NATURE_ESSENCE = 3,
    E_TAB_ABRASIVE_STONE = 4,
    E_TAB_EVENT = 5,
}
public enum eRefineryPageType {
    E_REFINERY_PAGE_TPYE_NONE = 0,
    E_REFINERY_PAGE_TYPE_SOUL_STONE = 1,
    E_REFINERY_PAGE_TYPE_COMPLEX = 2,
}
public enum eRefineryRequireItemType {
    E_ITEM_ID = 0, E_GROUP_ID = 1,
}
public enum eRefineryShopType {
    NONE = 0,
    REFINERY_SHOP_SOUL_STONE = 1,
    REFINERY_SHOP_COMPLEX = 2,
    REFINERY_SETTING_DATA = 3,
}
public enum eRefineryTemplateProperty {
    EXTRACTION_ITEM_ID = 0, EXTRACTION_ITEM_COUNT = 1, REQUIRE_ITEM_TYPE = 2, REQUIRE_ITEM_ID = 3, REQUIRE_GROUP_ID = 4, REQUIRE_ITEM_COUNT = 5, COST_ID = 6, COST_COUNT = 7,
}
public enum eReinforceTemplateProperty {
    REINFORCE_ID = 0, STANDARD = 1, PROBABILITY = 2, REQUIRE_ITEM = 3, REQUIRE_ITEM_COUNT = 4, ABILITY = 5,
}
/// <summary>
/// ALL is -1, which in two's complement has every bit set. ALL &amp; INVENTORY_FULL is therefore
/// nonzero, but ALL is not equal to INVENTORY_FULL | CHARACTER_LEVEL_MAX (3), so equality tests
/// against ALL differ from tests on the two flags.
/// </summary>
[global::System.FlagsAttribute()]
public enum eRepeatExitCondition {
    NONE = 0, INVENTORY_FULL = 1, CHARACTER_LEVEL_MAX = 2, ALL = -1,
}
/// <summary>
/// Reasons run 0 to 9; NO_REPEAT_INFO is 0 and so is also the default value.
/// </summary>
public enum eRepeatExitReason {
    NO_REPEAT_INFO = 0, SLOT_FULL_EQUIP = 1, SLOT_FULL_RUNE = 2, LEVEL_MAX_HERO = 3, LEVEL_MAX_MASTER = 4, BATTLE_DEFEATED = 5, NOT_ENOUGH_ACTION_POINT = 6, NOT_ENOUGH_GOBLIN_TICKET = 7, NOT_ENOUGH_CHANCE = 8, NO_CONDITION_HIT = 9,
}
/// <summary>
/// OPERATION_NONE is -1 and declared last, so default(eRepresentOperation) is SET, not
/// OPERATION_NONE.
/// </summary>
public enum eRepresentOperation {
    SET = 0,
    GET = 1,
    MGET = 2,
    OPERATION_NONE = -1,
}
/// <summary>
/// Value 1 has no member: RESERVE_0_0 is 0 and RESERVE_1_0 is 2, so casting 1 gives an unnamed
/// value. The default is RESERVE_0_0, not NONE.
/// </summary>
public enum eReserveSkillTagType {
    NONE = -1, RESERVE_0_0 = 0, RESERVE_1_0 = 2,
}
/// <summary>
/// Internal, so visible only inside its own assembly; E_RESOLUTION_CATEGORY_ALL is 4, one past the
/// four single categories.
/// </summary>
internal enum eResolutionCategory {
    E_RESOLUTION_CATEGORY_WEAPON = 0,
    E_RESOLUTION_CATEGORY_DEFENCE = 1,
    E_RESOLUTION_CATEGORY_ACC = 2,
    E_RESOLUTION_CATEGORY_FLAG = 3,
    E_RESOLUTION_CATEGORY_ALL = 4,
}
public enum eResultMessageType {
    E_RESULT_MESSAGE_SUCCESS = 0,
    E_RESULT_MESSAGE_FAIL = 1,
}
public enum eRoundingType {
    UP = 0,
    DOWN = 1,
    OFF = 2,
}
/// <summary>
/// Implicit values run 0 to 10 for the eleven states, and MAX is 11, the count of states.
/// </summary>
public enum eRuneGridItemState {
    EQUIP_OUT_SLOT, EQUIP_IN_SLOT, COMPOUND_OUT_SLOT_UN_SELECTED, COMPOUND_OUT_SLOT_SELECTED, COMPOUND_IN_SLOT, RANKUP_OUT_SLOT_UN_SELECTED, RANKUP_OUT_SLOT_SELECTED, RANKUP_IN_SLOT, SELECT_SELL_OUT_UN_SELECTED, SELECT_SELL_OUT_SELECTED, SELECT_SELL_IN, MAX
}
/// <summary>
/// MAX is 3 and counts NONE as well as RGB and LD.
/// </summary>
public enum eRuneGroup {
    NONE, RGB, LD, MAX
}
/// <summary>
/// NONE is 0 and the eight slots take 1 to 8, so MAX is 9; an array sized by MAX has index 0 left
/// for NONE.
/// </summary>
public enum eRuneSlot {
    NONE, RUNE_SLOT_R_1, RUNE_SLOT_R_2, RUNE_SLOT_G_1, RUNE_SLOT_G_2, RUNE_SLOT_B_1, RUNE_SLOT_B_2, RUNE_SLOT_LD_1, RUNE_SLOT_LD_2, MAX
}
public enum eRuneSlotSetting {
    OVER_CHARACTER_LEVEL, OPEN_RUNE_SLOT, MAX
}
public enum eRuneSlotState {
    OPEN, CLOSE, EQUIPED_RUNE, COMPOUND_EQUIPED_RUNE, RANKUP_EQUIPED_RUNE, MAX
}
/// <summary>
/// Implicit values run from SORT_ALL = 0 to ITEM_OPTION_PER_POISON_RESIST = 21.
/// </summary>
public enum eRuneSortType {
    SORT_ALL, ITEM_BASE_DAMAGE, ENHANCE_PER_ATK, ITEM_BASE_PER_ATTACK_SPEED, ITEM_BASE_DEFENSE, ENHANCE_PER_DEF, ITEM_BASE_HP, ENHANCE_PER_HP, ITEM_BASE_PER_HP_RECOVERY, ITEM_BASE_PER_ATTACK_DRAIN, ITEM_BASE_PER_CRI, ITEM_BASE_PER_CRITICAL_DAMAGE, ITEM_OPTION_PER_EVADE, ITEM_OPTION_PER_MELEE_DEFENSE, ITEM_OPTION_PER_RANGE_DEFENSE, ITEM_OPTION_PER_STUN_RESIST, ITEM_OPTION_PER_SILENCE_RESIST, ITEM_OPTION_PER_CURSE_RESIST, ITEM_OPTION_PER_DOWN_RESIST, ITEM_OPTION_PER_FIRE_RESIST, ITEM_OPTION_PER_ICE_RESIST, ITEM_OPTION_PER_POISON_RESIST
}
public enum eRuneWindowType {
    NONE = 0,
    RUNE_WINDOW_EQUIP = 1,
    RUNE_WINDOW_COMBINE = 2,
    RUNE_WINDOW_RANKUP = 3,
    RUNE_WINDOW_SELL = 4,
}
/// <summary>
/// Values start at 1, so E_RUSH_AI_TYPE_COUNT (3) is one past the last value rather than the member
/// count (2).
/// </summary>
public enum eRushAIType {
    E_RUSH_AI_DEFENCE = 1, E_RUSH_AI_ATTACK = 2, E_RUSH_AI_TYPE_COUNT = 3,
}
public enum eRushType {
    E_RUSH_TYPE_NONE = 0, E_RUSH_TYPE_SKILL = 1, E_RUSH_TYPE_SPECIAL = 2,
}
/// <summary>
/// COUNT is 6, the number of saved option keys before it.
/// </summary>
public enum eSavedOptionKey
{
	AUTO_SKILL,
	GAME_SPEED_ACCEL,
	SKILL_HAVANA_EFFECT,
	SKILL_SOCIAL_EFFECT,
	SKILL_RENDER_EFFECT,
	INGAME_ORDER_BUTTON,
	COUNT,
}
public enum eSelectSwapCharacterType {
    SELF_LOGIN_ID, ENEMY_LOGIN_ID,
}
public enum eServerInfoUpdateType {
    None = 0, ServerInfoType = 1, MaxConnection = 2, CurrentConnection = 3, IncreaseConnection = 4, DecreaseConnection = 5,
}
public enum eSetItemTemplateType {
    DEFAULT_SET = 0, RUNE_SET = 1, MAX = 2,
}
/// <summary>
/// Only TREE_INDEX is set explicitly; the rest follow on, so ICON_1 to ICON_6 are 6 to 11, NAME 12,
/// DEFAULT 13 and ARR_START_ITEM 14.
/// </summary>
public enum eSetPositionProperty {
    TREE_INDEX = 0, TYPE, POSITION, BUY_REQUIRE_ITEM_ID, BUY_REQUIRE_ITEM_COUNT, CONDITION, ICON_1, ICON_2, ICON_3, ICON_4, ICON_5, ICON_6, NAME, DEFAULT, ARR_START_ITEM
}
/// <summary>
/// All values are implicit; the blank lines between groups do not affect numbering, so each member
/// is its position counting from 0.
/// </summary>
public enum eSettingData
{
	SPECIAL_ATTACK_DELAY_TIME,
	MAIN_CHARACTER_TARGET,
	SUB_CHARACTER_FOCUS,
	SUB_CHARACTER_DISPERSE,
	TEND_ZEAL,
	TEND_COOL,
	TEND_OBSTINATE,
	JOB_WARRIOR,
	JOB_ASSASIN,
	JOB_MAGE,
	AMOUR_HEAVY,
	AMOUR_LITE,
	AMOUR_SUPER,
	LEVELUP_EFFECT,
	DROP_ITEM_CUBE_PREFAB,
	DROP_ITEM_ARMOR_PREFAB,
	DROP_ITEM_BOX_PREFAB,
	DROP_ITEM_HEAD_PREFAB,
	DROP_ITEM_SWORD_PREFAB,
	DROP_GOLD_PREFAB,
	RESTORE_DISTANCE_SPEED,
	RESTORE_ROTATE_SPEED,
	RESTORE_MOVE_SPEED,
	RESTORE_TIME,
	BOARD_DELAY_TIME,
	DAMAGE_COLOR_SELF,
	DAMAGE_SIZE_SELF,
	DAMAGE_COLOR_ENEMY,
	DAMAGE_SIZE_ENEMY,
	BATTLE_ZONE_SPEED,
	MOVE_ZONE_SPEED,
	ITEM_RANK,
	ITEM_ENHANCE,
	ITEM_LEVEL,	
	/// <summary>
	/// MAX_COUNT is 34 but is not the last member: the entries below continue from 35 up to
	/// MON_ATTACK_VALUE_WEIGHT_4 = 82, so it does not bound the enum.
	/// </summary>
	MAX_COUNT,
	ITEM_GRADE_OPTION_LIMIT_LEVEL,
	UPPER_RECOMMEND_COMBAT_POWER,
	LOWER_RECOMMEND_COMBAT_POWER,
	UPPER_RECOMMEND_COMBAT_POWER_COLOR,
	RECOMMEND_COMBAT_POWER_COLOR,
	LOWER_RECOMMEND_COMBAT_POWER_COLOR,
	REQUIREMENT_SATISFY_STRING_COLOR,
	REQUIREMENT_UNSATISFY_STRING_COLOR,
	GAME_SPEED,
	BLANK_ICON,
	/// <summary>
	/// The five stage colors are consecutive at 45 to 49, so EMERGENCE_STAGE_n_COLOR is 44 + n;
	/// stage 3 is 47.
	/// </summary>
	EMERGENCE_STAGE_1_COLOR,
	EMERGENCE_STAGE_2_COLOR,
	EMERGENCE_STAGE_3_COLOR,
	EMERGENCE_STAGE_4_COLOR,
	EMERGENCE_STAGE_5_COLOR,
	WITHDRAWAL_URL,
	DEFAULT_LOBBY_SCENE,
	GOOGLE_MARKET_REVIEW_ADDRESS,
	LINE_UP_TRIGGER_WAIT_TIME,
	SKILL_AREA_DELETE_TIME,
	SEASON_1_EP_START,
	SEASON_1_EP_END,
	SEASON_2_EP_START,
	SEASON_2_EP_END,
	CHOICE_REWARD_COST_ID,
	CHOICE_REWARD_COST_COUNT,

	/// <summary>
	/// MASTER_INIT_RANK_1 to MASTER_INIT_RANK_6 are consecutive at 61 to 66.
	/// </summary>
	MASTER_INIT_RANK_1,
	MASTER_INIT_RANK_2,
	MASTER_INIT_RANK_3,
	MASTER_INIT_RANK_4,
	MASTER_INIT_RANK_5,
	MASTER_INIT_RANK_6,

	BRANOVIK_CUSTOMER_SERVICE_URL,
	BRANOVIK_COMMUNITY_URL,
	BRANOVIK_OFFICAL_FACEBOOK_URL,

	/// <summary>
	/// Four range members (70 to 73) are followed by five weight members (74 to 78), so a weight
	/// index is not range index plus four throughout; WEIGHT_5 has no matching range.
	/// </summary>
	ATTACK_VALUE_RANGE_1,
	ATTACK_VALUE_RANGE_2,
	ATTACK_VALUE_RANGE_3,
	ATTACK_VALUE_RANGE_4,
	ATTACK_VALUE_WEIGHT_1,
	ATTACK_VALUE_WEIGHT_2,
	ATTACK_VALUE_WEIGHT_3,
	ATTACK_VALUE_WEIGHT_4,
	ATTACK_VALUE_WEIGHT_5,

	/// <summary>
	/// These four weights continue at 79 to 82, directly after ATTACK_VALUE_WEIGHT_5.
	/// </summary>
	MON_ATTACK_VALUE_WEIGHT_1,
	MON_ATTACK_VALUE_WEIGHT_2,
	MON_ATTACK_VALUE_WEIGHT_3,
	MON_ATTACK_VALUE_WEIGHT_4,
}
public enum eSettingType
{
	GAME_SETTING,	//游戏配置数据
	BOARD_SETTING,	//版面预设配置数据
	ITEM,			//道具信息
	INVOKE_SKILL_TYPE,
	CHARACTER,
	GAME_SPEED_UNUSED,
	STAGE_SETTING,
	STAGE_DIFFICULTY,
	POPUPLIST_INVENTORY,
	MASTER_SORT_LIST,
	DETAIL_INFO_SETTING,
	MAIN_COSTUME_VIEW_TYPE,
	LOBBY_SCENE_SETTING,
	ITEM_RANK_COLOR,
	GAME_FONT_COLOR,
}
public enum eShakeInvoke {
	SHAKE_INVOKE_TIME, SHAKE_INVOKE_DESTROY,
}
public enum eShopBadgeTimeType
{
	NONE,
	ALWAYS,
	PERIOD
}
public enum eShopBadgeType
{
	NONE,
	LOBBY_BUTTON_ICON,
	PACKAGE_SHOP_TAB_ICON,
	PACKAGE_SHOP_TEMPLATE_ICON,
	TOTAL_SHOP_TAB_ICON,
	TOTAL_SHOP_TEMPLATE_ICON,
	TOTAL_SHOP_TEMPLATE_STRING,
	GACHA_SHOP_STRING
}
public enum eShopDataKey
{
	SHOP_DATA,
	SHOP_EVENT,
	SECRET_SHOP_SETTINGS,
	SHOP_SALE_BADGE_TEMPLATE,
	SHOP_VIEW_LIST
}
/// <summary>
/// Explicit values run 0 to 13 with no gaps.
/// </summary>
public enum eShopDataProperty
{
	INIT_HOUR = 0,
	STATIC_PACKAGE_ID = 1,
	DYNAMIC_PACKAGE_ID = 2,
	SLOT_COUNT = 3,
	RESET_COST_ID = 4,
	RESET_COST_COUNT = 5,
	RESET_ITEM_ID = 6,
	RESET_TIME_TOOLTIP = 7,
	RESET_POPUP_TOOLTIP = 8,
	IS_HIDE = 9,
	SHOP_TYPE = 10,
	SHOP_VIEW_TYPE = 11,
	START_DATE = 12,
	END_DATE = 13
}
public enum eShopEventDataProperty
{
	IMAGE_NAME = 0,
	SHOP_CONNECT = 1
}
public enum eShopItemInfoType
{
	E_ITEM_INFO_INNATE,
	E_ITEM_INFO_CUSTOM
}
/// <summary>
/// Shares member names with eShopViewListType, but that enum puts NONE and
/// SHOP_RECOMMEND_PACKAGE_TH first. Same-named members therefore differ by exactly 2:
/// SHOP_BEGINNER_PACKAGE_TH is 4 here and 2 there. Casting the integer across lands on a different
/// member.
/// </summary>
public enum eShopPageType
{
	SHOP_COMMON,
	SHOP_ARENA,
	SHOP_GUILD,
	SHOP_SOULSTONE,
	SHOP_BEGINNER_PACKAGE_TH,
	SHOP_GROWTH_PACKAGE_TH,
	SHOP_HERO_PACKAGE_TH,
	SHOP_SUPER_RARE_PACKAGE_TH,
	SHOP_FORTUNE_PACKAGE_TH,
	SHOP_MEMBER_PACKAGE_TH,
	SHOP_SPECIAL_PACKAGE_TH,
	SHOP_FASHION_PACKAGE_TH,
	SHOP_GENERAL_PACKAGE_TH_BOOSTER,
	SHOP_GENERAL_PACKAGE_TH_RUNE,
	SHOP_GENERAL_PACKAGE_TH_EXPPOTION,
	SHOP_GENERAL_PACKAGE_TH_ORE,
	SHOP_GENERAL_PACKAGE_TH_EQUIPMENT,
	SHOP_GENERAL_PACKAGE_TH_ENHANCE,
	SHOP_PROMOTION_FIRST_TOPUP_TH,
	SHOP_PROMOTION_WEALTH_CRYSTAL_TH,
	SHOP_PROMOTION_WEALTH_TICKET_TH,
	SHOP_PROMOTION_WEALTH_GOLD_TH,
	SHOP_PROMOTION_BONUS_ENERGY_TH,
	SHOP_PROMOTION_CRYSTAL_MILEAGE_TH,
	SHOP_PROMOTION_LUCKY_WHEEL_TH,
	SHOP_PROMOTION_SPECIAL_TH
}
public enum eShopTemplateOverlapType
{
	E_OVERLAP_IMPOSSIBLE,
	E_OVERLAP_POSSIBLE
}
/// <summary>
/// Explicit values run 0 to 18 with no gaps.
/// </summary>
public enum eShopTemplateProperty
{
	ITEM_TYPE = 0,
	DATA_ID = 1,
	ITEM_COUNT = 2,
	COST_ID = 3,
	COST_COUNT = 4,
	OVERLAP_TYPE = 5,
	ITEM_INFO_TYPE = 6,
	ICON_NAME = 7,
	ITEM_NAME = 8,
	TOOLTIP = 9,
	IN_APP_PURCHASE_ID = 10,
	POST_TEMPLATE = 11,
	PACKAGE_POPUP_TEMPLATE = 12,
	MAX_BUY_COUNT = 13,
	SPECIAL_ACTIVITY_ID = 14,
	BUY_COUNT = 15,
	CHANGE_POST_TEMPLATE = 16,
	SORT_ORDER = 17,
	RESET_CYCLE = 18
}
public enum eShopTemplateType
{
	E_ITEM_TEMPLATE_ID,
	E_ITEM_GROUP_ID
}
public enum eShopType_Thai {
	E_NONE_USE,
	E_GENEAL,
	E_PACAKAGE,
	E_PROMOTION,
}
/// <summary>
/// SHOP_PROMOTION_SPECIAL_TH is 23 here and 25 in eShopPageType; the offset of 2 holds for every
/// shared name.
/// </summary>
public enum eShopViewListType
{
	NONE,
	SHOP_RECOMMEND_PACKAGE_TH,
	SHOP_BEGINNER_PACKAGE_TH,
	SHOP_GROWTH_PACKAGE_TH,
	SHOP_HERO_PACKAGE_TH,
	SHOP_SUPER_RARE_PACKAGE_TH,
	SHOP_FORTUNE_PACKAGE_TH,
	SHOP_MEMBER_PACKAGE_TH,
	SHOP_SPECIAL_PACKAGE_TH,
	SHOP_FASHION_PACKAGE_TH,
	SHOP_GENERAL_PACKAGE_TH_BOOSTER,
	SHOP_GENERAL_PACKAGE_TH_RUNE,
	SHOP_GENERAL_PACKAGE_TH_EXPPOTION,
	SHOP_GENERAL_PACKAGE_TH_ORE,
	SHOP_GENERAL_PACKAGE_TH_EQUIPMENT,
	SHOP_GENERAL_PACKAGE_TH_ENHANCE,
	SHOP_PROMOTION_FIRST_TOPUP_TH,
	SHOP_PROMOTION_WEALTH_CRYSTAL_TH,
	SHOP_PROMOTION_WEALTH_TICKET_TH,
	SHOP_PROMOTION_WEALTH_GOLD_TH,
	SHOP_PROMOTION_BONUS_ENERGY_TH,
	SHOP_PROMOTION_CRYSTAL_MILEAGE_TH,
	SHOP_PROMOTION_LUCKY_WHEEL_TH,
	SHOP_PROMOTION_SPECIAL_TH
}
public enum eShortCutConditionType
{
	E_SHORT_CUT_CONDITION_NONE = 0,
	E_SHORT_CUT_CONDITION_SLEF_CONDITION,
	E_SHORT_CUT_CONDITION_STAGE_CONDITION
}
public enum eShortCutMasterPageSubType
{
	E_MASTER_PAGE_SUBTYPE_NONE = 0,
	E_MASTER_PAGE_SUBTYPE_SKILL,
	E_MASTER_PAGE_SUBTYPE_EVOLUTION,
	E_MASTER_PAGE_SUBTYPE_RUNE
}
/// <summary>
/// SHOP_PROMOTION_LUCKY_WHEEL_TH is 0 here, but 24 in eShopPageType and 22 in eShopViewListType, so
/// the same name does not carry the same integer across these enums.
/// </summary>
public enum eShortCutRouletteSubmenu
{
	SHOP_PROMOTION_LUCKY_WHEEL_TH = 0,
	SHOP_PROMOTION_LUCKY_WHEEL_TH_GOLD = 1,
	SHOP_PROMOTION_LUCKY_WHEEL_TH_BONUS = 2
}
/// <summary>
/// Values are explicit 0 to 3, and 0 means no shortcut.
/// </summary>
public enum eShortCutType
{
	E_SHORT_CUT_TYPE_NONE = 0,
	E_SHORT_CUT_TYPE_STAGE = 1,
	E_SHORT_CUT_TYPE_EPISODE = 2,
	//UI
	E_SHORT_CUT_TYPE_UI = 3
}
/// <summary>
/// E_PRESSTYPE_SHORT is 0 and so is also the default value.
/// </summary>
public enum ePressType {
    E_PRESSTYPE_SHORT, E_PRESSTYPE_LONG
}
