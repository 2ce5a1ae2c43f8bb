/*
 * Loads the SHORTCUT_TABLE data file into two lookups and turns a shortcut entry into navigation:
 * a state change to the world map, mode list or lobby, or a stacked UI panel. Entries are keyed by
 * string in m_dicShortCutData, and the contents table maps a grade/episode number to one of those
 * keys, so GetContentsShortCutData goes through both. ShortCutFunction first checks an entry's
 * open conditions, then dispatches on its shortcut type to OpenStage, OpenEpisode or ChangeUI. It
 * also stores a callback and its arguments, which ExecuteCB later runs once and clears. The
 * private OnOpen* methods are passed to ShowStackUI and set up the shown panel from the extra
 * arguments given there.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ShortCutManager : BaseManager<ShortCutManager>
{
	/// <summary>
	/// Callback stored by ShortCutFunction or OpenStage_MissionShortCut. ExecuteCB invokes it with
	/// m_cb_Parameters and then clears both fields, so each stored callback fires at most once.
	/// </summary>
	SHORTCUT_CB			END_CALLBACK;
	object[]			m_cb_Parameters		= null;

	/// <summary>
	/// Shortcut entries keyed by the JSON key they were read under. Later duplicates are skipped
	/// while loading, so the first entry read with a given key wins.
	/// </summary>
	Dictionary<string, ShortCutData>	m_dicShortCutData			= new Dictionary<string, ShortCutData>();
	/// <summary>
	/// Maps a contents key to a SHORTCUT_ID that is then looked up in m_dicShortCutData.
	/// GetContentsShortCutData matches these keys against grade*100+episode written as a decimal
	/// string.
	/// </summary>
	Dictionary<string, string>			m_dicContentsShortCutTable	= new Dictionary<string, string>();

	public	delegate			void	SHORTCUT_CB( params object[] parameters );
	/// <summary>
	/// Set to false whenever a callback is stored, and set back to true by ReturnFunc.
	/// </summary>
	public	bool					RETURN_COMPLETE	= true;

	public ShortCutManager()
	{
	}

	/// <summary>
	/// Registers LoadShortTableOnFile as the handler for the SHORTCUT_TABLE file at normal
	/// priority. Both lookups stay empty until that handler has run, so queries made before then
	/// return null or false.
	/// </summary>
	public override void Init()
	{
		LoadDataFile( "SHORTCUT_TABLE", LoadShortTableOnFile, eLoadDataPriority.NORMAL );
	}

	/// <summary>
	/// Walks the top-level object, whose keys must be ShortCutDataType names. Every parsed type
	/// other than CONTENTS_TABLE is read as a set of ShortCutData entries, so several sections can
	/// feed the same dictionary.
	/// </summary>
	private	void			LoadShortTableOnFile( JSONNode root )
	{
		JSONObject jobj = root as JSONObject;
		// A root that is not a JSON object makes the cast yield null, and both tables are left
		// unchanged.
		if( jobj == null )
			return;

		foreach( var child in jobj )
		{
			if( child.Value == null )
				continue;

			ShortCutDataType nType;
			try
			{
				// Enum.Parse is case-sensitive here and throws on unknown names, which the catch
				// turns into skipping the section. It also accepts numeric strings, such as "3",
				// even when no member has that value; such a section then falls into the default
				// branch.
				nType = (ShortCutDataType)System.Enum.Parse( typeof(ShortCutDataType), child.Key );
			}
			catch( System.Exception )
			{
				continue;
			}

			switch( nType )
			{
				// The named CONTENTS_TABLE case is matched first even though default is written
				// before it.
				default:
				{
					JSONObject ja = child.Value as JSONObject;
					// Inside a switch, continue applies to the outer foreach, so a section that is
					// not an object is skipped as a whole.
					if( ja == null )
						continue;

					foreach( var jvalue in ja )
					{
						if( jvalue.Value == null )
							continue;

						// A key already present, whether from this section or an earlier one,
						// keeps the entry read first.
						if( m_dicShortCutData.ContainsKey( jvalue.Key ) )
							continue;

						ShortCutData data = new ShortCutData(jvalue.Key, jvalue.Value );
						m_dicShortCutData.Add( jvalue.Key, data );
					}
				}
				break;
			case ShortCutDataType.CONTENTS_TABLE:
				{
					JSONObject ja = child.Value as JSONObject;
					if( ja == null )
						continue;

					foreach( var jvalue in ja )
					{
						if( jvalue.Value == null )
							continue;

						// Duplicate contents keys keep the first SHORTCUT_ID read.
						if( m_dicContentsShortCutTable.ContainsKey( jvalue.Key ) )
							continue;
						
						// Only the SHORTCUT_ID field is stored. Entries without one are dropped,
						// so a contents key never maps to an empty string.
						string strKey = JSONDataStruct.GetDataString( jvalue.Value, "SHORTCUT_ID" );
						if( string.IsNullOrEmpty( strKey ) )
							continue;

						m_dicContentsShortCutTable.Add( jvalue.Key, strKey );
					}

				}
				break;
			}
		}
	}

	/// <summary>
	/// Builds the contents key as GradeID*100 + EpisodeID: grade 3, episode 5 gives 305, looked up
	/// as "305". Keys stay distinct only while EpisodeID is within 0–99; (1,105) and (2,5) both
	/// give 205. Returns null if the contents key is missing or if its SHORTCUT_ID has no matching
	/// entry.
	/// </summary>
	public	ShortCutData			GetContentsShortCutData( int GradeID, int EpisodeID )
	{
		int nKey = GradeID * 100 + EpisodeID;
		string strKeyName = string.Empty;
		// On a miss, TryGetValue sets strKeyName to null, and the empty check below covers that
		// case.
		m_dicContentsShortCutTable.TryGetValue( nKey.ToString(), out strKeyName );

		if( string.IsNullOrEmpty( strKeyName ) )
			return null;

		return GetShortCutData( strKeyName );
	}

	/// <summary>
	/// Returns null for a null or empty key and for a key that was never loaded.
	/// </summary>
	public	ShortCutData			GetShortCutData( string strKey )
	{
		if( string.IsNullOrEmpty( strKey ) )
			return null;

		ShortCutData data = null;
		m_dicShortCutData.TryGetValue( strKey, out data );

		return data;
	}

	/// <summary>
	/// An unknown or empty key counts as closed.
	/// </summary>
	public	bool					IsConditionCheck( string strKey )
	{
		if( string.IsNullOrEmpty( strKey ) )
			return false;

		ShortCutData data = null;
		if( m_dicShortCutData.TryGetValue( strKey, out data ) == false )
			return false;

		return IsConditionCheck( data );
	}

	/// <summary>
	/// Decides whether a shortcut is open from its condition type. NONE is always open. The
	/// self-condition type needs at least one OR condition and every AND condition to pass, and an
	/// empty list counts as passing. The stage type needs every numeric OPEN_CONDITION of the
	/// target stage to pass. Any other condition type leaves bOpen false.
	/// </summary>
	public	bool					IsConditionCheck( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return false;

		bool bOpen = false;
		switch( shortCutData.CONDITION_TYPE )
		{
			case eShortCutConditionType.E_SHORT_CUT_CONDITION_NONE:
			{
				bOpen = true;
			}
			break;
			case eShortCutConditionType.E_SHORT_CUT_CONDITION_SLEF_CONDITION:
			{
				bool bOR_Condition = _OR_ConditionCheck( shortCutData );
				bool bAND_Condition = _AND_ConditionCheck( shortCutData );
				// Unlike &&, the & operator evaluates both sides, so the AND list is checked even
				// when the OR list has already failed.
				bOpen = (bOR_Condition & bAND_Condition);
			}
			break;
			case eShortCutConditionType.E_SHORT_CUT_CONDITION_STAGE_CONDITION:
			{
				// A missing stage template, or one with no open conditions, leaves bCondition true
				// and counts as open.
				StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( shortCutData.GRADE, shortCutData.EPISODE, shortCutData.STAGE );
				bool bCondition = true;
				if( stageTemplate != null && stageTemplate.OPEN_CONDITION != null )
				{
					for (int i = 0; i < stageTemplate.OPEN_CONDITION.Count; ++i)
					{
						int nCondition = 0;
						// Entries that are not integers are skipped rather than counted as
						// failures.
						if( int.TryParse( stageTemplate.OPEN_CONDITION[i], out nCondition ) == false )
							continue;

						// Each condition is checked against the user's selected tree index, which
						// is read again on every pass.
						int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
						bCondition = BaseManager<ConditionManager>.Instance.CheckCondition( nCondition, null, nTreeIndex );
						if( bCondition == false )
							break;
					}
				}

				bOpen = bCondition;
			}
			break;
		}

		return bOpen;
	}

	/// <summary>
	/// Returns true on the first condition ID that passes, so later IDs are not checked.
	/// </summary>
	bool					_OR_ConditionCheck( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return false;

		int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
		if( shortCutData.OPEN_OR_CONDITION == null || shortCutData.OPEN_OR_CONDITION.Count <= 0 )
			return true;	// 조건이 없으면 무조건 true 리턴

		for( int i = 0; i < shortCutData.OPEN_OR_CONDITION.Count; ++i)
		{
			if( BaseManager<ConditionManager>.Instance.CheckCondition( (int)shortCutData.OPEN_OR_CONDITION[i], null, nTreeIndex ) == true )
				return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false on the first condition ID that fails, so true means every listed ID passed.
	/// </summary>
	bool					_AND_ConditionCheck( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return false;

		int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
		if(shortCutData.OPEN_AND_CONDITION == null || shortCutData.OPEN_AND_CONDITION.Count <= 0 )
			return true;	// 조건이 없으면 무조건 true 리턴

		for( int i = 0; i < shortCutData.OPEN_AND_CONDITION.Count; ++i)
		{
			if( BaseManager<ConditionManager>.Instance.CheckCondition( (int)shortCutData.OPEN_AND_CONDITION[i], null, nTreeIndex ) == false )
				return false;
		}

		return true;
	}

	/// <summary>
	/// Opens the stage with bMissionStraight set, so a normal stage goes to the world map with
	/// MISSION_SHORT_CUT instead of STAGE_TEMPLATE. The callback is stored and RETURN_COMPLETE
	/// cleared only when OpenStage reports success. A locked or missing stage leaves any earlier
	/// callback in place.
	/// </summary>
	public	bool			OpenStage_MissionShortCut( StageBaseTemplateData stageTemplate, SHORTCUT_CB staticMethod = null, params object[] parameters )
	{
		if( OpenStage( stageTemplate, true ) == true )
		{
			END_CALLBACK		= staticMethod;
			m_cb_Parameters		= parameters;
			RETURN_COMPLETE		= false;

			return true;
		}

		return false;
	}

	/// <summary>
	/// nStage defaults to stage number 1. A missing template makes the private overload return
	/// false.
	/// </summary>
	public	bool					OpenStage( int nGrade, int nEpisode, int nStage = 1 )
	{
		StageBaseTemplateData template = BaseManager<StageTemplateManager>.Instance.GetStage( nGrade, nEpisode, nStage );

		return OpenStage( template );
	}

	/// <summary>
	/// Goes straight to the template path. Unlike the ShortCutData overload, it has no mode-list
	/// fallback, so a missing stage template returns false.
	/// </summary>
	public	bool					OpenStage( string strShortCutDataKey )
	{
		if( string.IsNullOrEmpty( strShortCutDataKey ) )
			return false;

		ShortCutData data = null;
		if( m_dicShortCutData.TryGetValue( strShortCutDataKey, out data ) == false )
			return false;

		StageBaseTemplateData template = BaseManager<StageTemplateManager>.Instance.GetStage( data.GRADE, data.EPISODE, data.STAGE );

		return OpenStage( template );
	}

	/// <summary>
	/// Callers must pass a non-null entry, because the fields are read without a check. When the
	/// grade, episode and stage match no template, OpenModeList picks a mode list from the grade
	/// alone.
	/// </summary>
	public	bool					OpenStage( ShortCutData shortCutData )
	{
		StageBaseTemplateData template = BaseManager<StageTemplateManager>.Instance.GetStage( shortCutData.GRADE, shortCutData.EPISODE, shortCutData.STAGE );
		if( template == null )
		{
			return OpenModeList( shortCutData );
		}

		return OpenStage( template );
	}

	/// <summary>
	/// Checks each non-empty OPEN_CONDITION entry through ConditionManager and returns false on the
	/// first failure, before any state change. It then picks the target state from the stage type:
	/// normal stages fade out at once and go to the world map, and the other listed types go to the
	/// mode list with a matching mode. Every type that passes the conditions returns true,
	/// including RAID and types with no case, which change nothing.
	/// </summary>
	bool					OpenStage( StageBaseTemplateData stageTemplate, bool bMissionStraight = false )
	{
		if( stageTemplate == null )
			return false;

		if( stageTemplate.OPEN_CONDITION != null )
		{
			for( int i = 0; i < stageTemplate.OPEN_CONDITION.Count; ++i )
			{
				if( string.IsNullOrEmpty( stageTemplate.OPEN_CONDITION[i] ) )
					continue;

				// This uses the one-argument CheckCondition, unlike IsConditionCheck, which passes
				// null and the selected tree index.
				bool bCondition = BaseManager<ConditionManager>.Instance.CheckCondition( HavanaGlobal.GetInteger( stageTemplate.OPEN_CONDITION[i] ) );
				if( bCondition == false )
				{
					return false;
				}
			}
		}

		switch( stageTemplate.STAGE_TYPE )
		{
			case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
			{

				// Only the normal-stage path fades out; the mode-list paths change state without a
				// fade.
				BaseManager<FadeManager>.Instance.FadeOutImmediately( eFadeType.DEFAULT );

				if( bMissionStraight )
				{
					// MISSION_SHORT_CUT is used only when OpenStage_MissionShortCut asked for it;
					// every other caller gets STAGE_TEMPLATE.
					BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_WORLD_MAP, new object[] { eWorldMapParamType.MISSION_SHORT_CUT, stageTemplate } );
				}
				else
				{
					BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_WORLD_MAP, new object[] { eWorldMapParamType.STAGE_TEMPLATE, stageTemplate } );
				}
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.GOBLINE_GOLD_DUNGEON_MODE, stageTemplate } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.INFINITE_MODE, stageTemplate } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.INFINITE_2_MODE, stageTemplate } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.DAILY_DECKSETTING, stageTemplate } );

			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_RAID:
			{

			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.PVP_MODE, stageTemplate } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.EMERGENCE_RAID_MODE, stageTemplate } );
			}
			break;
		}

		return true;
	}

	/// <summary>
	/// Fallback for entries whose stage template does not exist. Grades 100, 200, 300 and 301
	/// select a mode; any other grade returns false without a state change. The mode list receives
	/// null in place of a template. For example, grade 301 with any episode opens INFINITE_2_MODE.
	/// </summary>
	bool					OpenModeList( ShortCutData shortCutData )
	{
		eModeListParamType nParamType = eModeListParamType.NONE;
		switch( shortCutData.GRADE )
		{
			case 100:
			{
				nParamType = eModeListParamType.DAILY_DECKSETTING;
			}
			break;
			case 200:
			{
				nParamType = eModeListParamType.WORLD_BOSS_MODE;
			}
			break;
			case 300:
			{
				nParamType = eModeListParamType.INFINITE_MODE;
			}
			break;
			case 301:
			{
				nParamType = eModeListParamType.INFINITE_2_MODE;
			}
			break;
		}

		if( nParamType == eModeListParamType.NONE )
			return false;

		BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[]{ nParamType, null } );
		return true;
	}

	/// <summary>
	/// Returns false for an empty or unknown key; otherwise it uses only the entry's grade and
	/// episode.
	/// </summary>
	public	bool					OpenEpisode( string strShortCutDataKey )
	{
		if( string.IsNullOrEmpty( strShortCutDataKey ) )
			return false;

		ShortCutData data = null;
		if( m_dicShortCutData.TryGetValue( strShortCutDataKey, out data ) == false )
			return false;

		return OpenEpisode( data.GRADE, data.EPISODE );
	}

	public	bool					OpenEpisode( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return false;

		return OpenEpisode( shortCutData.GRADE, shortCutData.EPISODE );
	}

	/// <summary>
	/// Finds the first stage of the episode. If there is none and both numbers are 0, it uses the
	/// episode of the user's last cleared episode stage, or grade 1 episode 1 when nothing is
	/// cleared. So (0,0) picks an episode from the user's progress. Unlike OpenStage, no open
	/// conditions are checked before the state change.
	/// </summary>
	public	bool					OpenEpisode( int nGrade, int nEpisode )
	{
		StageBaseTemplateData template = BaseManager<StageTemplateManager>.Instance.GetFirstStage( nGrade, nEpisode );
		if( template == null )
		{
			if( nGrade == 0 && nEpisode == 0 )
			{
				// The last cleared stage is looked up for the selected tree index.
				StageInfoData lastClearEpSideStage = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastClearEpisodeStage( BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex );
				if( lastClearEpSideStage == null )
				{
					template = BaseManager<StageTemplateManager>.Instance.GetFirstStage( 1, 1 );
				}
				else
				{
					template = BaseManager<StageTemplateManager>.Instance.GetFirstStage( lastClearEpSideStage.GRADE, lastClearEpSideStage.EPISODE );
				}
			}
		}

		// A miss with any other numbers, or a fallback whose first stage is also missing, returns
		// false.
		if( template == null )
			return false;

		switch( template.STAGE_TYPE )
		{
			case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
			{
				BaseManager<FadeManager>.Instance.FadeOutImmediately( eFadeType.DEFAULT );
				// Normal episodes open the world map in EPISODE_SELECT, passing the episode's
				// first stage template.
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_WORLD_MAP, new object[] { eWorldMapParamType.EPISODE_SELECT, template } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.GOBLINE_GOLD_DUNGEON_MODE, template } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.INFINITE_MODE, template } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.INFINITE_2_MODE, template } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
			{
				// Until the DAILY tutorial has been played, the mode list opens with a null
				// template; after that it receives the episode's first stage.
				if (!BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(eUITutorialState.DAILY))
				{
					BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.DAILY_MODE, null });
				}
				else
				{
					BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.DAILY_MODE, template });    
				}			
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_RAID:
			{

			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.PVP_MODE, template } );
			}
			break;
			case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.EMERGENCE_RAID_MODE, template } );
			}
			break;
		}

		// Returns true for any template found, including RAID and types with no case.
		return true;
	}

	public	bool					ChangeUI( string strShortCutDataKey )
	{
		if( string.IsNullOrEmpty( strShortCutDataKey ) )
			return false;

		ShortCutData data = null;
		if( m_dicShortCutData.TryGetValue( strShortCutDataKey, out data ) == false )
			return false;

		return ChangeUI( data.UI_TYPE );
	}

	public	bool					ChangeUI( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return false;

		return ChangeUI( shortCutData.UI_TYPE );
	}

	/// <summary>
	/// Maps a UI type to one stacked panel plus the handler that sets the panel up once shown. The
	/// arguments after the handler reach it as paramData. Returns true when a panel or event is
	/// requested, and false for E_UI_NONE and for types with no case. Some types share a case: the
	/// three lottery and gacha types open the same gacha panel, and the normal and item shops both
	/// open the common page.
	/// </summary>
	public	bool					ChangeUI( eShortCutUIType eUIType )
	{
		switch( eUIType )
		{
		case eShortCutUIType.E_UI_NONE:
			{
				return false;
			}

		case eShortCutUIType.E_UI_TICKET_WEALTH_SHOP:
			{
				// The view-list value reaches OnOpenWealathShopUI as paramData[0], where it
				// selects the shop page.
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, OnOpenWealathShopUI, eShopViewListType.SHOP_PROMOTION_WEALTH_TICKET_TH );
				return true;
			}
		case eShortCutUIType.E_UI_GOLD_WEALTH_SHOP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, OnOpenWealathShopUI, eShopViewListType.SHOP_PROMOTION_WEALTH_GOLD_TH );
				return true;
			}
		case eShortCutUIType.E_UI_CRYSTAL_WEALTH_SHOP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, OnOpenWealathShopUI, eShopViewListType.SHOP_PROMOTION_WEALTH_CRYSTAL_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_WEALTH_RECOMMEND_PACKAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1, OnOpenPackageShopUI, eShopViewListType.SHOP_RECOMMEND_PACKAGE_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_WEALTH_TERM_PACKAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1,  OnOpenPackageShopUI, eShopViewListType.SHOP_RECOMMEND_PACKAGE_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_WEALTH_EQUIP_PACKAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1,  OnOpenPackageShopUI, eShopViewListType.SHOP_GROWTH_PACKAGE_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_WEALTH_MASTER_PACKAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1,  OnOpenPackageShopUI, eShopViewListType.SHOP_HERO_PACKAGE_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_GENERAL_TAB_PACKAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1,  OnOpenPackageShopUI, eShopViewListType.SHOP_GENERAL_PACKAGE_TH_BOOSTER );
				return true;
			}
		case eShortCutUIType.E_UI_SOUL_SOTNE_LOTTERY_SHOP:
		case eShortCutUIType.E_UI_ITEM_LOTTERY_SHOP:
		case eShortCutUIType.E_UI_GACHA_SHOP:
			{
				// No extra argument is passed, and OnOpenGachaShopUI does not read paramData.
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_GachaShop, eUIPriority.Pf_Ui_Priority_1, OnOpenGachaShopUI	);
				return true;
			}
		case eShortCutUIType.E_UI_NOMAL_SHOP:
		case eShortCutUIType.E_UI_ITEM_SHOP:
			{
				// OnOpenCommonShopUI switches tabs only for arena, guild and soulstone, so
				// SHOP_COMMON leaves the panel on the page it opens with.
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1, OnOpenCommonShopUI, eShopPageType.SHOP_COMMON );
				return true;
			}
		case eShortCutUIType.E_UI_ARENA_SHOP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1, OnOpenCommonShopUI, eShopPageType.SHOP_ARENA );
				return true;
			}
		case eShortCutUIType.E_UI_GUILD_SHOP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1, OnOpenCommonShopUI, eShopPageType.SHOP_GUILD );
				return true;
			}
		case eShortCutUIType.E_UI_SOULSTONE_SHOP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1, OnOpenCommonShopUI, eShopPageType.SHOP_SOULSTONE );
				return true;
			}
		case eShortCutUIType.E_UI_EQUIP_PAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Hero_BasePanel_2D, eUIPriority.Pf_Ui_Priority_1, OnOpenEquipPage );
				return true;
			}
		case eShortCutUIType.E_UI_SKILL_PAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Hero_SkillTree, eUIPriority.Pf_Ui_Priority_1, OnOpenSkillPage );
				return true;
			}
		case eShortCutUIType.E_UI_MASTER_PAGE:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_TroopDetail_BasePanel, eUIPriority.Pf_Ui_Priority_1, OnOpenMasterPage );
				return true;
			}
		case eShortCutUIType.E_UI_GUIDE_MISSION:
			{
				// No extra arguments follow the handler here, and OnOpenGuideMission needs at
				// least two paramData entries before it sets a page.
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_EventMission, eUIPriority.Pf_Ui_Priority_1, OnOpenGuideMission );
				return true;
			}
		case eShortCutUIType.E_UI_MISSION_DAILY_TAB:
			{
				// The tab value reaches OnOpenMission as paramData[0]; the five mission cases
				// differ only in this value.
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, OnOpenMission, eMissionTabType.E_MISSION_TAB_DAILY );
				return true;
			}
		case eShortCutUIType.E_UI_MISSION_WEEKLY_TAB:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, OnOpenMission, eMissionTabType.E_MISSION_TAB_WEEK );
				return true;
			}
		case eShortCutUIType.E_UI_MISSION_QUEST_TAB:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, OnOpenMission, eMissionTabType.E_MISSION_TAB_QUEST );
				return true;
			}
		case eShortCutUIType.E_UI_MISSION_ACHIEVEMENT_TAB:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, OnOpenMission, eMissionTabType.E_MISSION_TAB_ACHIEVEMENT );
				return true;
			}
		case eShortCutUIType.E_UI_MISSION_EVENT_TAB:
			{
				BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, OnOpenMission, eMissionTabType.E_MISSION_TAB_EVENT );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_WEALTH_GACHA_MASTER:
		case eShortCutUIType.E_UI_SHOP_WEALTH_GACHA_EQUIP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
					eUIName.Pf_Ui_GoodsShop_new,
					eUIPriority.Pf_Ui_Priority_1,
					OnOpenPackageShopUI,
					eShopViewListType.SHOP_FORTUNE_PACKAGE_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_PROMOTION_FIRST_TOP_UP:		// 첫 결제 보상
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
					eUIName.Pf_Ui_Promotion_Shop_Thai,
					eUIPriority.Pf_Ui_Priority_1,
					OnOpenWealathShopUI,
					eShopViewListType.SHOP_PROMOTION_FIRST_TOPUP_TH );
				return true;
			}

		case eShortCutUIType.E_UI_SHOP_PROMOTION_LUCKY_WHEEL_CRYSTAL:	//크리스탈 이벤트
			{
				// The extra string argument is the sub-menu name. OnOpenWealathShopUI opens that
				// roulette sub-tab only for the lucky-wheel page and only when exactly two
				// arguments arrive.
				BaseManager<UIManager>.Instance.ShowStackUI(
					eUIName.Pf_Ui_Promotion_Shop_Thai,
					eUIPriority.Pf_Ui_Priority_1,
					OnOpenWealathShopUI,
					eShopViewListType.SHOP_PROMOTION_LUCKY_WHEEL_TH,
					eShortCutRouletteSubmenu.SHOP_PROMOTION_LUCKY_WHEEL_TH.ToString());
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_PACKAGE_STARTUP:
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
					eUIName.Pf_Ui_GoodsShop_new,
					eUIPriority.Pf_Ui_Priority_1,
					OnOpenPackageShopUI,
					eShopViewListType.SHOP_BEGINNER_PACKAGE_TH );
				return true;
			}
				
		case eShortCutUIType.E_UI_BRANOVIK_EVENT_ASSET:
			{
				// This case opens no stacked panel; it calls the UI manager's OnClickEvent
				// directly.
				BaseManager<UIManager>.Instance.OnClickEvent();
				return true;
			}
				
		case eShortCutUIType.E_UI_SHOP_PROMOTION_LUCKY_WHEEL_GOLD:	//골드 이벤트
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
				eUIName.Pf_Ui_Promotion_Shop_Thai,
				eUIPriority.Pf_Ui_Priority_1,
				OnOpenWealathShopUI,
				eShopViewListType.SHOP_PROMOTION_LUCKY_WHEEL_TH,
				eShortCutRouletteSubmenu.SHOP_PROMOTION_LUCKY_WHEEL_TH_GOLD.ToString() );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_PROMOTION_LUCKY_WHEEL_BONUS:	//보너스
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
				eUIName.Pf_Ui_Promotion_Shop_Thai,
				eUIPriority.Pf_Ui_Priority_1,
				OnOpenWealathShopUI,
				eShopViewListType.SHOP_PROMOTION_LUCKY_WHEEL_TH,
				eShortCutRouletteSubmenu.SHOP_PROMOTION_LUCKY_WHEEL_TH_BONUS.ToString() );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_PROMOTION_CRYSTAL_MILEAGE:	//크리스탈 마일리지
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
				eUIName.Pf_Ui_Promotion_Shop_Thai,
				eUIPriority.Pf_Ui_Priority_1,
				OnOpenWealathShopUI,
				eShopViewListType.SHOP_PROMOTION_CRYSTAL_MILEAGE_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_PROMOTION_SPECIAL_TH:	//스페셜
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
				eUIName.Pf_Ui_Promotion_Shop_Thai,
				eUIPriority.Pf_Ui_Priority_1,
				OnOpenWealathShopUI,
				eShopViewListType.SHOP_PROMOTION_SPECIAL_TH );
				return true;
			}
		case eShortCutUIType.E_UI_SHOP_PROMOTION_BONUS_ENERGY_TH:	//보너스 에너지
			{
				BaseManager<UIManager>.Instance.ShowStackUI(
				eUIName.Pf_Ui_Promotion_Shop_Thai,
				eUIPriority.Pf_Ui_Priority_1,
				OnOpenWealathShopUI,
				eShopViewListType.SHOP_PROMOTION_BONUS_ENERGY_TH );
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same lookup as ChangeUI(string), but leads to a scene change instead of a stacked panel.
	/// </summary>
	public	bool					ChangeSceneAndUI( string strShortCutDataKey )
	{
		if( string.IsNullOrEmpty( strShortCutDataKey ) )
			return false;

		ShortCutData data = null;
		if( m_dicShortCutData.TryGetValue( strShortCutDataKey, out data ) == false )
			return false;

		return ChangeSceneAndUI( data.UI_TYPE );
	}

	public	bool					ChangeSceneAndUI( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return false;

		return ChangeSceneAndUI( shortCutData.UI_TYPE );
	}

	/// <summary>
	/// Changes scene state instead of stacking a panel. Five UI types enter the lobby with a
	/// matching parameter, and the emergence raid type enters the mode list; any other type returns
	/// false.
	/// </summary>
	public	bool					ChangeSceneAndUI( eShortCutUIType eUIType )
	{
		switch( eUIType )
		{
			case eShortCutUIType.E_UI_EQUIP_PAGE:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_LOBBY, new object[] { eLobbyStateParamType.LOBBY_PARAM_TYPE_EQUIP_PAGE } );
				return true;
			}
			case eShortCutUIType.E_UI_SKILL_PAGE:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_LOBBY, new object[] { eLobbyStateParamType.LOBBY_PARAM_TYPE_SKILL_PAGE } );
				return true;
			}
			case eShortCutUIType.E_UI_ITEM_SHOP:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_LOBBY, new object[] { eLobbyStateParamType.LOBBY_PARAM_TYPE_ITEM_SHOP_PAGE } );
				return true;
			}
			case eShortCutUIType.E_UI_MASTER_PAGE:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_LOBBY, new object[] { eLobbyStateParamType.LOBBY_PARAM_TYPE_MASTER_PAGE } );
				return true;
			}
			case eShortCutUIType.E_UI_GACHA_SHOP:
			{
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_LOBBY, new object[] { eLobbyStateParamType.LOBBY_PARAM_TYPE_GACHA_SHOP_PAGE } );
				return true;
			}
			case eShortCutUIType.E_UI_EMERGEMCE_RAID:
			{
				// The template for grade 500, episode 1, stage 1 is passed even if the lookup
				// returns null; the state change happens either way.
				StageBaseTemplateData emergenceStageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( 500, 1, 1 );
				BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_MODE_LIST, new object[] { eModeListParamType.EMERGENCE_RAID_MODE, emergenceStageTemplate } );
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Computes the character level a shortcut needs: 0 for NONE and for unknown types. For the
	/// self-condition type, OR conditions give their minimum and AND conditions can then raise it
	/// to their maximum. For example, OR levels 10 and 20 with an AND level of 15 give 15, and OR
	/// 10 and 20 with AND 5 give 10. For the stage type, the maximum over the stage's numeric open
	/// conditions is used.
	/// </summary>
	public	int					GetLevelLimit( ShortCutData shortCutData )
	{
		if( shortCutData == null )
			return 0;

		int nLevel = 0;
		switch( shortCutData.CONDITION_TYPE )
		{
			case eShortCutConditionType.E_SHORT_CUT_CONDITION_NONE:
			{
				nLevel = 0;
			}
			break;
			case eShortCutConditionType.E_SHORT_CUT_CONDITION_SLEF_CONDITION:
			{
				if( shortCutData.OPEN_OR_CONDITION != null && shortCutData.OPEN_OR_CONDITION.Count > 0 )
				{
					// For OR conditions, the minimum level across the listed conditions is
					// taken. For example, levels 10 and 20 give 10, and any non-level condition
					// gives 0.
					nLevel = int.MaxValue;
					for( int i = 0; i < shortCutData.OPEN_OR_CONDITION.Count; ++i )
					{
						stConditionData conditionData = BaseManager<ConditionManager>.Instance.GetConditionData( shortCutData.OPEN_OR_CONDITION[i] );
						int nConLevel = 0;
						// Only CONDITION_CHARACTER_LEVEL conditions add a level; every other
						// condition type counts as level 0.
						if( conditionData.m_ConditionType == eConditionType.CONDITION_CHARACTER_LEVEL )
						{
							nConLevel = conditionData.nConLevel;
						}

						if( nLevel > nConLevel )
						{
							nLevel = nConLevel;
						}						
					}
				}

				// With no OR list, nLevel is still 0 here, so the result is simply the highest AND
				// level.
				if( shortCutData.OPEN_AND_CONDITION != null )
				{
					for( int i = 0; i < shortCutData.OPEN_AND_CONDITION.Count; ++i )
					{
						stConditionData conditionData = BaseManager<ConditionManager>.Instance.GetConditionData( shortCutData.OPEN_AND_CONDITION[i] );
						int nConLevel = 0;
						if( conditionData.m_ConditionType == eConditionType.CONDITION_CHARACTER_LEVEL )
						{
							nConLevel = conditionData.nConLevel;
						}

						// AND conditions all apply, so the maximum level is taken.
						if( nLevel < nConLevel )
						{
							nLevel = nConLevel;
						}	
					}
				}
			}
			break;
			case eShortCutConditionType.E_SHORT_CUT_CONDITION_STAGE_CONDITION:
			{
				StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( shortCutData.GRADE, shortCutData.EPISODE, shortCutData.STAGE );
				if( stageTemplate != null && stageTemplate.OPEN_CONDITION != null )
				{
					for( int i = 0; i < stageTemplate.OPEN_CONDITION.Count; ++i )
					{
						int nConID = 0;
						// Non-numeric entries are skipped, as in IsConditionCheck.
						if( int.TryParse( stageTemplate.OPEN_CONDITION[i], out nConID ) == false )
							continue;

						stConditionData conditionData = BaseManager<ConditionManager>.Instance.GetConditionData( nConID );
						int nConLevel = 0;
						if( conditionData.m_ConditionType == eConditionType.CONDITION_CHARACTER_LEVEL )
						{
							nConLevel = conditionData.nConLevel;
						}

						if( nLevel < nConLevel )
						{
							nLevel = nConLevel;
						}						
					}
				}
			}
			break;
		}
		return nLevel;
	}

	/// <summary>
	/// limitLevel is always set, even when the method returns false. It compares the level of the
	/// character at the selected tree index with GetLevelLimit, so a limit of 15 and a level of 15
	/// give true. A missing character gives false.
	/// </summary>
	public	bool				IsLevelSatisfied( ShortCutData scData, out int limitLevel )
	{
		limitLevel = GetLevelLimit( scData );

		int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
		CharacterInstanceData charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData( nTreeIndex );
		if( charData == null )
			return false;

		if( charData.LEVEL >= limitLevel )
			return true;

		return false;
	}

	/// <summary>
	/// Does nothing for a null entry or one whose conditions fail, and in that case no callback is
	/// stored. Otherwise it dispatches on the shortcut type and ignores the bool results.
	/// </summary>
	public	void			ShortCutFunction( ShortCutData scData, SHORTCUT_CB staticMethod = null, params object[] parameters )
	{
		if( scData == null )
			return;

		if( IsConditionCheck( scData ) == false )
			return;

		switch( scData.SHORT_CUT_TYPE )
		{
			case eShortCutType.E_SHORT_CUT_TYPE_NONE:
			{
				// nothing
			}
			break;
			case eShortCutType.E_SHORT_CUT_TYPE_STAGE:
			{
				OpenStage( scData );
			}
			break;
			case eShortCutType.E_SHORT_CUT_TYPE_EPISODE:
			{
				OpenEpisode( scData );
			}
			break;
			case eShortCutType.E_SHORT_CUT_TYPE_UI:
			{
				ChangeUI( scData );
			}
			break;
		}

		// Stored after dispatch even when nothing was opened, including for the NONE type. It
		// replaces any earlier callback, so a null staticMethod clears it.
		END_CALLBACK = staticMethod;
		m_cb_Parameters = parameters;
		RETURN_COMPLETE = false;
	}

	/// <summary>
	/// Runs the stored callback once with its arguments, then clears both fields. With no callback
	/// stored it returns and leaves m_cb_Parameters untouched.
	/// </summary>
	public	void			ExecuteCB()
	{
		if (END_CALLBACK == null)
			return;

		END_CALLBACK(m_cb_Parameters);           
		// The clear happens after the call returns, so a callback that stores a new one through
		// ShortCutFunction has that new one cleared as well.
		END_CALLBACK = null;
		m_cb_Parameters = null;
	}

	/// <summary>
	/// Drops the stored callback without calling it; RETURN_COMPLETE is not changed.
	/// </summary>
	public void ResetEnd_CallBackFunc()
	{
		END_CALLBACK = null;
		m_cb_Parameters = null;
	}

	/// <summary>
	/// Ignores param and only clears the tutorial manager's ExternalPlayFlag.
	/// </summary>
	public void ReturnFunc_Promotion( object[] param )
	{
		BaseManager<UITutorialManager>.Instance.ExternalPlayFlag = false;

	}

	/// <summary>
	/// Expects param[0] to hold an eShortCutUIType, and a null or empty array throws. It requests
	/// that UI, sets RETURN_COMPLETE through the singleton instance, then starts a fade-in
	/// coroutine.
	/// </summary>
	public	void			ReturnFunc( object[] param )
	{
		eShortCutUIType eUIType = (eShortCutUIType)param[0];
		ChangeUI( eUIType );

		BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE = true;

		Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine( 0.0f, 0.5f ));
	}


	/// <summary>
	/// Sets up the promotion shop panel. It returns early on a null object or argument array,
	/// initialises the UI_TotalShopEventHandler, then selects the page from paramData[0]. For the
	/// lucky-wheel page with exactly two arguments, it also opens the sub-tab named by
	/// paramData[1], which must be a string.
	/// </summary>
	void	OnOpenWealathShopUI( GameObject uiObject, object[] paramData)
	{
		if( uiObject == null || paramData == null )
			return;

		UI_TotalShopEventHandler shopHandler = uiObject.GetComponent<UI_TotalShopEventHandler>();
		if (shopHandler != null)
		{
			shopHandler.InitTotalShop(3); //3 = 파랑색
			if (paramData != null && paramData.Length > 0)
			{
				eShopViewListType shopPage = (eShopViewListType)paramData[0];
				shopHandler.SetShopPage(shopPage);

				if( shopPage == eShopViewListType.SHOP_PROMOTION_LUCKY_WHEEL_TH && paramData.Length == 2 )
				{
					string strParam = (string)paramData[1];
					shopHandler.OnClickRouletteSubTab( strParam );
				}
			}
		}
	}

	/// <summary>
	/// Works like OnOpenWealathShopUI, with a different InitTotalShop argument and no sub-tab step.
	/// </summary>
	void	OnOpenPackageShopUI( GameObject uiObject, object[] paramData)
	{
		if( uiObject == null || paramData == null )
			return;

		UI_TotalShopEventHandler shopHandler = uiObject.GetComponent<UI_TotalShopEventHandler>();
		if (shopHandler != null)
		{
			shopHandler.InitTotalShop(2);	// 빨간색
			if (paramData != null && paramData.Length > 0)
			{
				eShopViewListType shopPage = (eShopViewListType)paramData[0];
				shopHandler.SetShopPage(shopPage);
			}
		}
	}
		
	/// <summary>
	/// Sets the top menu ticket type to the wealth gacha master item whenever a panel object
	/// exists; paramData is not read.
	/// </summary>
	void	OnOpenGachaShopUI( GameObject uiObject, object[] paramData)	// 가챠 상점
	{
		if( uiObject == null )
			return;

		UI_TopMenu_EventHandler.SetTicketType( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER );
	}

	/// <summary>
	/// A missing or empty argument array returns before the handler is fetched. Only arena, guild
	/// and soulstone pick a tab, and the soulstone page is reached through OnClickJoker.
	/// </summary>
	void	OnOpenCommonShopUI( GameObject uiObject, object[] paramData)
	{
		if( uiObject == null )
			return;

		if( paramData == null || paramData.Length <= 0 )
			return;

		eShopPageType shopPageType = (eShopPageType)paramData[0];
		UI_CommonShop_EventHandler commonShopHandler = uiObject.GetComponent<UI_CommonShop_EventHandler>();
		if( commonShopHandler != null)
		{
			if( shopPageType == eShopPageType.SHOP_ARENA )
			{
				commonShopHandler.OnClickArena();
			}
			else if( shopPageType == eShopPageType.SHOP_GUILD )
			{
				commonShopHandler.OnClickGuild();
			}
			else if( shopPageType == eShopPageType.SHOP_SOULSTONE )
			{
				commonShopHandler.OnClickJoker();
			}
		}
	}

	void	OnOpenSkillPage( GameObject uiObject, object[] paramData)
	{

	}

	/// <summary>
	/// TROOP_TAB is set to SKILLS before the null check, so it changes even when the panel object
	/// is null. Init on the panel's handler runs only when both the object and the component exist.
	/// </summary>
	void	OnOpenMasterPage( GameObject uiObject, object[] paramData)
	{
		BaseManager<TroopManager>.Instance.TROOP_TAB = eTroopTab.SKILLS;

		if( uiObject == null )
			return;
		
		TroopDetail_BasePanel_EventHandler handler = uiObject.GetComponent<TroopDetail_BasePanel_EventHandler>();
		if( handler != null )
		{
			handler.Init();
		}
	}

	/// <summary>
	/// Passes both arguments straight to the lobby handler's static panel loader.
	/// </summary>
	void	OnOpenEquipPage( GameObject uiObject, object[] paramData)
	{
		UI_Lobby_EventHandler.HeroBasePanelLoad( uiObject, paramData );
	}

	/// <summary>
	/// Needs at least two arguments and reads the page type from paramData[1], not [0]. Any missing
	/// piece returns without changing the page.
	/// </summary>
	void	OnOpenGuideMission( GameObject uiObject, object[] paramData)
	{
		if( paramData == null || uiObject == null )
			return;

		if( paramData.Length < 2 )
			return;

		UI_GuideMission handler = uiObject.GetComponent<UI_GuideMission>();
		if( handler == null )
			return;

		eGuideMissionType nTapType = (eGuideMissionType)paramData[1];
		handler.SetPage( nTapType, false );
	}

	/// <summary>
	/// Selects the mission tab from paramData[0] when it is present and non-null; otherwise the
	/// panel keeps its own tab.
	/// </summary>
	void	OnOpenMission( GameObject uiObject, params object[] paramData )
	{
		if( uiObject == null )
			return;

		UI_Mission_EventHandler handler = uiObject.GetComponent<UI_Mission_EventHandler>();
		if( handler == null )
			return;

		if( paramData != null && paramData.Length > 0 && paramData[0] != null )
		{
			eMissionTabType nTap = (eMissionTabType)paramData[0];
			handler.SetTap( nTap );
		}
	}
}
