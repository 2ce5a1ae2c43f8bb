/*
 * Declares the numeric codes the guild code shares: message kinds, member ranks, skill lines,
 * template table keys, content and permission bit flags, quit reasons, journal entries, join
 * rules, and member-screen sort and tab indices. Members with explicit numbers keep them; implicit
 * ones follow declaration order, so reordering or inserting members changes their values.
 */
using UnityEngine;

/// <summary>
/// Only TYPE_NONE is pinned to 0, and each later member counts up by one in declaration order, so
/// TYPE_CONNECTED is 1 and TYPE_DISCONNECTED is 2. Inserting a member shifts every value after it.
/// </summary>
public enum eGuildMessageType
{
	TYPE_NONE	 						= 0,

	#region Glocal
	TYPE_CONNECTED,
	TYPE_DISCONNECTED,
	
	TYPE_GUILD_FOUNDATION,
	TYPE_GUILD_EMBLEM_CHANGE,
	TYPE_GUILD_NOTICE_CHANGE,
	TYPE_GUILD_QUIT,
	TYPE_GUILD_RULE_CHANGE,
	
	TYPE_GUILD_APPLY_ACCEPT,
	TYPE_GUILD_APPLY_DENY,
	
	TYPE_GUILD_MEMBER_RANK_CHANGE,
	TYPE_GUILD_MEMBER_BANISH,
	TYPE_GUILD_DISPERSE,
	
	TYPE_GUILD_APPLY,
	TYPE_GUILD_APPLY_CANCEL,
	
	TYPE_GUILD_DONATE,

	TYPE_GUILD_SEARCH_GUILD_BY_NAME,
	TYPE_GUILD_RECOMMEND_LIST,
	
	TYPE_GUILD_REQUEST_GUILD_INFO_REFRESH,
	
	TYPE_GUILD_SKILL_LEVEL_UP,
	TYPE_GUILD_SKILL_RESET,

	TYPE_GUILD_CLAIM_REWARD,

	TYPE_GUILD_SHRINE_POINT_DEDICATE,
	
	TYPE_GUILD_JOURNAL_UPDATE,
	
	TYPE_GUILD_NOTICE_CONFIRM,

	TYPE_GUILD_CHEAT_EXP_INCREASE,
	TYPE_GUILD_WITHDRAW_GAME,
	#endregion
	
	#region Local
	/// <summary>
	/// The Local region continues the same count after TYPE_GUILD_WITHDRAW_GAME instead of
	/// restarting, so no value repeats one from the first region.
	/// </summary>
	TYPE_GUILD_INFO_REFRESH,
	TYPE_GUILD_MEMBER_INFO_REFRESH,
	
	//request's result message
	TYPE_GUILD_RETURN_CONNECTED,
	
	TYPE_GUILD_RETURN_FOUNDATION,
	TYPE_GUILD_RETURN_EDIT_EMBLEM,
	TYPE_GUILD_RETURN_EDIT_NOTICE,
	TYPE_GUILD_RETURN_EDIT_JOIN_RULE,
	
	TYPE_GUILD_RETURN_APPLY_ACCEPT,
	TYPE_GUILD_RETURN_APPLY_DENY,
	
	TYPE_GUILD_RETURN_CHANGE_RANK,
	TYPE_GUILD_RETURN_CHANGE_LEADER,
	TYPE_GUILD_RETURN_BANISH,
	TYPE_GUILD_RETURN_DISPERSE,
	
	TYPE_GUILD_RETURN_APPLY,
	TYPE_GUILD_RETURN_APPLY_CANCEL,
	
	TYPE_GUILD_RETURN_DONATE,
	
	TYPE_GUILD_RETURN_SEARCH_GUILD,
	TYPE_GUILD_RETURN_RECOMMEND_LIST,
	TYPE_GUILD_RETURN_QUIT,
	
	TYPE_GUILD_RETURN_SKILL_LEVEL_UP,
	TYPE_GUILD_RETURN_SKILL_RESET,
	
	TYPE_GUILD_RETURN_CLAIM_REWARD,
	
	TYPE_GUILD_RETURN_NOTICE_CONFIRM,
	TYPE_GUILD_RETURN_GUILD_UPDATE_BROADCAST,
	#endregion


}

public enum eGuildMemberRank
{
	/// <summary>
	/// Numbering starts at 1, so default(eGuildMemberRank), which is 0, matches no named member.
	/// TYPE_RANK_2 and TYPE_RANK_3 are only one apart, at 200 and 201.
	/// </summary>
	TYPE_NONE 								= 1,
	TYPE_APPLICATION						= 2,
	TYPE_APPLICATION_BANISH 				= 3,
	TYPE_APPLICATION_DENY 					= 4,
	TYPE_NORMAL_QUIT 						= 5,
	
	TYPE_RANK_1								= 100,
	
	TYPE_RANK_2								= 200,
	
	TYPE_RANK_3								= 201,
	TYPE_RANK_4								= 300,
	
	TYPE_MAX								= 301
}


//20140117 add, 현재 길드에서 스킬 관련하여 데이터를 주고 받을때 해석하기 위해서 사용하는 스킬 라인에 대해서 정의해준다.
public enum eGuildSkillLineType
{
	TYPE_NONE									= 0,
	
	//스킬 라인은 카테고리로 정의되어 있고, 카테고리에 따라서 스킬이 파생된다.
	CATEGORY_SKILL_START						= 1000,
	/// <summary>
	/// Skill lines follow the category start of 1000 and run from 1001 to 1006.
	/// </summary>
	TYPE_EXP_BONUS								= 1001,
	TYPE_MONEY_BONUS							= 1002,
	
	TYPE_GUILD_EXP_BONUS						= 1003,
	TYPE_GUILD_CRYSTAL_BONUS					= 1004,
	
	TYPE_GUILD_SHOP_DISCOUNT					= 1005,
	
	TYPE_ACTIONPOINT_RECHARGE_CYCLE_REDUCTION	= 1006	//액션 포인트 충전 주기 단축
}

//20140117 add, guild_.xls의 스킬 데이터 테이블과 관련하여서 설정을 해주기 위해서 명시한다.
public enum eGuildTemplateDataType
{
	GUILD_LEVELUP_TABLE,		//길드 레벨에 대한 정보를 담기 위해서
	GUILD_MARK_TABLE,			//길드 엠블렘에 대한 정보를 담기 위해서
	GUILD_REQUIRE_GOLD,			//길드를 생성하는 데에 필요한 골드 값
	GUILD_NAME_MAX_LENGTH,		//길드 명에 대한 최대 길이
	GUILD_MAX_LEVEL,			//길드에서 최대 레벨에 값 찾기
	GUILD_MEMBER_MAX_COUNT,		//길드원에 대한 최대 데이터
	GUILD_NOTICE_MAX,			//길드 공지에 대한 최대 길이
}

/// <summary>
/// Bits 0 to 2 mark content and bits 15 to 30 mark skill advance steps, so SHRINE | BATTLE is 3.
/// Bit 30 is the highest used, which keeps every member positive as an int.
/// </summary>
[System.Flags]
public enum eGuildContent
{
	None				= 0,
	SHRINE				= (1 << 0),
	BATTLE				= (1 << 1),
	TRADE_SOULSTONE		= (1 << 2),
	
	SKILL_ADVANCE_1		= (1 << 15),
	SKILL_ADVANCE_2		= (1 << 16),
	SKILL_ADVANCE_3		= (1 << 17),
	SKILL_ADVANCE_4		= (1 << 18),

	SKILL_ADVANCE_5		= (1 << 19),
	SKILL_ADVANCE_6		= (1 << 20),
	SKILL_ADVANCE_7		= (1 << 21),
	SKILL_ADVANCE_8		= (1 << 22),

	SKILL_ADVANCE_9		= (1 << 23),
	SKILL_ADVANCE_10	= (1 << 24),
	SKILL_ADVANCE_11	= (1 << 25),
	SKILL_ADVANCE_12	= (1 << 26),

	SKILL_ADVANCE_13	= (1 << 27),
	SKILL_ADVANCE_14	= (1 << 28),
	SKILL_ADVANCE_15	= (1 << 29),
	SKILL_ADVANCE_16	= (1 << 30)
}

public enum eGuildQuitReason
{
	None				= 0,
	Normal_Quit			= 1,
	Guild_Disperse		= 2,
	Banished			= 3
}

public enum eGuildJournalType
{
	None				= 0,
	Donation			= 1,
	Equip_Enhanced		= 2,
	Equip_Acquired		= 3,
	Master_Enhanced		= 4,
	Master_Acquired		= 5,
	Guild_Battle		= 6
}

public enum eGuildMemberType
{
	None = 0,
	Applicant = 1,
	Member = 2
}

public enum eGuildMemberJoinRule
{
	None				= 0,
	Deny				= 1,
	Auto				= 2,
	Approval			= 3
}

/// <summary>
/// ALL is -1, which sets every bit of the int, so (ALL &amp; BANISH) != 0 is true. CHANGE_RANK |
/// BANISH gives 9.
/// </summary>
[System.Flags]
public enum eGuildPermissionType
{
	NONE			= 0,
	CHANGE_RANK		= (1 << 0),
	ACCEPT_APPLY	= (1 << 1),
	DENY_APPLY		= (1 << 2),
	BANISH			= (1 << 3),
	DISPERSE		= (1 << 4),
	EDIT_EMBLEM		= (1 << 5),
	EDIT_NOTICE		= (1 << 6),
	EDIT_JOIN_RULE	= (1 << 7),
	EDIT_SKILL		= (1 << 8),
	ALL				= -1
}
internal enum eGuildMemberSortType 
{
	Donation		= 0,
	ConnectTime		= 1,
	Level			= 2,
	Rank			= 3,
	/// <summary>
	/// COUNT is 4, the number of sort types declared before it.
	/// </summary>
	COUNT			= 4,
}

internal enum eGuildMemberTabs
{
	Info		= 0,
	MemberList	= 1,
	Skill		= 2,
	Donation	= 3,
	Journal		= 4,
	JoinRule	= 5,
	COUNT		= 6,
}

internal enum eGuildRecommendListTab
{
	Recommend	= 0,
	Search		= 1
}
