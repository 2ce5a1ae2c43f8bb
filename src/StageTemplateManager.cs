/*
 * Loads stage template data from two JSON files and answers lookups about stages, episodes and
 * per-stage-type settings. Init asks for the template file and the revival table. LoadTemplateFile
 * sends each recognised top-level sheet to its own parser, and turns the rows of every other sheet
 * into StageBaseTemplateData objects. Those objects are grouped in m_dicStage under a key packed
 * from grade and episode. The settings dictionaries keep the first row seen for each key. Revival
 * lookup chains two tables: a stage type gives a revival key from the template file, and that key
 * selects data from the revival table.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;

public class StageTemplateManager : BaseManager< StageTemplateManager >
{
	/// <summary>
	/// Daily reset times read from the first row of the STAGE_INFO sheet by _LoadStageInfo. They
	/// stay 0 if that sheet is absent or empty.
	/// </summary>
	private int								m_nGoblinInitHour				= 0;
	private int								m_nGoblinInitMin				= 00;
	private int								m_nFastClearInitHour			= 00;
	private int								m_nfastClearinitMin				= 00;
	
	/// <summary>
	/// Stage templates grouped by _CalcKey(grade, episode). Each list keeps the row order of the
	/// file, and lookups scan it for a matching STAGE_ID. GetStageList adds an empty list for any
	/// key it is asked about, so the key count also grows when unknown pairs are queried.
	/// </summary>
	private Dictionary< int, List< StageBaseTemplateData > >				m_dicStage						= new Dictionary< int, List< StageBaseTemplateData > > ();
	/// <summary>
	/// Maps a stage type to the revival key read from STAGE_REVIVAL_SETTING. GetRevivalData uses
	/// that key to index m_dicRevivalData.
	/// </summary>
	private Dictionary< eStageTemplateTypeData, stStageTemplateRevivalInfo>	m_dicRevivalInfo				= new Dictionary< eStageTemplateTypeData, stStageTemplateRevivalInfo > ();
	private Dictionary< eStageTemplateTypeData, stStageStatWeightInfo >		m_dicStatWeightInfo				= new Dictionary< eStageTemplateTypeData, stStageStatWeightInfo > ();
	private Dictionary< string, stStageStaImageInfo >						m_dicStageImageInfo				= new Dictionary< string, stStageStaImageInfo > ();
	private Dictionary< eStageTemplateTypeData, stStageOptionSetting >		m_dicStageOption				= new Dictionary< eStageTemplateTypeData, stStageOptionSetting > ();
	/// <summary>
	/// Keyed by the top-level names in the revival table file. An entry is added only for a set
	/// whose StageRevivalData.LoadData returned true.
	/// </summary>
	private Dictionary< string, StageRevivalData >							m_dicRevivalData				= new Dictionary< string, StageRevivalData > ();
	private Dictionary< string, FastClearTemplateData >						m_dicFastClearData				= new Dictionary< string, FastClearTemplateData >();
	private Dictionary< eStageTemplateTypeData, stStageShareData >			m_dicShareData					= new Dictionary< eStageTemplateTypeData, stStageShareData > ();

	/// <summary>
	/// LoadTemplateFile compares top-level keys to these names with exact string equality. A key
	/// that matches none of them is parsed as a sheet of stage rows.
	/// </summary>
	private readonly string					SheetName1						= "STAGE_INFO";
	private readonly string					SheetName2						= "STAGE_REVIVAL_SETTING";
	private readonly string					SheetName3						= "STAGE_STAT";
	private readonly string					SheetName4						= "STAGE_MAIN_IMAGE";
	private readonly string					SheetName5						= "STAGE_OPTION_SETTING";
	private readonly string					SheetName6						= "STAGE_PROGRESS_SHARE_SETTING";
	private readonly string					SheetName7						= "STAGE_FAST_CLEAR_SETTING";

	// Public Method.
	public StageTemplateManager()
	{
	}
	public int GOBLIN_INIT_HOUR														{ get { return m_nGoblinInitHour; } }
	public int GOBLIN_INIT_MIN														{ get { return m_nGoblinInitMin; } }
	public int FAST_CLEAR_INIT_HOUR													{ get { return m_nFastClearInitHour; } }
	public int FAST_CLEAR_INIT_MIN													{ get { return m_nfastClearinitMin; } }
	public bool FIRST_INIT_WORLDMAP													{ get; set; }

	/// <summary>
	/// Registers the two file loads with their parse callbacks. The template file is requested at
	/// HIGH priority and the revival table at NORMAL. GetRevivalData returns data only after both
	/// have filled their dictionaries.
	/// </summary>
	public override void Init()
	{
		LoadDataFile( "STAGE_TEMPLATE", LoadTemplateFile, eLoadDataPriority.HIGH );
		LoadDataFile( "REVIVAL_TABLE", LoadRevivalTable, eLoadDataPriority.NORMAL );
	}
	//======================================================================//
	#region Private Method.
	private void _LoadStageInfo( JSONNode infoNode )
	{
		if( infoNode == null )
			return;

		// A sheet that is not a JSON array, or has no rows, leaves the four reset-time fields
		// unchanged.
		JSONArray				template		= infoNode as JSONArray;
		if( template == null || template.Count == 0 )
			return;

		// Only the first row is read; any further rows in this sheet are ignored.
		JSONNode				node			= template[ 0 ];
		if( node == null )
			return;

		int						nGoblinHour		= node.GetDataInt( "GOBLIN_INIT_HOUR" );
		int						nGoblinMin		= node.GetDataInt( "GOBLIN_INIT_MIN" );
		int						nFastClearhour	= node.GetDataInt( "FAST_CLEAR_INIT_HOUR" );
		int						nFasetClearMin	= node.GetDataInt( "FAST_CLEAR_INIT_MIN" );

		m_nGoblinInitHour = nGoblinHour;
		m_nGoblinInitMin = nGoblinMin;
		m_nFastClearInitHour = nFastClearhour;
		m_nfastClearinitMin = nFasetClearMin;
	}
	private void _LoadStatWeight( JSONNode statWeightNode )
	{
		if( statWeightNode == null )
			return ;

		JSONArray					template		= statWeightNode as JSONArray;
		if ( template == null || template.Count == 0 )
			return ;

		for ( int i = 0; i < template.Count; i++ )
		{
			JSONNode				node			= template[ i ];

			stStageStatWeightInfo	info;
			info = new stStageStatWeightInfo ();
			// The STAGE_TYPE integer is cast straight to the enum with no range check, so the enum
			// values must match the numbers in the sheet.
			info.typeData = (eStageTemplateTypeData)node.GetDataInt ( "STAGE_TYPE" );
			info.HPWeight = node.GetDataFloat ( "HP_WEIGHT" );
			info.StageDamageWeight = node.GetDataFloat ( "DAMAGE_WEIGHT" );

			// The first row for a stage type wins, and later duplicates are skipped rather than
			// throwing from Add.
			if ( m_dicStatWeightInfo.ContainsKey ( info.typeData ) == true )
			{
				continue;
			}

			m_dicStatWeightInfo.Add ( info.typeData, info );
		}
	}
	private void _LoadFastClearSetting( JSONNode fastClearNode )
	{
		if ( fastClearNode == null )
			return;

		JSONArray					template		= fastClearNode as JSONArray;
		if ( template == null || template.Count == 0 )
			return ;

		for ( int i = 0; i < template.Count; i++ )
		{
			JSONNode				node			= template[ i ];

			FastClearTemplateData	info			= new FastClearTemplateData();
			info.TEMPLATE_ID						= node.GetDataString ( "TEMPLATE_ID" );
			info.USE_MAX_COUNT						= node.GetDataInt ( "USE_MAX_COUNT" );
			info.INIT_MAX_COUNT						= node.GetDataInt ( "INIT_MAX_COUNT" );
			info.COST_ITEM_ID						= node.GetDataInt ( "COST_ITEM_ID" );
			info.COST_ITEM_COUNT					= node.GetDataInt ( "COST_ITEM_COUNT" );
			info.RECOVERY_GROW_TABLE_ID				= node.GetDataString ( "RECOVERY_GROW_TABLE_ID" );
			info.RECOVERY_BUY_TITLE					= node.GetDataString ( "RECOVERY_BUY_TITLE" );
			info.RECOVERY_BUY_TOOLTIP_1				= node.GetDataString ( "RECOVERY_BUY_TOOLTIP_1" );
			info.RECOVERY_BUY_TOOLTIP_2				= node.GetDataString ( "RECOVERY_BUY_TOOLTIP_2" );
			info.RECOVERY_BUY_TOOLTIP_3				= node.GetDataString ( "RECOVERY_BUY_TOOLTIP_3" );
			info.USE_TITLE							= node.GetDataString ( "USE_TITLE" );
			info.USE_TOOLTIP_1						= node.GetDataString ( "USE_TOOLTIP_1" );
			info.USE_TOOLTIP_2						= node.GetDataString ( "USE_TOOLTIP_2" );

			// Rows are keyed by TEMPLATE_ID. A later row with the same id is dropped, and
			// GetFastClearTemplateData resolves a stage's STAGE_FAST_CLEAR_ID against these keys.
			if ( m_dicFastClearData.ContainsKey ( info.TEMPLATE_ID ) == true )
			{
				continue;
			}

			m_dicFastClearData.Add ( info.TEMPLATE_ID, info );
		}
	}
	private void _LoadStageImageInfo( JSONNode strImageInfoNode )
	{
		if ( strImageInfoNode == null )
			return ;
		JSONArray txtTempl		= strImageInfoNode as JSONArray;
		if ( txtTempl == null || txtTempl.Count == 0 )
			return;

		for ( int i=0; i < txtTempl.Count; i++ )
		{
			JSONNode			node					= txtTempl[ i ];
			stStageStaImageInfo info;

			info					= new stStageStaImageInfo ();
			info.episodeName		= node.GetDataString( "EPISODE_NAME" );
			info.assetbundleName	= node.GetDataString ( "BUNDLE_NAME" );
			info.backImageName		= node.GetDataString ( "MONSTER_BACKIMAGE" );

			// Keyed by EPISODE_NAME, so GetEpisodeAssetBundleName and GetEpisodeMonsterBackImage
			// must be given exactly this string; the first row for a name wins.
			if ( m_dicStageImageInfo.ContainsKey ( info.episodeName ) == true )
			{
				continue;
			}

			this.m_dicStageImageInfo.Add ( info.episodeName, info );
		}
	}
	private void _LoadStageSettingValue( JSONNode strSettingDataNode )
	{
		if ( strSettingDataNode == null )
			return ;

		JSONArray txtTempl = strSettingDataNode as JSONArray;
		if ( txtTempl == null || txtTempl.Count == 0 )
			return ;
 
		for ( int i = 0; i < txtTempl.Count; i++ )
		{
			JSONNode			node		= txtTempl[ i ];
			stStageOptionSetting		info;

			info					= new stStageOptionSetting();
			info.StageType			= (eStageTemplateTypeData)node.GetDataInt ( "STAGE_TYPE" );
			info.AUTO_SKILL			= (eOptionType)node.GetDataInt ( "AUTO_SKILL" );
			info.ACCEL_TIME			= (eOptionType)node.GetDataInt ( "ACCEL_TIME" );
			info.BENEFIT_TYPE		= (eGameBenefitType)node.GetDataInt ( "BENEFIT_TYPE" );

			// One option setting per stage type; the first row wins and duplicates are skipped.
			if ( m_dicStageOption.ContainsKey ( info.StageType ) == true )
			{
				continue;
			}

			this.m_dicStageOption.Add ( info.StageType, info );
		}
	}
	private void _LoadRevivalSetting( JSONNode settingNode )
	{
		if ( settingNode == null )
			return ;
		JSONArray txtTempl = settingNode as JSONArray;
		if ( txtTempl == null || txtTempl.Count == 0 )
			return ;

		for ( int i = 0; i < txtTempl.Count; i++ )
		{
			JSONNode			node		= txtTempl[ i ];
			stStageTemplateRevivalInfo		info;

			info						= new stStageTemplateRevivalInfo();
			info.typeData				= (eStageTemplateTypeData)node.GetDataInt ( "STAGE_TYPE" );
			info.RevivalKey				= node.GetDataString ( "REVIVAL_KEY" );

			// Only the first REVIVAL_KEY listed for a stage type is kept.
			if ( m_dicRevivalInfo.ContainsKey ( info.typeData ) == true )
			{
				continue;
			}

			this.m_dicRevivalInfo.Add ( info.typeData, info );
		}
	}

	private void _LoadShareDataFile( JSONNode nodeData )
	{
		if ( nodeData == null )
			return ;

		JSONArray txtTempl = nodeData as JSONArray;
		if ( txtTempl == null || txtTempl.Count == 0 )
			return ;

		for ( int i = 0; i < txtTempl.Count; i++ )
		{
			JSONNode			node		= txtTempl[ i ];
			stStageShareData	info;

			info				= new stStageShareData();
			info.StageType		= (eStageTemplateTypeData)node.GetDataInt ( "STAGE_TYPE" );
			// Any nonzero SHARE_TYPE counts as shared. For example, 0 gives false, and both 1 and
			// 2 give true.
			info.ShareType		= node.GetDataInt ( "SHARE_TYPE" ) == 0 ? false : true;

			if ( m_dicShareData.ContainsKey ( info.StageType ) == true )
			{
				continue;
			}

			this.m_dicShareData.Add ( info.StageType , info );
		}
	}

	/// <summary>
	/// Each top-level property of the revival file is one named revival set. Its value is passed as
	/// a JSON array to StageRevivalData.LoadData, and the set is stored only if loading succeeds.
	/// </summary>
	private void LoadRevivalTable( JSONNode root )
	{
		JSONObject jsonRoot = root as JSONObject;
		if ( jsonRoot == null )
			return;

		foreach ( KeyValuePair<string, JSONNode> eachSet in jsonRoot )
		{
			StageRevivalData revivalData = new StageRevivalData();
			if ( revivalData.LoadData( eachSet.Key, eachSet.Value as JSONArray ) == true )
				m_dicRevivalData.Add( eachSet.Key, revivalData );
		}
	}
	
	/// <summary>
	/// Handles every top-level sheet of the template file. The seven named sheets go to their
	/// parsers, and `continue` keeps them out of the stage-row parsing below. All other sheets are
	/// expected to be arrays of stage rows.
	/// </summary>
	private void LoadTemplateFile( JSONNode root )
	{
		JSONObject	js_root = root as JSONObject;
		if( js_root == null )
			return;

		foreach( KeyValuePair< string, JSONNode > eachSet in js_root )
		{
			if( eachSet.Key == SheetName1 )
			{
				_LoadStageInfo ( eachSet.Value );
				continue;
			}
			if ( eachSet.Key == SheetName2 )
			{
				_LoadRevivalSetting ( eachSet.Value );
				continue;
			}
			if ( eachSet.Key == SheetName3 )
			{
				_LoadStatWeight ( eachSet.Value );
				continue;
			}
			if ( eachSet.Key == SheetName4 )
			{
				_LoadStageImageInfo ( eachSet.Value );
				continue;
			}
			if ( eachSet.Key == SheetName5 )
			{
				_LoadStageSettingValue ( eachSet.Value );
				continue;
			}
			if ( eachSet.Key == SheetName6 )
			{
				_LoadShareDataFile ( eachSet.Value );
				continue;
			}
			if ( eachSet.Key == SheetName7 )
			{
				_LoadFastClearSetting ( eachSet.Value );
				continue;
			}

			// Any sheet not matched above is treated as a stage sheet. Every row in it becomes one
			// StageBaseTemplateData.
			JSONArray js_sheet = eachSet.Value as JSONArray;
			foreach( JSONNode node in js_sheet )
			{
				List<string> openConditions = new List<string>();
				// Column names are the eStageTemplateProperty member names, because ToString("F")
				// yields the enum name. Renaming an enum member therefore changes which JSON
				// column is read.
				JSONDataStruct.GetDataArrayString( node, eStageTemplateProperty.OPEN_CONDITION.ToString( "F" ), ref openConditions );
				// GRADE and EPISODE_ID read here decide which m_dicStage list the row joins.
				// STAGE_NUMBER becomes STAGE_ID, the value GetStage searches for.
				eStageTemplateTypeData	type							= (eStageTemplateTypeData)node[ eStageTemplateProperty.TYPE.ToString( "F" ) ].AsInt;
				int						nGrade							= node[ eStageTemplateProperty.GRADE.ToString( "F" ) ].AsInt;
				int						nEpisodeID						= node[ eStageTemplateProperty.EPISODE_ID.ToString( "F" ) ].AsInt;
				int						nStageID						= node[ eStageTemplateProperty.STAGE_NUMBER.ToString( "F" ) ].AsInt;
				int						nCameraMode						= node[ eStageTemplateProperty.CAMP_SELECT_MODE.ToString ( "F" ) ].AsInt;
				eCampIndexType			nCampIndex						= (eCampIndexType)node[ eStageTemplateProperty.CAMP_INDEX.ToString ( "F" ) ].AsInt ;
				float					fExploreTime					= node[ eStageTemplateProperty.EXPLORE_TIME.ToString( "F" ) ].AsFloat;
				string					strDifficulty					= node[ eStageTemplateProperty.DIFFICULTY.ToString( "F" ) ];
				int						nStageFarming					= node[ eStageTemplateProperty.STAGE_FARMING.ToString( "F" ) ].AsInt;
				string					stage_first_reward_id			= node[ eStageTemplateProperty.STAGE_FIRST_REWARD_ID.ToString( "F" ) ];
				int						stage_first_reward_id_count		= node[ eStageTemplateProperty.STAGE_FIRST_REWARD_ID_COUNT.ToString ( "F" ) ].AsInt;
				int						stage_first_reward_id_dir		= node[ eStageTemplateProperty.STAGE_FIRST_REWARD_DIRECTION.ToString( "F" ) ].AsInt;
				string					stage_reward_id					= node[ eStageTemplateProperty.STAGE_REWARD_ID.ToString ( "F" ) ];
				string					first_icon_name					= node[ eStageTemplateProperty.STAGE_FIRST_REWARD_ICON_NAME.ToString ( "F")  ];
				string					first_title						= node[ eStageTemplateProperty.STAGE_FIRST_REWARD_TITLE.ToString ( "F" ) ];
				string					first_desc						= node[ eStageTemplateProperty.STAGE_FIRST_REWARD_DESC.ToString ( "F" ) ];
				int						stage_reward_id_count			= node[ eStageTemplateProperty.STAGE_REWARD_ID_COUNT.ToString( "F" ) ].AsInt;
				string					monster_reward_id				= node[ eStageTemplateProperty.MONSTER_REWARD_ID.ToString( "F" ) ];
				int						monster_reward_id_count			= node[ eStageTemplateProperty.MONSTER_REWARD_ID_COUNT.ToString( "F" ) ].AsInt;
				string					goblin_reward_id				= node[ eStageTemplateProperty.GOBLIN_REWARD_ID.ToString( "F" ) ];
				int						goblin_reward_id_count			= node[ eStageTemplateProperty.GOBLIN_REWARD_ID_COUNT.ToString( "F" ) ].AsInt;
				float					goblin_stay_time				= node[ eStageTemplateProperty.GOBLIN_STAY_TIME.ToString( "F" ) ].AsFloat;
				int						monster_random_reward_min_count	= node[ eStageTemplateProperty.MONSTER_RANDOM_REWARD_MIN_COUNT.ToString ( "F" ) ].AsInt;
				int						monster_random_reward_max_count	= node[ eStageTemplateProperty.MONSTER_RANDOM_REWARD_MAX_COUNT.ToString ( "F" ) ].AsInt;
				string					monster_random_reward_id						= node[ eStageTemplateProperty.MONSTER_RANDOM_REWARD_ID.ToString ( "F") ];
				int						monster_random_reward_id_count					= node[ eStageTemplateProperty.MONSTER_RANDOM_REWARD_ID_COUNT.ToString ( "F" ) ].AsInt;
				int						cost_type						= node[ eStageTemplateProperty.COST_TYPE.ToString ( "F" ) ].AsInt;
				int						cost_count						= node[ eStageTemplateProperty.COST_COUNT.ToString ( "F" ) ].AsInt;
				int						daily_join_max_count			= node[ eStageTemplateProperty.DAILY_JOIN_MAX_COUNT.ToString ( "F" ) ].AsInt;
				int						daily_init_max_count			= node[ eStageTemplateProperty.DAILY_INIT_MAX_COUNT.ToString ( "F" ) ].AsInt;
				int						max_user						= node[ eStageTemplateProperty.MAX_USER.ToString ( "F" ) ].AsInt;
				int						wave_count						= node[ eStageTemplateProperty.WAVE_COUNT.ToString ( "F" ) ].AsInt;
				string					episode_name					= node[ eStageTemplateProperty.EPISODE_NAME.ToString( "F" ) ];
				string					stage_name						= node[ eStageTemplateProperty.STAGE_NAME.ToString( "F" ) ];
				string					terrain_name					= node[ eStageTemplateProperty.TERRAIN_NAME.ToString( "F" ) ];
				string					bgm_name						= node[ eStageTemplateProperty.BGM_NAME.ToString ( "F" ) ];
				string					spawn_id						= node[ eStageTemplateProperty.SPAWN_ID.ToString( "F" ) ];
				string					spawn_bundle_id					= node[ eStageTemplateProperty.SPAWN_BUNDLE_ID.ToString( "F" ) ];
				string					path_id							= node[ eStageTemplateProperty.PATH_ID.ToString( "F" ) ];
				string					boss_event						= node[ eStageTemplateProperty.BOSS_EVENT.ToString( "F" ) ];
				string					end_spawn_id					= node[ eStageTemplateProperty.END_SPAWN.ToString ( "F" ) ];
				// These columns are read as JSON arrays. AddArrayDataInt copies their elements as
				// ints into the template's lists below.
				JSONArray				rank_condition					= node[ eStageTemplateProperty.RANK_CONDITION.ToString( "F" ) ] as JSONArray;
				JSONArray				monster_tid						= node[ eStageTemplateProperty.MONSTER_TID.ToString ( "F" ) ] as JSONArray;
				JSONArray				boss_tid						= node[ eStageTemplateProperty.BOSS_TID.ToString ( "F" ) ] as JSONArray;
				JSONArray				elite_tid						= node[ eStageTemplateProperty.ELITE_TID.ToString ( "F" ) ] as JSONArray;
				JSONArray				normal_tid						= node[ eStageTemplateProperty.NORMAL_TID.ToString ( "F" ) ] as JSONArray;
				JSONArray				boss_lv							= node[ eStageTemplateProperty.BOSS_LV.ToString ( "F" ) ] as JSONArray;
				JSONArray				elite_lv						= node[ eStageTemplateProperty.ELITE_LV.ToString ( "F" ) ] as JSONArray;
				JSONArray				normal_lv						= node[ eStageTemplateProperty.NORMAL_LV.ToString ( "F" ) ] as JSONArray;
				JSONArray				monster_lv						= node[ eStageTemplateProperty.MONSTER_LV.ToString ( "F" ) ] as JSONArray;
				JSONArray				ignore_item_sub_type			= node[ eStageTemplateProperty.ITEM_IGNORE_SUB_TYPE.ToString ( "F" ) ] as JSONArray;
				JSONArray				item_id							= node[ eStageTemplateProperty.ITEM_ID.ToString( "F" ) ] as JSONArray;
				JSONArray				stage_property					= node[ eStageTemplateProperty.STAGE_PROPERTY.ToString( "F" ) ] as JSONArray;
				string					fast_clear_id					= node[ eStageTemplateProperty.FAST_CLEAR_ID.ToString( "F" ) ];
				string					ranking_id						= node[ eStageTemplateProperty.RANKING_ID.ToString( "F" ) ];
				int						goblin_percent					= node[ eStageTemplateProperty.GOBLIN_PERCENT.ToString( "F" ) ].AsInt;
				string					goblin_spawn_assetID			= node[ eStageTemplateProperty.GOBLIN_REWARD_ID.ToString( "F" ) ];
				string					boss_stage_image				= node[ eStageTemplateProperty.BOSS_STAGE_IMAGE.ToString( "F" ) ];
				int						recommend_damage				= node[ eStageTemplateProperty.RECOMMEND_DAMAGE.ToString() ].AsInt;
				int						recommend_defence				= node[ eStageTemplateProperty.RECOMMEND_DEFENCE.ToString() ].AsInt;
				string					stage_story						= node[ eStageTemplateProperty.STAGE_STORY.ToString( "F" ) ];
				string					stage_start_story				= node[ eStageTemplateProperty.STAGE_START_STORY.ToString ( "F" ) ];
				string					stage_end_chat					= node[ eStageTemplateProperty.STAGE_END_STORY.ToString( "F" ) ];
				string					stage_tip						= node[ eStageTemplateProperty.STAGE_TIP.ToString( "F" ) ];
				eStageRewardSendType	reward_send_type				= (eStageRewardSendType)node[ eStageTemplateProperty.STAGE_SEND_TYPE.ToString( "F" ) ].AsInt;
				eStageRewardSendType	first_reward_send_type			= (eStageRewardSendType)node[ eStageTemplateProperty.STAGE_FIRST_REWARD_SEND_TYPE.ToString( "F" ) ].AsInt;
				string					stage_setting_id				= node[ eStageTemplateProperty.STAGE_SETTING_ID.ToString( "F" ) ];
				float					emergence_raid_percent			= node[ eStageTemplateProperty.EMERGENCE_RAID_PERCENT.ToString( "F" ) ].AsFloat;
				int						fast_clear_use_max_count		= (int)node[ eStageTemplateProperty.FAST_CLEAR_USE_MAX_COUNT.ToString ( "F" ) ];
				int						fast_clear_init_max_count		= (int)node[ eStageTemplateProperty.FAST_CLEAR_INIT_MAX_COUNT.ToString ( "F" ) ];

				List<string>			choice_reward_id				= new List<string>();
				// CHOICE_REWARD_ID is read as a string list and CHOICE_REWARD_COUNT as an int
				// array. IsSame_ChoiceRewardCountSetting later checks that the two have the same
				// length.
				JSONDataStruct.GetDataArrayString( node, eStageTemplateProperty.CHOICE_REWARD_ID.ToString( "F" ), ref choice_reward_id );
				JSONArray				choice_reward_count				= node[ eStageTemplateProperty.CHOICE_REWARD_COUNT.ToString ( "F" ) ] as JSONArray;

				// The lists filled by AddArrayDataInt belong to the new template object. A missing
				// column leaves its list as the template created it.
				StageBaseTemplateData	baseTemplate					= new StageBaseTemplateData();
				AddArrayDataInt ( boss_tid, baseTemplate.VIEW_BOSS_TID, "BossTID" );
				AddArrayDataInt ( elite_tid, baseTemplate.VIEW_ELITE_TID, "EliteTID" );
				AddArrayDataInt ( normal_tid, baseTemplate.VIEW_NORMAL_TID, "NomalTID" );
				AddArrayDataInt ( boss_lv, baseTemplate.VIEW_BOSS_LV, "BossLV" );
				AddArrayDataInt ( elite_lv, baseTemplate.VIEW_ELITE_LV, "EliteLV" );
				AddArrayDataInt ( normal_lv, baseTemplate.VIEW_NORMAL_LV, "NormalLv" );
				AddArrayDataInt ( ignore_item_sub_type, baseTemplate.VIEW_IGNORE_ITEMSUBTYPE, "IgnoreItemSubType" );
				AddArrayDataInt ( item_id, baseTemplate.VIEW_ITEM_ID, "VieItemId" );
				AddArrayDataInt ( rank_condition, baseTemplate.RANK_CONDITION, "RankCondition" );
				AddArrayDataInt ( stage_property, baseTemplate.STAGE_PROPERTY, "StageProperty" );
				AddArrayDataInt( choice_reward_count, baseTemplate.CHOICE_REWARD_COUNT, "ChoiceRewardCount" );
				baseTemplate.CHOICE_REWARD_ID = choice_reward_id;
				baseTemplate.OPEN_CONDITION						= openConditions;
				baseTemplate.STAGE_TYPE							= type;
				baseTemplate.GRADE_ID							= nGrade;
				baseTemplate.EPISODE_ID							= nEpisodeID;
				baseTemplate.STAGE_ID							= nStageID;
				baseTemplate.STAGE_FIRST_REWARD_ID				= stage_first_reward_id;
				baseTemplate.STAGE_FIRST_REWARD_ID_COUNT		= stage_first_reward_id_count;
				baseTemplate.STAGE_FIRST_REWARD_DIR				= stage_first_reward_id_dir;
				baseTemplate.STAGE_FIRST_REWARD_ICON_NAME		= first_icon_name;
				baseTemplate.STAGE_FIRST_REWARD_TITLE			= first_title;
				baseTemplate.STAGE_FIRST_REWARD_DESC			= first_desc;
				baseTemplate.STAGE_REWARD_ID					= stage_reward_id;
				baseTemplate.STAGE_REWARD_ID_COUNT				= stage_reward_id_count;
				baseTemplate.MONSTER_REWARD_ID					= monster_reward_id;
				baseTemplate.MONSTER_REWARD_ID_COUNT			= monster_reward_id_count;
				baseTemplate.MONSTER_RANDOM_REWARD_MIN_COUNT	= monster_random_reward_min_count;
				baseTemplate.MONSTER_RANDOM_REWARD_MAX_COUNT	= monster_random_reward_max_count;
				baseTemplate.MONSTER_RANDOM_REWARD_ID			= monster_random_reward_id;
				baseTemplate.MONSTER_RANDOM_REWARD_ID_COUNT		= monster_random_reward_id_count;
				baseTemplate.EPISODE_NAME						= episode_name;
				baseTemplate.STAGE_NAME							= stage_name;
				baseTemplate.TERRAIN_NAME						= terrain_name;
				baseTemplate.BGM_NAME							= bgm_name;
				baseTemplate.SPAWN_ID							= spawn_id;
				baseTemplate.SPAWN_BUNDLE_ID					= spawn_bundle_id;
				baseTemplate.PATH_ID							= path_id;
				baseTemplate.CAMP_INDEX							= nCampIndex;
				baseTemplate.COST_TYPE							= cost_type;
				baseTemplate.COST_COUNT							= cost_count;
				baseTemplate.DAILY_JOIN_MAX_COUNT				= daily_join_max_count;
				baseTemplate.DAILY_INIT_MAX_COUNT				= daily_init_max_count;
				baseTemplate.EXPLORE_TIME						= fExploreTime;
				baseTemplate.CAMP_SELECT_MODE					= nCameraMode;
				baseTemplate.BOSS_EVENT							= boss_event;
				baseTemplate.END_SPAWN_ID						= end_spawn_id;
				baseTemplate.GOBLIN_PERCENT						= goblin_percent;
				baseTemplate.GOBLIN_REWARD_ID					= goblin_reward_id;
				baseTemplate.GOBLIN_REWARD_ID_COUNT				= goblin_reward_id_count;
				baseTemplate.GOBLIN_STAY_TIME					= goblin_stay_time;
				baseTemplate.REWARD_SEND_TYPE					= reward_send_type;
				baseTemplate.STAGE_FIRST_REWARD_SEND_TYPE		= first_reward_send_type;
				baseTemplate.BOSS_STAGE_IMAGE					= boss_stage_image;
				baseTemplate.RANKING_ID							= ranking_id;
				baseTemplate.RECOMMEND_DAMAGE					= recommend_damage;
				baseTemplate.RECOMMEND_DEFENSE					= recommend_defence;
				baseTemplate.STAGE_FAST_CLEAR_ID				= fast_clear_id;
				baseTemplate.MAX_USER							= max_user;
				baseTemplate.WAVE_COUNT							= wave_count;
				baseTemplate.STAGE_STORY						= stage_story;
				baseTemplate.STAGE_START_STORY					= stage_start_story;
				baseTemplate.STAGE_END_CHAT						= stage_end_chat;
				baseTemplate.STAGE_TIP							= stage_tip;
				baseTemplate.STAGE_SETTING_ID					= stage_setting_id;
				baseTemplate.STAGE_DIFFICULTY_ID				= strDifficulty;
				baseTemplate.STAGE_FARMING						= nStageFarming;
				baseTemplate.EMERGENCE_RAID_PERCENT				= emergence_raid_percent;

				// GetStageList creates the list for this grade/episode on its first row. Rows are
				// appended in file order, with no check for a repeated STAGE_ID.
				GetStageList( nGrade, nEpisodeID ).Add( baseTemplate );
			}
		}
	}
	/// <summary>
	/// Appends each element's AsInt to listData, so existing items stay in the list. A null array
	/// adds nothing.
	/// </summary>
	private void AddArrayDataInt( JSONArray arrayData , List< int > listData, string strDebugLog = "" )
	{
		if( arrayData == null )
		{
			string strTbString			= string.Format( "[StageTemplateManger] TemplateDataIsNull : {0}", strDebugLog );
			return;
		}

		foreach( JSONNode node in arrayData )
			listData.Add( node.AsInt );
	}
	#endregion
	/// <summary>
	/// Returns false both for stage types with no share row and for rows whose SHARE_TYPE was 0.
	/// </summary>
	public bool		GetShareType( eStageTemplateTypeData eType )
	{
		stStageShareData		shareData;
		if( this.m_dicShareData.TryGetValue ( eType, out shareData ) == false )
			return false;
		return shareData.ShareType;
	}

	/// <summary>
	/// Counts grade/episode keys, including any empty lists that GetStageList added for pairs that
	/// were looked up but never loaded.
	/// </summary>
	public int GetEpisodeCount()
	{
		return m_dicStage.Count;
	}

	/// <summary>
	/// Total number of stage rows across every grade/episode list.
	/// </summary>
	public int GetStageCount()
	{
		int		result		= 0;
		foreach( KeyValuePair< int, List< StageBaseTemplateData > > eachSet in m_dicStage )
			result += eachSet.Value.Count;

		return result;
	}

	/// <summary>
	/// Uses TryGetValue directly instead of GetStageList, so counting an unknown pair returns 0
	/// without adding an entry.
	/// </summary>
	public int GetStageCount( int nGrade, int nEpisodeID )
	{
		List< StageBaseTemplateData > listStage		= null;
		// 해당 에피소드 스테이지 리스트 .
		if( m_dicStage.TryGetValue( _CalcKey( nGrade, nEpisodeID ), out listStage ) == true &&
			listStage != null )
			return listStage.Count;

		return 0;
	}

	/// <summary>
	/// For each stage whose DAILY_JOIN_MAX_COUNT is above 0, passes that count to BenefitManager.
	/// The stage stores only the difference from the base count. For example, with a daily count of
	/// 5 and an out value of 7.0, BENEFIT_JOIN_MAX_COUNT becomes 2. Stages with 0 or less keep
	/// their previous value. Returns false only for a null item.
	/// </summary>
	public bool ProcessRecalcStageJointMaxCount( ItemInstance itemInstance )
	{
		if( itemInstance == null )
			return false;

		float		fAddValue		= 0.0f;
		foreach( KeyValuePair< int, List< StageBaseTemplateData > > eachStage in m_dicStage )
		{
			List< StageBaseTemplateData >		templateDatas		= eachStage.Value;
			if( templateDatas == null )
				continue;

			foreach( StageBaseTemplateData eachDatas in templateDatas )
			{
				if( eachDatas.DAILY_JOIN_MAX_COUNT <= 0 )
					continue;

				// fAddValue is shared across iterations, so it is overwritten by each call before
				// it is read.
				BenefitManager.Instance.ProcessBenefit( itemInstance, eGameBenefitType.E_GAME_BENEFIT_TYPE_MAX_ALLOW_ENTER, eachDatas.DAILY_JOIN_MAX_COUNT, out fAddValue );
				// The cast truncates toward zero, so an out value of 6.9 with a base of 5 gives 1.
				eachDatas.BENEFIT_JOIN_MAX_COUNT = ( int )fAddValue - eachDatas.DAILY_JOIN_MAX_COUNT;
			}
		}

		return true;
	}

	/// <summary>
	/// Never returns null. A missing grade/episode key gets a new empty list stored under it, so
	/// callers can append to the result, as LoadTemplateFile does.
	/// </summary>
	public List< StageBaseTemplateData > GetStageList( int nGrade, int nEpisodeID )
	{
		List< StageBaseTemplateData > listStage		= null;
		// 해당 에피소드 스테이지 리스트 .
		if( m_dicStage.TryGetValue( _CalcKey( nGrade, nEpisodeID ), out listStage ) == false )
		{
			listStage			= new List< StageBaseTemplateData >();
			m_dicStage.Add( _CalcKey( nGrade, nEpisodeID ), listStage );
		}

		return listStage;
	}

	/// <summary>
	/// Scans the list in load order and returns the first row whose STAGE_ID matches, or null.
	/// Through GetStageList, a miss on an unknown pair still leaves an empty list behind.
	/// </summary>
	public StageBaseTemplateData GetStage( int nGrade, int nEpisodeID, int nStageID )
	{
		List< StageBaseTemplateData > listStage		= GetStageList( nGrade, nEpisodeID );
		// GetStageList never returns null, so this check always passes, and an empty list falls
		// through to return null.
		if( listStage != null )
		{
			foreach( StageBaseTemplateData eachData in listStage )
			{
				// 스테이지 검색 .
				if( eachData.STAGE_ID == nStageID )
					return eachData;
			}
		}

		return null;
	}

	/// <summary>
	/// Searches for STAGE_ID 1 rather than taking the first element of the list.
	/// </summary>
	public StageBaseTemplateData GetFirstStage( int nGrade, int nEpisodeID )
	{
		return GetStage( nGrade, nEpisodeID, 1 );
	}

	/// <summary>
	/// Picks the row with the highest STAGE_ID regardless of list order. For example, ids loaded as
	/// 3, 1, 5, 2 return the row with 5. On ties the earlier row is kept, and an empty list gives
	/// null.
	/// </summary>
	public StageBaseTemplateData GetLastStage( int nGrade, int nEpisodeID )
	{
		List< StageBaseTemplateData > listStage		= GetStageList( nGrade, nEpisodeID );
		if( listStage != null )
		{
			StageBaseTemplateData returnValue		= null;

			foreach( StageBaseTemplateData eachData in listStage )
			{
				if( returnValue == null )
					returnValue		= eachData;
				else if( returnValue.STAGE_ID < eachData.STAGE_ID )
					returnValue		= eachData;
			}

			return returnValue;
		}

		return null;
	}

	/// <summary>
	/// Looks for STAGE_ID + 1 in the same grade and episode. It returns null after the last stage
	/// or when the numbering has a gap.
	/// </summary>
	public StageBaseTemplateData GetNextStage( StageBaseTemplateData templateData )
	{
		if( templateData == null )
			return null;

		return GetStage( templateData.GRADE_ID, templateData.EPISODE_ID, templateData.STAGE_ID + 1 );
	}

	/// <summary>
	/// Returns stage 1 of episode + 1 in the same grade, or null if that episode has no stage
	/// numbered 1.
	/// </summary>
	public StageBaseTemplateData GetNextEpisode( StageBaseTemplateData templateData )
	{
		if( templateData == null )
			return null;

		return GetStage( templateData.GRADE_ID, templateData.EPISODE_ID + 1, 1 );
	}

	/// <summary>
	/// Packs the grade into the bits above the low 8 and ORs in the episode. For example, grade 400
	/// and episode 1 give 400 &lt;&lt; 8 = 102400, then 102400 | 1 = 102401.
	/// </summary>
	private int _CalcKey( int nGrade, int nEpisode )
	{
		return (nGrade << 8) | nEpisode;
	}

	/// <summary>
	/// Resolves in two steps: the stage type gives a RevivalKey, and that key gives the loaded
	/// StageRevivalData. Returns null if either step finds nothing.
	/// </summary>
	public StageRevivalData GetRevivalData( eStageTemplateTypeData stageType )
	{
		StageRevivalData			returnValue					= null;
		stStageTemplateRevivalInfo	revivalInfo;
		if( m_dicRevivalInfo.TryGetValue ( stageType, out revivalInfo ) == true )
			m_dicRevivalData.TryGetValue( revivalInfo.RevivalKey, out returnValue );

		return returnValue;
	}

	/// <summary>
	/// On false, weightInfo holds the default value that TryGetValue assigns.
	/// </summary>
	public bool GetStatWeight( eStageTemplateTypeData stageType, out stStageStatWeightInfo weightInfo )
	{
		if ( m_dicStatWeightInfo.TryGetValue ( stageType, out weightInfo ) == false )
		{
			return false;
		}

		return true;
	}

	public bool TryGetStageOption( eStageTemplateTypeData stageType, out stStageOptionSetting optionSetting )
	{
		return m_dicStageOption.TryGetValue ( stageType, out optionSetting );
	}

	/// <summary>
	/// False for a null template, or for a stage type with no resolvable revival data. Otherwise
	/// the count check is left to StageRevivalData.IsValidRevival.
	/// </summary>
	public bool IsValidRevival( StageBaseTemplateData stageTemplateData, int nRevivalCount )
	{
		if( stageTemplateData == null )
			return false;

		StageRevivalData		revivalData			= GetRevivalData( stageTemplateData.STAGE_TYPE );
		if( revivalData == null )
			return false;

		return revivalData.IsValidRevival( nRevivalCount );
	}

	/// <summary>
	/// Checks only the stage-type-to-key mapping. This can be true while GetRevivalData returns
	/// null, if the key is missing from the revival table.
	/// </summary>
	public bool HasRevivalData( StageBaseTemplateData stageTemplateData )
	{
		if( stageTemplateData == null )
			return false;

		return m_dicRevivalInfo.ContainsKey( stageTemplateData.STAGE_TYPE );
	}

	public string GetEpisodeAssetBundleName( string episodeName )
	{
		stStageStaImageInfo stageImageInfo;
		// The stored bundle name is lowercased on every call. An unknown episode name returns an
		// empty string.
		if( m_dicStageImageInfo.TryGetValue( episodeName, out stageImageInfo ) == true )
			return stageImageInfo.assetbundleName.ToLower();

		return string.Empty;
	}

	/// <summary>
	/// Unlike the bundle name, the back image name is returned with its original case.
	/// </summary>
	public string GetEpisodeMonsterBackImage( string episodeName )
	{
		stStageStaImageInfo stageImageInfo;
		if( m_dicStageImageInfo.TryGetValue( episodeName, out stageImageInfo ) == true )
			return stageImageInfo.backImageName;

		return string.Empty;
	}

	/// <summary>
	/// The arena stage is found by fixed grade 400, episode 1, stage 1, which is key 102401 in
	/// m_dicStage.
	/// </summary>
	public StageBaseTemplateData GetArenaStageTemplate()
	{
		return GetStage( 400, 1, 1 );
	}

	/// <summary>
	/// Returns null for a null template, for an empty STAGE_FAST_CLEAR_ID, or for an id that has no
	/// row in STAGE_FAST_CLEAR_SETTING.
	/// </summary>
	public FastClearTemplateData GetFastClearTemplateData( StageBaseTemplateData templateData )
	{
		if ( templateData == null )
			return null;

		string fastClearID				= templateData.STAGE_FAST_CLEAR_ID;
		if ( string.IsNullOrEmpty ( fastClearID ) == true )
			return null;

		FastClearTemplateData			outValue;
		m_dicFastClearData.TryGetValue ( fastClearID, out outValue );
		return outValue;
	}

	/// <summary>
	/// True only when both choice lists are non-empty and the same length. For example, 3 ids and 3
	/// counts give true, while 3 ids and 2 counts, or 0 and 0, give false.
	/// </summary>
	public bool IsSame_ChoiceRewardCountSetting( StageBaseTemplateData templateData )
	{
		if ( templateData == null )
			return false;

		if ( templateData.CHOICE_REWARD_ID.Count == 0 || templateData.CHOICE_REWARD_COUNT.Count == 0 )
			return false;

		return templateData.CHOICE_REWARD_COUNT.Count == templateData.CHOICE_REWARD_ID.Count;
	}
}
