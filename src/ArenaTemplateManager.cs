/*
 * Loads the arena data table and serves the parsed values to the rest of the game through
 * read-only properties and GetMatchTemplate. Init passes the table name and the LoadArenaTableInfo
 * callback to LoadDataFile. That callback walks the root object's keys, turns each key into an
 * ArenaTableKey and hands its value to one loader, which fills one field: tier icons, UI sprite
 * names, scoring factors, match-list templates, settings or defence-tower rows. The enums here
 * supply the JSON key strings, because the UI, factor and setting loaders look up each value by a
 * member name. Until a section is loaded, its field keeps its initial value.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Each member name is also the JSON column key that LoadArenaUIInfo reads for the field of the
/// same name, so renaming a member changes which column is read.
/// </summary>
public enum ArenaPVPUISpriteInfo
{
	ENEMY_LIST_TOOLTIP,
	BATTLE_HISTORY_TOOLTIP,
	REWARD_LIST_TOOLTIP,
	REWARD_POPUP_TITLE,
	REWARD_POPUP_TOOLTIP_1,
	REWARD_POPUP_TOOLTIP_2,
	ATTACK_TEAM_INFO_TITLE,
	DEFENCE_TEAM_INFO_TITLE,
	ATTACK_TEAM_FORMATION,
	DEFENCE_TEAM_FORMATION,
	ARENA_AUTO_PLAY_TOOLTIP,
	WIN_POPUP_TITLE,
	WIN_POPUP_TOOLTIP,
	LIST_RESET_POPUP_TITLE,
	LIST_RESET_POPUP_TOOLTIP,
	LIST_RESET_POPUP_TOOLTIP_2,
	FORCE_QUIT_TITLE,
	FORCE_QUIT_TOOLTIP,
	DEFENCE_TEAM_SAVE_CONFIRM_TITLE,
	DEFENCE_TEAM_SAVE_CONFIRM_TOOLTIP,
	DEFENCE_TEAM_SAVE_TITLE,
	DEFENCE_TEAM_SAVE_TOOLTIP,
	ATTACK_SUCCESS_ICON,
	ATTACK_FAIL_ICON,
	DEFENCE_SUCCESS_ICON,
	DEFENCE_FAIL_ICON,
	REVENGE_SUCCESS_ICON,
	REVENGE_FAIL_ICON,
	TROPHY_RANK_1,
	TROPHY_RANK_2,
	TROPHY_RANK_3,
	ARENA_REVENGE_BUTTON_ICON,
	ARENA_ATTACK_BUTTON_ICON,
	ARENA_WIN_ICON,
	ARENA_LOSE_ICON,
	ARENA_RETRY_ICON,
	ARENA_ATTACK_TEAM_INFO_ICON,
	ARENA_DEFENCE_TEAM_INFO_ICON,
	ARENA_TOWER_FIRE_GAGE,
	ARENA_TOWER_WATER_GAGE,
	ARENA_TOWER_NATURE_GAGE,
	HERO_LEVEL_LIMIT,
	BATTLE_HISTORY_BLANK_TOOLTIP,
	NO_GUILD_TOOLTIP,
	SPECIFIC_RANK_TOOLTIP,
	SPECIFIC_RANK_OVER_TOOLTIP,
	RANK_CALCULATION_TOOLTIP,
	ARENA_TOWER_LEVELUP_CANCEL_TITLE,
	ARENA_TOWER_LEVELUP_CANCEL_TOOLTIP,
}

// 아레나 관련 수치테이블
public enum ArenaFactorDataType
{	
	/// <summary>
	/// LoadArenaFactor passes each member's ToString() to JSONDataStruct, so these names must match
	/// the factor table's column names.
	/// </summary>
	WIN_LP_FACTOR,
	SUCCESSIVE_WIN_LP_FACTOR,
	LOSE_LP_FACTOR,
	SUCCESSIVE_LOSE_LP_FACTOR,
	MAX_SUCCESSIVE,
	WIN_ARENA_POINT_FACTOR_A,
	WIN_ARENA_POINT_FACTOR_B,
	WIN_ARENA_POINT_FACTOR_C,
	LOSE_ARENA_POINT_FACTOR,
	WIN_ARENA_CRYSTAL,
	LOSE_ARENA_CRYSTAL
}

/// <summary>
/// LoadArenaSettingData uses member names from this enum, via ToString(), as column keys.
/// </summary>
public enum ArenaSettingDataType
{
	ENEMY_LIST_RESET_ITEM,			// 상대목록 재탐색 가능한 아이템
	ENEMY_LIST_RESET_ITEM_COUNT,	// 상대목록 재탐색 가능한 아이템 수
	TIER_RATING_GAP,				// 상대목록 선정을 위한 티어점수 Gap
	MAX_HERO_LEVEL,					// 적용된 Hero 레벨 제한
	TICKET_RESET_MAX_COUNT,			// 입장권 리셋 가능한 최대 횟수
	TICKET_RESET_ITEM,				// 입장권 리셋 가능한 아이템
	TICKET_RESET_ITEM_COUNT,		// 입장권 리셋 가능한 아이템 수
};

/// <summary>
/// Holds the parsed arena tables; every private field below is written only by its loader in this
/// class and read through the matching property.
/// </summary>
public class ArenaTemplateManager : BaseManager<ArenaTemplateManager>
{
	public const float ResetStartDelayTime		= 300f;
	public const float DefaultLadderPoint		= 1200f;
	public const float DefaultArenaScore		= 1000f;
	public const int ListEnemyMax				= 10;
	public const int ListHistoryMax				= 30;
	public const int ListRankingMax				= 30;

	/// <summary>
	/// Declaring this before OneMinute is legal for constants; because OneMinute is Int64,
	/// 600,000,000 × 60 = 36,000,000,000 is computed in 64 bits.
	/// </summary>
	public const Int64 EnemyListChangePeriod   	= OneMinute * 60;
	public const Int64 EnemyListRefreshPeriod	= OneMinute * 1;
	/// <summary>
	/// The right-hand side is int arithmetic giving 600,000,000, which fits in Int32 before
	/// widening and equals TimeSpan.TicksPerMinute.
	/// </summary>
	public const Int64 OneMinute				= 10 * 1000 * 1000 * 60;

	public const int StageGrade					= 400;
	public const int StageEpisodeID				= 1;
	public const int StageID					= 1;

	/// <summary>
	/// Stays null until LoadArenaInfo receives an array, so ScoreData can return null.
	/// </summary>
	ArenaScoreDataInfo m_scoreData				= null;					//! 승패 점수들	
	ArenaPVP_UISpriteInfo m_UISpriteInfo;
	/// <summary>
	/// Keyed by the positive integer parsed from each match-list key, and never cleared in this
	/// class.
	/// </summary>
	Dictionary<int, ArenaMatchListTemplate> m_dicArenaMatchListData	= new Dictionary<int, ArenaMatchListTemplate>();
	stArenaFactorData m_arenaFactorData;
	stArenaSettingData m_arenaSettingData;
	List <stArenaDefenceTowerData> m_listarenaDefenceTowerData	= new List<stArenaDefenceTowerData>();

	#region --- Get && Set	
	//-------------------------------------------------------------------------------------------
	public ArenaScoreDataInfo ScoreData
	{
		get
		{
			return m_scoreData;
		}
	}

	public ArenaPVP_UISpriteInfo SpriteNameInfo
	{
		get
		{
			return m_UISpriteInfo;
		}
	}

	public stArenaFactorData ArenaFactorData
	{
		get
		{
			return m_arenaFactorData;
		}
	}

	/// <summary>
	/// Returns the live dictionary itself, so a caller can add or remove loaded templates.
	/// </summary>
	public Dictionary<int, ArenaMatchListTemplate> DicArenaMatchListData
	{
		get
		{
			return m_dicArenaMatchListData;
		}
	}

	public stArenaSettingData ArenaSettingData
	{
		get
		{
			return m_arenaSettingData;
		}
	}

	public List <stArenaDefenceTowerData> ListArenaDefenceTowerDate
	{
		get
		{
			return m_listarenaDefenceTowerData;
		}
	}
	#endregion

	//! Initialize
	public override void Init()
	{
		// Only registers the file and callback; no field here is filled until LoadArenaTableInfo
		// receives the parsed root.
		LoadDataFile("ARENA_TABLE", LoadArenaTableInfo, eLoadDataPriority.NORMAL);
	}

	private void LoadArenaTableInfo(JSONNode root)
	{
		// A root that is not a JSON object, such as an array, is ignored entirely.
		JSONObject objRoot = root as JSONObject;
		if (null == objRoot)
			return;

		foreach (KeyValuePair<string, JSONNode> pair in objRoot)
		{
			if (string.IsNullOrEmpty(pair.Key))
				continue;

			ArenaTableKey tableType;
			try
			{
				// Enum.Parse is case-sensitive and throws for a name that is not an ArenaTableKey
				// member, so that section is skipped; a numeric key such as "2" parses without
				// error and is routed by its value.
				tableType = (ArenaTableKey)Enum.Parse(typeof(ArenaTableKey), pair.Key);
			}
			catch (Exception)
			{
				continue;
			}

			// The as-cast gives null for a non-array value, and each array loader returns early on
			// null; the match-list section is read as an object instead.
			JSONArray arrayNode = pair.Value as JSONArray;

			// ArenaTableKey values with no case here are parsed and then ignored.
			switch (tableType)
			{
				case ArenaTableKey.ARENA_INFO:				LoadArenaInfo(arrayNode);				break;
				case ArenaTableKey.ARENA_UI_INFO:			LoadArenaUIInfo(arrayNode);				break;
				case ArenaTableKey.ARENA_FACTOR_TABLE:		LoadArenaFactor(arrayNode);				break;
				case ArenaTableKey.ARENA_MATCH_LIST_TEMPLATE:LoadArenaMatchList(pair.Value as JSONObject);	break;
				case ArenaTableKey.ARENA_SETTING:			LoadArenaSettingData(arrayNode);		break;
				case ArenaTableKey.ARENA_DEFENCE_TOWER_INIT_INFO:LoadArenaDefenceTowerTable(arrayNode);	break;
			}
		}
	}

	//! Load ArenaTable Info
	private void LoadArenaInfo(JSONArray arrayNode)
	{
		if (null == arrayNode)
			return;

		// A new ArenaScoreDataInfo replaces any earlier one, so a second load discards previously
		// added tiers instead of merging with them.
		m_scoreData = new ArenaScoreDataInfo();

		foreach (JSONNode child in arrayNode)
		{
			// ToString("F") on an enum without flags gives the member name, for example
			// "ARENA_GRADE", which is used as the column key.
			int grade = child[eArenaScoreProperty.ARENA_GRADE.ToString("F")].AsInt;

			ArenaIconInfo tireData = new ArenaIconInfo();
			tireData.nArenaGrade = grade;
			tireData.strEmblemImage = child[eArenaScoreProperty.LEAGUE_EMBLEM_IMAGE.ToString("F")];
			tireData.strFlagImage = child[eArenaScoreProperty.LEAGUE_FLAG_IMAGE.ToString("F")];
			tireData.strLeague_Name = child[eArenaScoreProperty.LEAGUE_NAME.ToString("F")];
			tireData.strLeague_Tier_Name = child[eArenaScoreProperty.LEAGUE_TIER_NAME.ToString("F")];

			m_scoreData.AddTireLevel(grade, tireData);
		}
	}

	void LoadArenaUIInfo(JSONArray arrayNode)
	{
		// Only the first row is read and later rows are ignored; an empty or missing array leaves
		// every sprite name as it was.
		if (null != arrayNode && arrayNode.Count > 0)
		{

			JSONNode child = arrayNode[0];

			// Each field reads the column named after the enum member with the same name, so a new
			// sprite entry needs both a new enum member and a matching assignment.
			m_UISpriteInfo.ENEMY_LIST_TOOLTIP				= child[ArenaPVPUISpriteInfo.ENEMY_LIST_TOOLTIP.ToString("F")];
			m_UISpriteInfo.BATTLE_HISTORY_TOOLTIP			= child[ArenaPVPUISpriteInfo.BATTLE_HISTORY_TOOLTIP.ToString("F")];
			m_UISpriteInfo.REWARD_LIST_TOOLTIP				= child[ArenaPVPUISpriteInfo.REWARD_LIST_TOOLTIP.ToString("F")];
			m_UISpriteInfo.REWARD_POPUP_TITLE				= child[ArenaPVPUISpriteInfo.REWARD_POPUP_TITLE.ToString("F")];
			m_UISpriteInfo.REWARD_POPUP_TOOLTIP_1			= child[ArenaPVPUISpriteInfo.REWARD_POPUP_TOOLTIP_1.ToString("F")];
			m_UISpriteInfo.REWARD_POPUP_TOOLTIP_2			= child[ArenaPVPUISpriteInfo.REWARD_POPUP_TOOLTIP_2.ToString("F")];

			m_UISpriteInfo.ATTACK_TEAM_INFO_TITLE			= child[ArenaPVPUISpriteInfo.ATTACK_TEAM_INFO_TITLE.ToString("F")];
			m_UISpriteInfo.DEFENCE_TEAM_INFO_TITLE			= child[ArenaPVPUISpriteInfo.DEFENCE_TEAM_INFO_TITLE.ToString("F")];

			m_UISpriteInfo.ATTACK_TEAM_FORMATION			= child[ArenaPVPUISpriteInfo.ATTACK_TEAM_FORMATION.ToString("F")];
			m_UISpriteInfo.DEFENCE_TEAM_FORMATION			= child[ArenaPVPUISpriteInfo.DEFENCE_TEAM_FORMATION.ToString("F")];

			m_UISpriteInfo.ARENA_AUTO_PLAY_TOOLTIP			= child[ArenaPVPUISpriteInfo.ARENA_AUTO_PLAY_TOOLTIP.ToString("F")];

			m_UISpriteInfo.WIN_POPUP_TITLE					= child[ArenaPVPUISpriteInfo.WIN_POPUP_TITLE.ToString("F")];
			m_UISpriteInfo.WIN_POPUP_TOOLTIP				= child[ArenaPVPUISpriteInfo.WIN_POPUP_TOOLTIP.ToString("F")];

			m_UISpriteInfo.LIST_RESET_POPUP_TITLE			= child[ArenaPVPUISpriteInfo.LIST_RESET_POPUP_TITLE.ToString("F")];
			m_UISpriteInfo.LIST_RESET_POPUP_TOOLTIP			= child[ArenaPVPUISpriteInfo.LIST_RESET_POPUP_TOOLTIP.ToString("F")];
			m_UISpriteInfo.LIST_RESET_POPUP_TOOLTIP_2		= child[ArenaPVPUISpriteInfo.LIST_RESET_POPUP_TOOLTIP_2.ToString("F")];

			m_UISpriteInfo.FORCE_QUIT_TITLE					= child[ArenaPVPUISpriteInfo.FORCE_QUIT_TITLE.ToString("F")];
			m_UISpriteInfo.FORCE_QUIT_TOOLTIP				= child[ArenaPVPUISpriteInfo.FORCE_QUIT_TOOLTIP.ToString("F")];

			m_UISpriteInfo.DEFENCE_TEAM_SAVE_CONFIRM_TITLE	= child[ArenaPVPUISpriteInfo.DEFENCE_TEAM_SAVE_CONFIRM_TITLE.ToString("F")];
			m_UISpriteInfo.DEFENCE_TEAM_SAVE_CONFIRM_TOOLTIP= child[ArenaPVPUISpriteInfo.DEFENCE_TEAM_SAVE_CONFIRM_TOOLTIP.ToString("F")];

			m_UISpriteInfo.ATTACK_SUCCESS_ICON				= child[ArenaPVPUISpriteInfo.ATTACK_SUCCESS_ICON.ToString("F")];
			m_UISpriteInfo.ATTACK_FAIL_ICON					= child[ArenaPVPUISpriteInfo.ATTACK_FAIL_ICON.ToString("F")];
			m_UISpriteInfo.DEFENCE_SUCCESS_ICON				= child[ArenaPVPUISpriteInfo.DEFENCE_SUCCESS_ICON.ToString("F")];
			m_UISpriteInfo.DEFENCE_FAIL_ICON				= child[ArenaPVPUISpriteInfo.DEFENCE_FAIL_ICON.ToString("F")];
			m_UISpriteInfo.REVENGE_SUCCESS_ICON				= child[ArenaPVPUISpriteInfo.REVENGE_SUCCESS_ICON.ToString("F")];
			m_UISpriteInfo.REVENGE_FAIL_ICON				= child[ArenaPVPUISpriteInfo.REVENGE_FAIL_ICON.ToString("F")];

			m_UISpriteInfo.TROPHY_RANK_1					= child[ArenaPVPUISpriteInfo.TROPHY_RANK_1.ToString("F")];
			m_UISpriteInfo.TROPHY_RANK_2					= child[ArenaPVPUISpriteInfo.TROPHY_RANK_2.ToString("F")];
			m_UISpriteInfo.TROPHY_RANK_3					= child[ArenaPVPUISpriteInfo.TROPHY_RANK_3.ToString("F")];

			m_UISpriteInfo.ARENA_REVENGE_BUTTON_ICON		= child[ArenaPVPUISpriteInfo.ARENA_REVENGE_BUTTON_ICON.ToString("F")];
			m_UISpriteInfo.ARENA_ATTACK_BUTTON_ICON			= child[ArenaPVPUISpriteInfo.ARENA_ATTACK_BUTTON_ICON.ToString("F")];
			
			m_UISpriteInfo.ARENA_WIN_ICON					= child[ArenaPVPUISpriteInfo.ARENA_WIN_ICON.ToString("F")];
			m_UISpriteInfo.ARENA_LOSE_ICON					= child[ArenaPVPUISpriteInfo.ARENA_LOSE_ICON.ToString("F")];
			m_UISpriteInfo.ARENA_RETRY_ICON					= child[ArenaPVPUISpriteInfo.ARENA_RETRY_ICON.ToString("F")];

			m_UISpriteInfo.ARENA_ATTACK_TEAM_INFO_ICON		= child[ArenaPVPUISpriteInfo.ARENA_ATTACK_TEAM_INFO_ICON.ToString("F")];
			m_UISpriteInfo.ARENA_DEFENCE_TEAM_INFO_ICON		= child[ArenaPVPUISpriteInfo.ARENA_DEFENCE_TEAM_INFO_ICON.ToString("F")];

			m_UISpriteInfo.ARENA_TOWER_FIRE_GAGE			= child[ArenaPVPUISpriteInfo.ARENA_TOWER_FIRE_GAGE.ToString("F")];
			m_UISpriteInfo.ARENA_TOWER_WATER_GAGE			= child[ArenaPVPUISpriteInfo.ARENA_TOWER_WATER_GAGE.ToString("F")];
			m_UISpriteInfo.ARENA_TOWER_NATURE_GAGE			= child[ArenaPVPUISpriteInfo.ARENA_TOWER_NATURE_GAGE.ToString("F")];
			m_UISpriteInfo.HERO_LEVEL_LIMIT					= child[ArenaPVPUISpriteInfo.HERO_LEVEL_LIMIT.ToString("F")];
			m_UISpriteInfo.DEFENCE_TEAM_SAVE_TITLE			= child[ArenaPVPUISpriteInfo.DEFENCE_TEAM_SAVE_TITLE.ToString("F")];
			m_UISpriteInfo.DEFENCE_TEAM_SAVE_TOOLTIP		= child[ArenaPVPUISpriteInfo.DEFENCE_TEAM_SAVE_TOOLTIP.ToString("F")];

			m_UISpriteInfo.BATTLE_HISTORY_BLANK_TOOLTIP		= child[ArenaPVPUISpriteInfo.BATTLE_HISTORY_BLANK_TOOLTIP.ToString("F")];
			m_UISpriteInfo.NO_GUILD_TOOLTIP					= child[ArenaPVPUISpriteInfo.NO_GUILD_TOOLTIP.ToString("F")];
			m_UISpriteInfo.SPECIFIC_RANK_TOOLTIP			= child[ArenaPVPUISpriteInfo.SPECIFIC_RANK_TOOLTIP.ToString("F")];
			m_UISpriteInfo.SPECIFIC_RANK_OVER_TOOLTIP		= child[ArenaPVPUISpriteInfo.SPECIFIC_RANK_OVER_TOOLTIP.ToString("F")];
			m_UISpriteInfo.RANK_CALCULATION_TOOLTIP			= child[ArenaPVPUISpriteInfo.RANK_CALCULATION_TOOLTIP.ToString("F")];
			m_UISpriteInfo.ARENA_TOWER_LEVELUP_CANCEL_TITLE = child[ArenaPVPUISpriteInfo.ARENA_TOWER_LEVELUP_CANCEL_TITLE.ToString("F")];
			m_UISpriteInfo.ARENA_TOWER_LEVELUP_CANCEL_TOOLTIP = child[ArenaPVPUISpriteInfo.ARENA_TOWER_LEVELUP_CANCEL_TOOLTIP.ToString("F")];
		}
	}

	void LoadArenaFactor(JSONArray arrayNode)
	{
		// Exactly one row is required; zero rows or several rows leave all factor values
		// unchanged.
		if ((null == arrayNode) || ( arrayNode.Count != 1 ))
		{
			return;
		}
			
		JSONNode child = arrayNode[0];

		if ( null == child )
		{
			return;
		}

		// MAX_SUCCESSIVE and the two crystal values are read as ints, and the other eight factors
		// as floats.
		m_arenaFactorData.WIN_LP_FACTOR = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.WIN_LP_FACTOR.ToString() );
		m_arenaFactorData.SUCCESSIVE_WIN_LP_FACTOR = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.SUCCESSIVE_WIN_LP_FACTOR.ToString() );
		m_arenaFactorData.LOSE_LP_FACTOR = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.LOSE_LP_FACTOR.ToString() );
		m_arenaFactorData.SUCCESSIVE_LOSE_LP_FACTOR = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.SUCCESSIVE_LOSE_LP_FACTOR.ToString() );
		m_arenaFactorData.MAX_SUCCESSIVE = JSONDataStruct.GetDataInt( child, ArenaFactorDataType.MAX_SUCCESSIVE.ToString() );
		m_arenaFactorData.WIN_ARENA_POINT_FACTOR_A = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.WIN_ARENA_POINT_FACTOR_A.ToString() );
		m_arenaFactorData.WIN_ARENA_POINT_FACTOR_B = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.WIN_ARENA_POINT_FACTOR_B.ToString() );
		m_arenaFactorData.WIN_ARENA_POINT_FACTOR_C = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.WIN_ARENA_POINT_FACTOR_C.ToString() );
		m_arenaFactorData.LOSE_ARENA_POINT_FACTOR = JSONDataStruct.GetDataFloat( child, ArenaFactorDataType.LOSE_ARENA_POINT_FACTOR.ToString() );
		m_arenaFactorData.WIN_ARENA_CRYSTAL = JSONDataStruct.GetDataInt( child, ArenaFactorDataType.WIN_ARENA_CRYSTAL.ToString() );
		m_arenaFactorData.LOSE_ARENA_CRYSTAL = JSONDataStruct.GetDataInt( child, ArenaFactorDataType.LOSE_ARENA_CRYSTAL.ToString() );
	}

	void LoadArenaMatchList(JSONObject classNode)
	{
		if ((null == classNode))
		{
			return;
		}

		foreach (KeyValuePair<string, JSONNode> pair in classNode)
		{
			int nIndex = 0;

			try
			{
				// int.Parse throws on keys that are not numeric or are out of range, and those
				// keys are skipped; it accepts a sign and surrounding whitespace, so " 7" and "+7"
				// both give 7.
				nIndex = int.Parse(pair.Key);
			}
			catch (Exception)
			{
				continue;
			}
			
			// Zero and negative indices are dropped, so stored IDs start at 1.
			if (0 >= nIndex)
				continue;

			ArenaMatchListTemplate data = new ArenaMatchListTemplate(pair.Value, nIndex);
			// Dictionary.Add throws ArgumentException on a repeated index, for example keys "5"
			// and "05", which both parse to 5; the dictionary is not cleared first, so loading the
			// same section twice throws on its first key.
			m_dicArenaMatchListData.Add(nIndex, data);
		}

	}

	void LoadArenaSettingData(JSONArray arrayNode)
	{
		// Same single-row rule as the factor table: any other row count leaves the settings
		// unchanged.
		if ((null == arrayNode) || ( arrayNode.Count != 1 ))
		{
			return;
		}
			
		JSONNode child = arrayNode[0];

		if ( null == child )
		{
			return;
		}

		m_arenaSettingData.ENEMY_LIST_RESET_ITEM		= JSONDataStruct.GetDataInt( child, ArenaSettingDataType.ENEMY_LIST_RESET_ITEM.ToString() );
		m_arenaSettingData.ENEMY_LIST_RESET_ITEM_COUNT	= JSONDataStruct.GetDataInt( child, ArenaSettingDataType.ENEMY_LIST_RESET_ITEM_COUNT.ToString() );
		m_arenaSettingData.TICKET_RESET_MAX_COUNT		= JSONDataStruct.GetDataInt( child, ArenaSettingDataType.TICKET_RESET_MAX_COUNT.ToString() );
		m_arenaSettingData.TICKET_RESET_ITEM			= JSONDataStruct.GetDataInt( child, ArenaSettingDataType.TICKET_RESET_ITEM.ToString() );
		m_arenaSettingData.TICKET_RESET_ITEM_COUNT		= JSONDataStruct.GetDataInt( child, ArenaSettingDataType.TICKET_RESET_ITEM_COUNT.ToString() );
	}

	void LoadArenaDefenceTowerTable(JSONArray arrayNode)
	{
		if (null == arrayNode)
			return;

		// Each row becomes one tower entry built from four integer columns.
		foreach (JSONNode Node in arrayNode)
		{
			stArenaDefenceTowerData data;
			data				= new stArenaDefenceTowerData();
			data.TREE_INDEX		= Node["TREE_INDEX"].AsInt;
			data.LEVEL			= Node["LEVEL"].AsInt;
			data.REINFORCE		= Node["REINFORCE"].AsInt;
			data.RANK			= Node["RANK"].AsInt;

			// Contains uses stArenaDefenceTowerData's equality to decide whether a row is already
			// present; the list is never cleared, so a later load only appends.
			if ( !m_listarenaDefenceTowerData.Contains( data ) )
			{
				m_listarenaDefenceTowerData.Add( data );
			}
		}
	}

	#region --- InGame Function
	/// <summary>
	/// Returns null when no template was stored under nTemplateID, which includes every ID of 0 or
	/// below, since LoadArenaMatchList never stores those.
	/// </summary>
	public ArenaMatchListTemplate GetMatchTemplate( int nTemplateID )
	{
		ArenaMatchListTemplate stTemplate = null;
		m_dicArenaMatchListData.TryGetValue( nTemplateID, out stTemplate );
		
		return stTemplate;
	}

	#endregion
}
