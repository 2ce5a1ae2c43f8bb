/// <summary>
/// Enums that describe posts and the post box, each with implicit values counted from zero in
/// declaration order.
/// </summary>
public enum ePostAliveTimeType
{
	START_TIME,
	END_TIME,
}

public enum ePostBoxGridMode
{
	INCLUDE_ALL_ACCEPT,
	EXCLUDE_ALL_ACCEPT,
}

public enum ePostBoxModeType
{
	E_POSTBOX_NORMAL,
	E_POSTBOX_LOTTERY,
	E_POSTBOX_BOOSTER,
	/// <summary>
	/// E_POSTBOX_MAX is 3, the number of modes declared before it; E_POSTBOX_BOOSTER here is 2 and
	/// is a separate constant from the tab enum's member of the same name.
	/// </summary>
	E_POSTBOX_MAX,
}

public enum ePostBoxStringType
{
	E_POST_BOX_STRING_TABLE,
	E_POST_BOX_STRING_CUSTOM,
}

public enum ePostBoxTabType
{
	E_POSTBOX_GIFT,
	E_POSTBOX_CLAW,
	E_POSTBOX_BOOSTER,
	/// <summary>
	/// E_POSTBOX_TAB_COUNT is 3, one past the last tab.
	/// </summary>
	E_POSTBOX_TAB_COUNT,
}

public enum ePostDataIDType
{
	NO_ITEM,
	ITEM_TEMPLATE_ID,
	ITEM_PACKAGE_ID,
}

public enum ePostReasonType
{
	None,
	ArenaSeasonReward,
	WorldBossSeasonReward,
	EmergenceRaidReward_Discoverer,
	DailyMission,
	WeeklyMission,
	Quest,
	Achievement,
	PushEvent,
	SpecialMission,
	EpisodeStarMission,
	GachaMileage,
	FriendshipPoint,
	GamePlay_Stage,
	GamePlay_Arena,
	GamePlay_Worldboss,
	GamePlay_MasterPrison,
	GamePlay_RuneWarehouse,
	GamePlay_GoldGoblin,
	GamePlay_TrialDungeon,
	Attendance,
	DisposableRewardItem,
	EmergenceRaidReward_Contribution,
	GuildShrineReward,
	KakaoFriendJoinReward,
	KakaoFriendAccumulateInviteReward,
	Shop,
	SecretShop,
	PackageShop,
	ArenaShop,
	GuildShop,
	KakaoFriendInviteReward,
	Attendance_P,
	GameEventTime,
	/// <summary>
	/// GiftItem is 34; adding a reason anywhere but the end renumbers every reason after it.
	/// </summary>
	GiftItem,
}

public enum ePostTemplateDataType
{
	POST_RECEIVE_TYPE,
	DATA_ID_TYPE,
	DATA_ID,
	DATA_ID_COUNT,
	POST_TITLE,
	POST_TOOLTIP,
	POST_ICON,
	POST_ALIVE_TIME_TYPE,
	POST_ALIVE_TIME_YEAR,
	POST_ALIVE_TIME_MONTH,
	POST_ALIVE_TIME_DAY,
	POST_ALIVE_TIME_HOUR,
	POST_ALIVE_TIME_MINUTE,
}
