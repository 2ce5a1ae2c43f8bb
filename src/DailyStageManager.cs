/*
 * Loads daily-dungeon and weekly-boss stage tables, and manages items whose counts reset or refill
 * on a daily clock. DailyStageManager registers a loader in Init. When the "DAILY_STAGE" data
 * arrives, _LoadDailyStage sends three named sheets to the detail, episode and setting parsers and
 * reads every other sheet as stage rows; the getters then search those lists and dictionaries, and
 * CheckCondition decides whether a stage is open. DailyItemInitManager loads its rule rows once
 * into a static list shared by all instances. CheckAndUpdate then applies each rule to a player's
 * VirtualDatabase, using _InitTimeCheck and _RecoveryTimeCheck for timing and
 * stDailyItemInitData.GetGrowAppliedCount for the target count, with all times taken as
 * DateTime.Now ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


public class DailyStageManager : BaseManager<DailyStageManager>
{
	//eStageType 가 1일때 어려움
	//eStageType 가 2일때 TimeTrial

	// Dieterrmine 던전 스테이지 클래스
	List<stDailyStageData> m_listDailyStageData = new List<stDailyStageData>();

	//주간보스 스테이지
	List<stDailyStageData> m_listWeeklyBossStageData = new List<stDailyStageData>();
	
	//Determined 던전 상세정보
	Dictionary<string, stDailyStageDetailInfo> m_dicDailStageDetailInfo = new Dictionary<string, stDailyStageDetailInfo>();
	/// <summary>
	/// Episode presentation info keyed by the sheet's object keys; stage rows point into it through
	/// EPISODE_DETAIL_INFO.
	/// </summary>
	Dictionary<string, stDailyEpisodeInfo> m_dicDailyEpisodeInfo = new Dictionary<string, stDailyEpisodeInfo>();

	//어렵더스 던전 설정
	stDailyDungeonSetting m_DailyDungeonSetting = new stDailyDungeonSetting();
	
	/// <summary>
	/// Shared default value handed out on every failed lookup, so callers always get an assigned
	/// out value alongside the false result.
	/// </summary>
	stDailyStageData m_EmptyStageData = new stDailyStageData();

	/// <summary>
	/// Sheet keys that _LoadDailyStage routes to dedicated parsers; any other key in the root
	/// object is read as an array of stage rows.
	/// </summary>
	readonly string SheetName1 = "DAILY_STAGE_INFO";
	readonly string SheetName2 = "DAILY_EPISODE_INFO";
	readonly string SheetName3 = "DAILY_DUNGEON_SETTING";
	/// <summary>
	/// Only rows under these two keys are kept, going to the daily and weekly lists respectively;
	/// rows from any other unlisted sheet are parsed and then dropped.
	/// </summary>
	readonly string DailyInfoName = "DAILY_TABLE";
	readonly string WEEKLYWorldInfoName = "WEEKLY_TABLE";

	/// <summary>
	/// Only registers the loader; the lists stay empty until the data file is delivered to
	/// _LoadDailyStage.
	/// </summary>
	public override void Init()
	{
		LoadDataFile("DAILY_STAGE", new DataFileLoaderFunc(_LoadDailyStage), eLoadDataPriority.NORMAL);
	}
	//Determined Stage
	/// <summary> </summary>
	public int GetStageDataCount() { return m_listDailyStageData.Count; }

	/// <summary> </summary>     
	public bool GetStageDataByIndex(int nIndex, out stDailyStageData stageData)
	{
		// An index at or past the end yields the shared empty entry and false instead of an
		// exception.
		if (m_listDailyStageData.Count <= nIndex)
		{
			stageData = m_EmptyStageData;
			return false;
		}
		stageData = m_listDailyStageData[nIndex];
		return true;
	}

	/// <summary> 난이도와 스테이지타입으로 정보 얻어오기  </summary>
	public bool GetStageData( int nGrade, int nEpisode, out stDailyStageData stageData)
	{
		// Linear scan that returns the first row matching both grade and episode, so a later
		// duplicate pair is never reached.
		for (int i =0; i< m_listDailyStageData.Count; i++)
		{
			if( m_listDailyStageData[i].GRADE_ID == nGrade)
			{
				if( m_listDailyStageData[i].EPISODE_ID == nEpisode)
				{
					stageData = m_listDailyStageData[i];
					return true;
				}
			}
		}
		stageData = m_EmptyStageData;
		return false;
	}

	//====================================================================
	/// <summary> 주간보스 </summary>
	public int GetWeeklyWorldBossStageDataCount() { return m_listWeeklyBossStageData.Count; }

	///<summary> 주간보스 </summary>
	public bool GetWeeklyWorldBossStageDataByIndex(int nIndex, out stDailyStageData stageData)
	{
		if (m_listWeeklyBossStageData.Count <= nIndex)
		{
			stageData = m_EmptyStageData;
			return false;
		}
		stageData = m_listWeeklyBossStageData[nIndex];
		return true;
	}
	/// <summary> 주간보스 </summary>
	public bool GetWeeklyWorldBossStageData(int nGrade, int  nEpisode, out stDailyStageData stageData)
	{
		// Same first-match search as GetStageData, but over the weekly boss rows.
		for (int i = 0; i < m_listWeeklyBossStageData.Count; i++)
		{
			if (m_listWeeklyBossStageData[i].GRADE_ID == nGrade)
			{
				if (m_listWeeklyBossStageData[i].EPISODE_ID == nEpisode)
				{
					stageData = m_listWeeklyBossStageData[i];
					return true;
				}
			}
		}
		stageData = m_EmptyStageData;
		return false;
	}
	//====================================================================
	/// <summary> Determined 상세정보 </summary>
	public bool GetStageDetailInfo(string strKeyName, out stDailyStageDetailInfo detailInfo)
	{
		// Keys are the object keys of the DAILY_STAGE_INFO sheet.
		return m_dicDailStageDetailInfo.TryGetValue(strKeyName, out detailInfo);
	}
	/// <summary> 에피소드 상세정보 </summary>
	public bool GetEpisodeDetailInfo(string strKeyName, out stDailyEpisodeInfo episodeInfo)
	{
		return m_dicDailyEpisodeInfo.TryGetValue(strKeyName, out episodeInfo);
	}
	/// <summary> 에피소드 상세정보 </summary>
	public bool GetEpisodeDetailInfo(int nGrade, int nEpisode, out stDailyEpisodeInfo episodeInfo)
	{
		// Two-step lookup: find the stage row by grade and episode, then use its
		// EPISODE_DETAIL_INFO string as the key into the episode dictionary; a miss at either step
		// returns false.
		stDailyStageData stadeData = new stDailyStageData();
		if( GetStageData( nGrade, nEpisode, out stadeData) == false)
		{
			episodeInfo = new stDailyEpisodeInfo();
			return false;
		}
		return GetEpisodeDetailInfo(stadeData.EPISODE_DETAIL_INFO, out episodeInfo);
	}

	//====================================================================
	/// <summary>Determined 초기화  </summary>
	public stDailyDungeonSetting GetDungeonSetting() { return m_DailyDungeonSetting; }


	/// <summary>
	/// The cheat check runs first, so a stage that does not exist still counts as open when the
	/// cheat condition passes.
	/// </summary>
	public bool CheckCondition(int nGrade, int nEpisode, CheatCondition cheatConditon = null)
	{
		// 테스트 모드일때
		if( BaseManager<ConditionManager>.Instance.CheckConditionDailyCheat(cheatConditon) )
		{
			return true;
		}
		//값 얻어 오지 못한 경우
		stDailyStageData stageData;
		if( GetStageData( nGrade, nEpisode, out stageData) == false)
		{
			return false;
		}
		return CheckCondition(stageData, cheatConditon);
	}
	/// <summary> 던전이 열렸는지 확인 치트없을때만 체스해용 </summary>
	public bool CheckCondition(stDailyStageData stageData, CheatCondition cheatConditon = null)
	{
		// 테스트 모드일때
		if( BaseManager<ConditionManager>.Instance.CheckConditionDailyCheat(cheatConditon) )
		{
			// Repeats the cheat check because callers may enter this overload directly with a row
			// they already hold.
			return true;
		}

		// A row with no conditions is always open.
		if (stageData.OR_CONDITION == null || stageData.OR_CONDITION.Count == 0)
		{
			return true;
		}
		// OR형 입니당
		for (int i = 0; i < stageData.OR_CONDITION.Count; i++)
		{
			// OR semantics: the first condition that ConditionManager accepts opens the stage, and
			// only when none pass is the result false.
			if (BaseManager<ConditionManager>.Instance.CheckCondition(stageData.OR_CONDITION[i]))
			{
				return true;
			}
		}

		return false;
	}
	//==========================================================
	// m_dicDailStageDetailInfo
	// m_dicDailyEpisodeInfo 
	//데이터 읽음
	/// <summary> 데이터 읽기: DAILY_STAGE_INFO </summary>
	void _LoadDailyStageInfo(SimpleJSON.JSONNode mainNode)
	{
		// Each object key becomes a dictionary key; Dictionary.Add throws on a key that is already
		// present, and this dictionary is not cleared before filling.
		SimpleJSON.JSONObject objData = mainNode as SimpleJSON.JSONObject;
		foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in objData)
		{
			stDailyStageDetailInfo detailInfo = new stDailyStageDetailInfo();
			detailInfo.NAME = JSONDataStruct.GetDataString(item.Value, ((eDailyStageDetailInfoProperty.NAME).ToString("F")));
			detailInfo.LEVEL_LIMIT = JSONDataStruct.GetDataString(item.Value, ((eDailyStageDetailInfoProperty.LEVEL_LIMIT).ToString("F")));
			detailInfo.TOOLTIP_1 = JSONDataStruct.GetDataString(item.Value, ((eDailyStageDetailInfoProperty.TOOLTIP_1).ToString("F")));
			detailInfo.TOOLTIP_2 = JSONDataStruct.GetDataString(item.Value, ((eDailyStageDetailInfoProperty.TOOLTIP_2).ToString("F")));

			m_dicDailStageDetailInfo.Add(item.Key, detailInfo);
		}
	}
	/// <summary> 데이터 읽기: DAILY_EPISODE_INFO </summary>
	void _LoadDailayEpisodeInfo(SimpleJSON.JSONNode mainNode)
	{
		// Cleared first so a reload replaces the old entries; within one load a repeated key keeps
		// its first entry.
		m_dicDailyEpisodeInfo.Clear();

		SimpleJSON.JSONObject objData = mainNode as SimpleJSON.JSONObject;
		foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in objData)
		{
			stDailyEpisodeInfo detailInfo = new stDailyEpisodeInfo();
			detailInfo.OPEN_IMAGE = JSONDataStruct.GetDataString(item.Value, ((eDailyEpisodeDetailInfoProperty.OPEN_IMAGE).ToString("F")));
			detailInfo.CLOSE_IMAGE = JSONDataStruct.GetDataString(item.Value, ((eDailyEpisodeDetailInfoProperty.CLOSE_IMAGE).ToString("F")));
			detailInfo.NAME = JSONDataStruct.GetDataString(item.Value, ((eDailyEpisodeDetailInfoProperty.NAME).ToString("F")));
			detailInfo.TOOLTIP = JSONDataStruct.GetDataString(item.Value, ((eDailyEpisodeDetailInfoProperty.TOOLTIP).ToString("F")));
			detailInfo.TITLE_IMAGE = JSONDataStruct.GetDataString(item.Value, ((eDailyEpisodeDetailInfoProperty.TITLE_IMAGE).ToString("F")));

			detailInfo.TITLE_SIDE_IMAGE = JSONDataStruct.GetDataString(item.Value, ((eDailyEpisodeDetailInfoProperty.TITLE_SIDE_IMAGE).ToString("F")));
			if(m_dicDailyEpisodeInfo.ContainsKey(item.Key) == false)
            {
				m_dicDailyEpisodeInfo.Add(item.Key, detailInfo);
			}
		}
	}
	/// <summary> 데이터 읽기: DAILY_DUNGEON_SETTING </summary>
	void _LoadDailyDungeonSetting(SimpleJSON.JSONNode mainNode)
	{
		// Settings come only from the first element of the array; an empty array, a missing array
		// or a null first element leaves the previous values in place.
		SimpleJSON.JSONArray arrData = mainNode as SimpleJSON.JSONArray;
		if (arrData == null)
		{
			return;
		}
		if (arrData.Count == 0)
		{
			return;
		}
		SimpleJSON.JSONNode node = arrData[0];
		if (node == null)
		{
			return;
		}

		m_DailyDungeonSetting.RECOVERY_ID = JSONDataStruct.GetDataInt(node, ((eDailyDungeonSettingProperty.RECOVERY_ID).ToString("F")));
		m_DailyDungeonSetting.RECOVERY_COUNT = JSONDataStruct.GetDataInt(node, ((eDailyDungeonSettingProperty.RECOVERY_COUNT).ToString("F")));
		m_DailyDungeonSetting.TICKET_ID = JSONDataStruct.GetDataInt(node, ((eDailyDungeonSettingProperty.TICKET_ID).ToString("F")));
		m_DailyDungeonSetting.TICKET_MAX_COUNT = JSONDataStruct.GetDataInt(node, ((eDailyDungeonSettingProperty.TICKET_MAX_COUNT).ToString("F")));
		m_DailyDungeonSetting.RESET_TICKET_ID = JSONDataStruct.GetDataInt(node, ((eDailyDungeonSettingProperty.RESET_TICKET_ID).ToString("F")));
		m_DailyDungeonSetting.RESET_TICKET_MAX_COUNT = JSONDataStruct.GetDataInt(node, ((eDailyDungeonSettingProperty.RESET_TICKET_MAX_COUNT).ToString("F")));

		m_DailyDungeonSetting.TICKET_DAILY_RECOVERY_NAME= JSONDataStruct.GetDataString(node, ((eDailyDungeonSettingProperty.TICKET_DAILY_RECOVERY_NAME).ToString("F")));
		m_DailyDungeonSetting.TICKET_DAILY_RECOVERY_TOOLTIP_1 = JSONDataStruct.GetDataString(node, ((eDailyDungeonSettingProperty.TICKET_DAILY_RECOVERY_TOOLTIP_1).ToString("F")));
		m_DailyDungeonSetting.TICKET_DAILY_RECOVERY_TOOLTIP_2 = JSONDataStruct.GetDataString(node, ((eDailyDungeonSettingProperty.TICKET_DAILY_RECOVERY_TOOLTIP_2).ToString("F")));
		m_DailyDungeonSetting.TICKET_DAILY_RECOVERY_TOOLTIP_3 = JSONDataStruct.GetDataString(node, ((eDailyDungeonSettingProperty.TICKET_DAILY_RECOVERY_TOOLTIP_3).ToString("F")));
	}
	


	/// <summary> 로드 DailyStage </summary>
	void _LoadDailyStage(SimpleJSON.JSONNode root)
	{
		// Dispatcher for the whole DAILY_STAGE file: named sheets go to their parsers, and every
		// other key is treated as a stage-row array.
		SimpleJSON.JSONObject rootObj = root as SimpleJSON.JSONObject;
		if (rootObj == null)
		{
			return;
		}

		foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in rootObj)
		{
			//스테이지 관련 정보
			if(item.Key == SheetName1)
			{
				_LoadDailyStageInfo(item.Value);
				continue;
			}
			//에피소드 관련 정보
			else if (item.Key == SheetName2)
			{
				_LoadDailayEpisodeInfo(item.Value);
				continue;
			}
			//설정값들
			else if (item.Key == SheetName3)
			{
				_LoadDailyDungeonSetting(item.Value);
				continue;
			}


			// Rows from both the daily and the weekly sheet are parsed the same way; only the
			// target list chosen below differs.
			SimpleJSON.JSONArray DataArray = item.Value as SimpleJSON.JSONArray;

			foreach (SimpleJSON.JSONNode data in DataArray)
			{
				stDailyStageData StageData = new stDailyStageData();

				// Grade and episode together form the lookup key used by GetStageData and
				// GetWeeklyWorldBossStageData.
				StageData.GRADE_ID = JSONDataStruct.GetDataInt(data, (eDailyStageDataProperty.GRADE));
				StageData.EPISODE_ID = JSONDataStruct.GetDataInt(data, (eDailyStageDataProperty.EPISODE));
				StageData.EPISODE_DETAIL_INFO = JSONDataStruct.GetDataString(data, (eDailyStageDataProperty.EPISODE_DETAIL_INFO));
				




				// Both array columns are read as strings and converted element by element:
				// conditions become ints through HavanaGlobal.GetInteger, and detail entries pass
				// through HavanaGlobal.GetString.
				List<string> listStrOrCondition = new List<string>();
				List<string> listStrDetailInfo = new List<string>();

				JSONDataStruct.GetDataArrayString(data, ((eDailyStageDataProperty.OR_CONDITION).ToString("F")), ref listStrOrCondition);
				JSONDataStruct.GetDataArrayString(data, ((eDailyStageDataProperty.STAGE_DETAIL_INFO).ToString("F")), ref listStrDetailInfo);

				StageData.OR_CONDITION = new List<int>();
				for( int i =0; i < listStrOrCondition.Count; i++)
				{
					int nValue = HavanaGlobal.GetInteger(listStrOrCondition[i]);
					StageData.OR_CONDITION.Add(nValue);
				}

				StageData.LIST_DETAIL_INFO = new List<string>();
				for (int i = 0; i < listStrDetailInfo.Count; i++)
				{
					string strDetailInfo = HavanaGlobal.GetString(listStrDetailInfo[i]);
					StageData.LIST_DETAIL_INFO.Add(strDetailInfo);
				}
				
				// The sheet name picks the list, so a stage table under any other key never
				// reaches either list.
				if(item.Key == DailyInfoName)
				{
					m_listDailyStageData.Add(StageData);
				}
				else if ( item.Key == WEEKLYWorldInfoName)
				{
					m_listWeeklyBossStageData.Add(StageData);
				}
			}
		}
	}
}
/// <summary> 데일리 아이템에 사용하는 데이터</summary>
public struct stDailyItemInitData
{
	/// <summary>
	/// One rule row from DAILY_ITEM_INIT; ModeData chooses which branch of CheckAndUpdate applies
	/// it.
	/// </summary>
	public eDailyType DailyType;
	/// <summary> 정해진 시간에 초기화</summary>
	public eDailyItemInitMode ModeData;

	/// <summary>
	/// Stage types passed to the stage-reset calls when DailyType is not ITEM; left null when the
	/// column is missing or empty.
	/// </summary>
	public int[] arrStageType;

	public int ItemTID;
	public int ItemCount;

	/// <summary>
	/// RecoveryHour and RecoveryMin together form one recovery period; InitHour and InitMin give
	/// the clock time of the daily reset.
	/// </summary>
	public int RecoveryHour;
	public int RecoveryMin;

	public int InitHour;
	public int InitMin;

	/// <summary> 복구 때마다 증가 원자 </summary>
	public int RecoveryCount;
	/// <summary> 복구 한계치 </summary>
	public int RecoveryLimitCount;

	/// <summary>
	/// Works out the target count for the item. With no grow template, or no item template, it is
	/// ItemCount. With ACCOUNT_LEVEL it is the grow count for the player's level, floored at 0.
	/// With NONE it is the template's default count, floored at 0. Any other factor type falls back
	/// to ItemCount.
	/// </summary>
	public int GetGrowAppliedCount(VirtualDatabase dataBase)
	{
		DailyGrowTemplate growTemplate = GrowTable.GetDailyTemplate(ItemTID);
		int count = ItemCount;
		if( growTemplate == null)
		{
			return count;
		}

		BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(ItemTID);
		if( itemTemplate == null)
		{
			return count;
		}

		switch(growTemplate.GrowFactorType)
		{
			case eDailyItemGrowFactorType.ACCOUNT_LEVEL:
				if(dataBase == null || dataBase.User_Instance == null)
				{
					// With no user data the grow template is asked for int.MinValue in place of a
					// level, and a negative answer is clamped to 0.
					int defaultCount = growTemplate.GetGrowCount(int.MinValue);
					count = defaultCount < 0 ? 0 : defaultCount;
					break;
				}
				int accoutLevel = dataBase.User_Instance.GetAccountLevel();
				int growCount = growTemplate.GetGrowCount(accoutLevel);
				count = growCount < 0 ? 0 : growCount;

				// 재화 소모품일 경우에만 버프를 적용한다.
				if (itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST)
				{
					// Only the single strongest max-stamina benefit is applied, never a sum; the
					// benefit result is truncated to int, so 12.7 becomes 12.
					float growAppliedCount = 0;
					Benefit maxStaminaBenefit = new Benefit();

					
					List<Benefit> benefits = dataBase.Item_Instance.GetItemBenefitList(eGameBenefitType.E_GAME_BENEFIT_TYPE_INCREASE_MAX_STAMINA);
					if (benefits != null)
					{
						foreach(Benefit b in benefits)
						{
							// Starts from a freshly built Benefit, so a listed benefit replaces it
							// only when its VALUE is strictly greater; on equal values the earlier
							// one is kept.
							if(maxStaminaBenefit.VALUE < b.VALUE)
							{
								maxStaminaBenefit = b;
							}
						}
						// Runs even if no listed benefit was picked, in which case the default
						// Benefit's ID is passed.
						BaseManager<BenefitManager>.Instance.ProcessBenefit(maxStaminaBenefit.ID, count, out growAppliedCount);
						count = ((int)growAppliedCount);
					}
				}
				break;
			// This branch ignores ItemCount and the player's level and uses the template's default
			// count.
			case eDailyItemGrowFactorType.NONE:
				int defaultCoound = growTemplate.GetDefaultCount();
				count = defaultCoound < 0 ? 0 : defaultCoound;
				break;
			default:
				count = ItemCount;
				break;
		}

		return count;
	}

	/// <summary> 다음 초기화 시간을 가져오기 </summary>
	public long GetNextInitTime()
	{
		// Returns ticks of the next reset: today's InitHour:InitMin if it is still ahead,
		// otherwise the same time tomorrow. Example with a 05:00 reset: at 14:00 it is tomorrow
		// 05:00, at 04:00 it is today 05:00, and at exactly 05:00 it is tomorrow because of >=.
		TimeSpan temp = TimeSpan.FromTicks(DateTime.Now.Ticks);
		DateTime tomorrow = DateTime.Now.Date;
		tomorrow = tomorrow.AddHours(InitHour);
		tomorrow = tomorrow.AddMinutes(InitMin);
		TimeSpan tomodiff = TimeSpan.FromTicks(tomorrow.Ticks);
		if (temp >= tomodiff)
		{
			return tomodiff.Ticks + System.TimeSpan.FromDays(1).Ticks;
		}
		return tomodiff.Ticks;
	}
	public long GetNextRecoveryTime(VirtualDatabase database)
	{
		return GetNextRecoveryTime(DateTime.Now.Ticks, database);
	}
	/// <summary>
	/// Adds one recovery period to the start tick. Example: RecoveryHour 0 and RecoveryMin 10 give
	/// start plus 10 minutes.
	/// </summary>
	public long GetNextRecoveryTime(long startTimeTick, VirtualDatabase database)
	{
		TimeSpan diff = TimeSpan.FromTicks(startTimeTick);
		diff += TimeSpan.FromHours(RecoveryHour);
		diff += TimeSpan.FromMinutes(RecoveryMin);
		if (database.RepresentInfo_Instance != null)
		{
			GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByName(database.RepresentInfo_Instance.GuildName);
			// The guild skill value, in seconds, shortens the period only for ItemTID 203 and only
			// when the player's guild is found by name.
			if (guildInfo != null && ItemTID == 203)
			{
				float accelValue = BaseManager<GuildManager>.Instance.GetGuildSkillValue(guildInfo, eGuildSkillLineType.TYPE_ACTIONPOINT_RECHARGE_CYCLE_REDUCTION);
				diff -= TimeSpan.FromSeconds(accelValue);
			}
		}
		return diff.Ticks;
	}
}

public class DailyItemInitManager
{
	/// <summary>
	/// Static, so every instance shares the same rules and the load guard; the rules are loaded
	/// once per process.
	/// </summary>
	static List<stDailyItemInitData> s_listInitData = new List<stDailyItemInitData>();
	static bool s_bInitComplete = false;

	public DailyItemInitManager()
	{
	}

	/// <summary>
	/// In server mode the file is read directly and synchronously; otherwise it is loaded through
	/// ManagerManager only in real network mode, and in any other mode no rules are loaded.
	/// </summary>
	public void Init()
	{
		// 서버만 우선 로컬 설정
		if (HavanaGlobal.SERVER_MODE == true)
		{
			_LoadItemInit("DAILY_ITEM_INIT");
		}
		else if( (int)BaseManager<NetworkManager>.Instance.NETWORK_MODE == (int)eNetworkMode.E_NETWORK_MODE_REAL)
		{
			ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, "DAILY_ITEM_INIT", new DataFileLoaderFunc(_LoadTemplateData));
		}
	}

	void _LoadTemplateData(SimpleJSON.JSONNode jsonNode)
	{
		// The guard makes later deliveries no-ops, so the rule list never gets duplicate rows.
		if (s_bInitComplete == true)
		{
			return;
		}

		if (jsonNode == null)
			return;

		// Each child of the root is expected to be an array of rule rows; the sheet names are not
		// checked.
		foreach (SimpleJSON.JSONNode objData in jsonNode.Children)
		{
			if (objData == null)
				continue;

			SimpleJSON.JSONArray innerdatas = objData as SimpleJSON.JSONArray;

			foreach (SimpleJSON.JSONNode data in innerdatas)
			{
				stDailyItemInitData itemIniData = new stDailyItemInitData();
				itemIniData.ModeData = (eDailyItemInitMode)JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.MODE));
				itemIniData.DailyType = (eDailyType)JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.TYPE));
				// The stage-type array is read as raw JSON and copied to int[] only when it has
				// elements.
				SimpleJSON.JSONArray arrayStageType = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(data, ((eDailyItemInitProperty.ARR_STAGE_TYPE).ToString("F")));
				if(arrayStageType != null && arrayStageType.Count > 0)
				{
					itemIniData.arrStageType = new int[arrayStageType.Count];
					for (int i = 0; i < arrayStageType.Count; ++i)
						itemIniData.arrStageType[i] = arrayStageType[i].AsInt;
				}
				itemIniData.ItemTID = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.ITEM_TID));
				itemIniData.ItemCount = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.COUNT));
				itemIniData.RecoveryHour = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_HOUR));
				itemIniData.RecoveryMin = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_MIN));
				itemIniData.InitHour = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.INIT_HOUR));
				itemIniData.InitMin = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.INIT_MIN));

				itemIniData.RecoveryCount = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_COUNT));
				itemIniData.RecoveryLimitCount = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_LIMIT_COUNT));

				// Rules keep file order, and GetInitData returns the first rule for a given item
				// id.
				s_listInitData.Add(itemIniData);
			}
		}

		// Set only after all rows are added; an early return on null input leaves the guard open
		// for a later call.
		s_bInitComplete = true;
	}

	/// <summary> 다른 툴과 달리 직접로딩 </summary>
	void _LoadItemInit(string strFileName)
	{
		// Same row parsing as _LoadTemplateData but from a file read here; shares the same guard,
		// so whichever loader runs first wins.
		if (s_bInitComplete == true)
			return;

		// A failed file read leaves the list empty and the guard unset.
		JSONDataStruct jsonData = new JSONDataStruct();
		if (jsonData.LoadJSONFile(strFileName) == false)
			return;

		foreach (SimpleJSON.JSONNode jsonNode in jsonData.RootNode.Children)
		{
			if (jsonNode == null)
				continue;

			SimpleJSON.JSONArray innerdatas = jsonNode as SimpleJSON.JSONArray;

			foreach (SimpleJSON.JSONNode data in innerdatas)
			{
				stDailyItemInitData itemIniData = new stDailyItemInitData();
				itemIniData.ModeData = (eDailyItemInitMode)JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.MODE));
				itemIniData.DailyType = (eDailyType)JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.TYPE));
				SimpleJSON.JSONArray arrayStageType = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(data, ((eDailyItemInitProperty.ARR_STAGE_TYPE).ToString("F")));
				if(arrayStageType != null && arrayStageType.Count > 0)
				{
					itemIniData.arrStageType = new int[arrayStageType.Count];
					for (int i = 0; i < arrayStageType.Count; ++i)
						itemIniData.arrStageType[i] = arrayStageType[i].AsInt;
				}


				itemIniData.ItemTID = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.ITEM_TID));
				itemIniData.ItemCount = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.COUNT));
				itemIniData.RecoveryHour = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_HOUR));
				itemIniData.RecoveryMin = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_MIN));
				itemIniData.InitHour = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.INIT_HOUR));
				itemIniData.InitMin = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.INIT_MIN));

				itemIniData.RecoveryCount = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_COUNT));
				itemIniData.RecoveryLimitCount = JSONDataStruct.GetDataInt(data, (eDailyItemInitProperty.RECOVERY_LIMIT_COUNT));

				s_listInitData.Add(itemIniData);
			}
		}

		s_bInitComplete = true;
	}

	/// <summary> 서버에서 체크 하는거임 </summary>
	public bool CheckAndUpdate(VirtualDatabase dataBase)
	{
		// Applies every rule in order to this player's items and returns true if any rule changed
		// something; a missing database or item store returns false without changes.
		if (dataBase == null)
		{
			return false;
		}

		ItemInstance itemInstance = dataBase.Item_Instance;
		if (itemInstance == null)
		{
			return false;
		}

		bool bUpdated = false;

		for (int i = 0; i < s_listInitData.Count; ++i)
		{
			stDailyItemInitData initData = s_listInitData[i];

			// Only the first instance of the item id is read and updated.
			List<ItemInstanceInfo> listInfo = itemInstance.GetItemAll(initData.ItemTID);

			ItemInstanceInfo itemInstanceInfo = null;

			// AP obtain
			if (listInfo == null || listInfo.Count == 0)
			{
				// When the player has no instance yet, one is created with AddItem and its count
				// set to 0, so the mode logic below fills it. A failed add returns false at once,
				// ending the loop even when earlier rules already changed data.
				using (ContainerObject<List<ItemInstanceInfo>> containerKey = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
				{
					List<ItemInstanceInfo> listItemInfo = containerKey;

					if (itemInstance.AddItem(initData.ItemTID, 1, listItemInfo) == false ||
						listItemInfo.Count == 0)
					{
						return false;
					}

					itemInstanceInfo = listItemInfo[0];

					if (itemInstanceInfo == null)
					{
						return false;
					}

					itemInstanceInfo.Count = 0;
				}
			}
			else
			{
				itemInstanceInfo = listInfo[0];

				if (itemInstanceInfo == null)
				{
					return false;
				}
			}

			// Filled by the time checks below and stored as the next INIT_TIME or RECOVERY_TIME.
			long nextInitTick = 0;

			switch (initData.ModeData)
			{
				// Daily reset: an ITEM rule only raises a count that is below the target, and
				// never lowers it. A STAGE rule resets each listed stage type through
				// DailyInitStage, and any other type calls InitFastClear for each listed stage.
				case eDailyItemInitMode.E_ITEM_INIT_MODE_DAILY_INIT:
					// 초기화
					bool bInitCheckResult = _InitTimeCheck(initData, itemInstanceInfo, dataBase, out nextInitTick);
					if (bInitCheckResult == true)
					{
						itemInstanceInfo.INIT_TIME = nextInitTick;
						if(initData.DailyType == eDailyType.ITEM)
						{
                            //무한던전 지정 갯수 이하면 초기화 합니다.
                            if (itemInstanceInfo.Count < initData.GetGrowAppliedCount(dataBase))
                            {
                                itemInstanceInfo.Count = initData.GetGrowAppliedCount(dataBase);
                            }
                        }
						else if(initData.DailyType == eDailyType.STAGE)
						{
							if(initData.arrStageType != null && initData.arrStageType.Length > 0)
							{
								for (int stageIndex = 0; stageIndex < initData.arrStageType.Length; ++stageIndex)
								{
									// 실제 초기화 정보 제거
									dataBase.Stage_Info.DailyInitStage(initData.arrStageType[stageIndex]);
								}
							}
						}
                        else
						{
							if(initData.arrStageType != null && initData.arrStageType.Length > 0)
							{
								for (int stageIndex = 0; stageIndex < initData.arrStageType.Length; ++stageIndex)
								{
									// 실제 초기화 정보 제거
									dataBase.Stage_Info.InitFastClear(initData.arrStageType[stageIndex]);
								}
							}
						}

						bUpdated = true;
					}
					break;
				// Reset sets the count to the target even if that lowers it; only a positive
				// change is logged, and only in server mode. Example: from 3 with target 10 it
				// logs 7, while from 12 it drops to 10 with no log.
				case eDailyItemInitMode.E_ITEM_INIT_MODE_RESET:
					bool bResetCheckResult = _InitTimeCheck(initData, itemInstanceInfo, dataBase, out nextInitTick);
					if (bResetCheckResult == true)
					{
						itemInstanceInfo.INIT_TIME = nextInitTick;
						int beforeCount = itemInstanceInfo.Count;
						itemInstanceInfo.Count = initData.GetGrowAppliedCount(dataBase);

						int changeGoods = itemInstanceInfo.Count - beforeCount;
						if (HavanaGlobal.SERVER_MODE == true && changeGoods > 0)
						{
							ServerInterfaces.GameLogManager.AddGoodsLog(dataBase, eGoodsLogReason.Unknown,
								itemInstanceInfo.Template.ItemSubType,
								changeGoods);
						}

						bUpdated = true;
					}
					break;
				// Adds the recovered amount but caps the result at the target. Example: count 8,
				// recovered 5, target 10 gives 10; the stored RECOVERY_TIME moves to the next
				// pending tick.
				case eDailyItemInitMode.E_ITEM_INIT_MODE_RECOVERY_TIME:
					int nRecoveryCount = 0;
					bool bRecoveryCheckResult = _RecoveryTimeCheck(initData, itemInstanceInfo, dataBase, out nextInitTick, out nRecoveryCount);
					if (bRecoveryCheckResult == true)
					{
						itemInstanceInfo.RECOVERY_TIME = nextInitTick;

						int beforeCount = itemInstanceInfo.Count;

						if (itemInstanceInfo.Count + nRecoveryCount >= initData.GetGrowAppliedCount(dataBase))
						{
							itemInstanceInfo.Count = initData.GetGrowAppliedCount(dataBase);
						}
						else
						{
							itemInstanceInfo.Count = itemInstanceInfo.Count + nRecoveryCount;
						}

						// beforeCount is reused here to hold the gain for the log.
						beforeCount = itemInstanceInfo.Count - beforeCount;
						if (HavanaGlobal.SERVER_MODE == true && beforeCount > 0)
						{
							ServerInterfaces.GameLogManager.AddGoodsLog(dataBase, eGoodsLogReason.Unknown, 
								itemInstanceInfo.Template.ItemSubType, 
								beforeCount);
						}

						bUpdated = true;
					}
					break;
				// Combines a daily reset with capped recovery. When the reset time has passed, the
				// count is raised to the target, both timers move to the next reset, and
				// RECOVERY_COUNT starts again at 0. Otherwise recovery runs only while
				// RECOVERY_COUNT is below RecoveryLimitCount.
				case eDailyItemInitMode.E_ITEM_INIT_MODE_RECOVERY_TIME_LIMIT:
					// 초기화
					bInitCheckResult = _InitTimeCheck(initData, itemInstanceInfo, dataBase, out nextInitTick);
					if (bInitCheckResult == true)
					{
						itemInstanceInfo.INIT_TIME = nextInitTick;

						itemInstanceInfo.RECOVERY_TIME = nextInitTick;
						if (itemInstanceInfo.Count < initData.GetGrowAppliedCount(dataBase))
						{
							itemInstanceInfo.Count = initData.GetGrowAppliedCount(dataBase);
						}
						itemInstanceInfo.RECOVERY_COUNT = 0;
						bUpdated = true;
					}
					else
					{
						if (itemInstanceInfo.RECOVERY_COUNT < initData.RecoveryLimitCount)
						{
							long recoveryTime = 0;
							int recoveryCount = 0;
							bRecoveryCheckResult = _RecoveryTimeCheck(initData, itemInstanceInfo, dataBase, out recoveryTime, out recoveryCount);
							if (bRecoveryCheckResult == true)
							{
								// Shrinks the gain so the count lands exactly on the target.
								// Example: count 9, recovered 3, target 10 gives a gain of 1, and
								// that 1 is also added to RECOVERY_COUNT.
								if (itemInstanceInfo.Count + recoveryCount >= initData.GetGrowAppliedCount(dataBase))
								{
									recoveryCount = initData.GetGrowAppliedCount(dataBase) - itemInstanceInfo.Count;
								}

								itemInstanceInfo.RECOVERY_TIME = recoveryTime;
								itemInstanceInfo.Count = itemInstanceInfo.Count + recoveryCount;
								itemInstanceInfo.RECOVERY_COUNT += recoveryCount;
								bUpdated = true;
							}
						}
					}
					
					break;
			}
		}
		
		return bUpdated;
	}

	/// <summary>
	/// Returns false when the count is already at or above the target, or when no full period has
	/// passed. On success it returns how much to add and the tick at which the next period ends.
	/// </summary>
	bool _RecoveryTimeCheck(stDailyItemInitData initData, ItemInstanceInfo itemInstanceInfo,
		VirtualDatabase dataBase, out long lRecoveryTime, out int nRecoveryCount)
	{
		lRecoveryTime = 0;
		nRecoveryCount = 0;

		if (itemInstanceInfo.Count >= initData.GetGrowAppliedCount(dataBase))
		{
			return false;
		}

		DateTime now = DateTime.Now;
		TimeSpan nowSpan = TimeSpan.FromTicks(now.Ticks);

		// One period is RecoveryHour plus RecoveryMin. For wealth-cost items of a player with
		// representative info, the guild skill value in seconds is subtracted; this does not
		// depend on ItemTID, unlike GetNextRecoveryTime.
		TimeSpan recoverySpan = TimeSpan.FromHours(initData.RecoveryHour) + TimeSpan.FromMinutes(initData.RecoveryMin);

		if (dataBase.RepresentInfo_Instance != null)
		{
			GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByName(dataBase.RepresentInfo_Instance.GuildName);
			if(itemInstanceInfo.Template != null)
			{
				if(itemInstanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST)
				{
					float accelValue = BaseManager<GuildManager>.Instance.GetGuildSkillValue(guildInfo, eGuildSkillLineType.TYPE_ACTIONPOINT_RECHARGE_CYCLE_REDUCTION);
					recoverySpan -= TimeSpan.FromSeconds(accelValue);
				}
			}

		}


		// 최초 AP싹 채움
		if (itemInstanceInfo.RECOVERY_TIME == 0)
		{
			// A RECOVERY_TIME of 0 means no recovery has run yet, so the full target count is
			// granted and the timer starts one period from now.
			nRecoveryCount = initData.GetGrowAppliedCount(dataBase);
			lRecoveryTime = nowSpan.Ticks + recoverySpan.Ticks;
			return true;
		}

		TimeSpan prevSpan = TimeSpan.FromTicks(itemInstanceInfo.RECOVERY_TIME);
		TimeSpan nextSpan = prevSpan;

		// The most that may be added, so the count never passes the target.
		int limitCount = initData.GetGrowAppliedCount(dataBase) - itemInstanceInfo.Count;
		int applyCount = 0;

		// Walks forward one period at a time from the stored tick, adding RecoveryCount for each
		// period that has fully passed. Example: period 10 min, RecoveryCount 1, stored tick 25
		// min ago and room for 5. The loop adds 1 (next is 15 min ago), adds 1 (5 min ago), adds 1
		// (5 min ahead), then stops with 3.
		while (true)
		{
			if (nowSpan <= nextSpan)
			{
				break;
			}

			applyCount += initData.RecoveryCount;

			nextSpan = nextSpan + recoverySpan;

			// When the cap is hit, the count is clamped and the loop stops, with nextSpan already
			// advanced past the last counted period.
			if (applyCount >= limitCount)
			{
				applyCount = limitCount;
				break;
			}
		}

		// 리프레시 대상 없음
		if (applyCount == 0)
		{
			return false;
		}

		// lRecoveryTime is the end of the last period walked, not now plus one period, so time
		// left over carries into the next check.
		nRecoveryCount = applyCount;
		lRecoveryTime = nextSpan.Ticks;

		return true;
	}

	/// <summary>
	/// Returns false while the stored INIT_TIME is still in the future. Otherwise it returns the
	/// next reset tick, worked out as in GetNextInitTime. An INIT_TIME of 0 always passes, so a new
	/// item resets on its first check.
	/// </summary>
	bool _InitTimeCheck(stDailyItemInitData initData, ItemInstanceInfo itemInstanceInfo, VirtualDatabase dataBase, out long initTime)
	{
		initTime = 0;

        //아직 초기화 시간안되었으면 패스
		DateTime now = DateTime.Now;
		TimeSpan nowSpan = TimeSpan.FromTicks(now.Ticks);

		if(TimeSpan.FromTicks(itemInstanceInfo.INIT_TIME).Ticks > DateTime.Now.Ticks)
        {
			return false;
        }

        //다음 초기화 시간을 구함
		long nextTime = 0;
		DateTime tomorrow = now.Date;

		tomorrow = tomorrow.AddHours(initData.InitHour);
		tomorrow = tomorrow.AddMinutes(initData.InitMin);

		TimeSpan tomodiff = TimeSpan.FromTicks(tomorrow.Ticks);
		if (nowSpan >= tomodiff)
		{
			nextTime = tomodiff.Ticks + System.TimeSpan.FromDays(1).Ticks;
		}
		else
		{
			nextTime = tomodiff.Ticks;
		}
		initTime = nextTime;
		return true;
	}

	/// <summary>
	/// Linear search returning the first rule for the item id; on a miss it returns false with a
	/// default struct.
	/// </summary>
	public static bool GetInitData(int itemTID, out stDailyItemInitData stData)
	{
		foreach (stDailyItemInitData item in s_listInitData)
		{
			if (item.ItemTID == itemTID)
			{
				stData = item;
				return true;
			}
		}

		stData = new stDailyItemInitData();
		return false;
	}

}
