/*
 * Tracks one player's progress on a leveled mission: a current level, a progress count and a
 * finished flag, tied to a mission definition looked up by id through the MissionTemplateManager
 * singleton. Most read methods walk the same chain: the cached definition, then its entry for a
 * level, then the template that entry names, returning 0, an empty string or false when any link
 * is missing. Game events enter through Apply, which matches the event against the current level's
 * template, runs a per-type filter, and then adds to the count or recomputes it from the database.
 * IncreaseLevel moves the level on once the count meets the requirement, and each change sets
 * MODIFIER. ToDictionary and Parse carry the saved fields to and from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 미션 인스턴스 데이터.
/// </summary>
[System.Serializable()]
public class MissionInstanceData : BaseData
{
	/// <summary>
	/// Current level, starting at 1 after ClearMission; it is the key for every per-level lookup on
	/// the mission definition.
	/// </summary>
	[SerializeField] private int m_nLevel;			// 레벨
	[SerializeField] private int m_nInfoType;		// 미션인포타입
	/// <summary>
	/// Progress toward the current level's REQUIRE_COUNT; how an event changes it depends on the
	/// level entry's count type in _AddCount.
	/// </summary>
	[SerializeField] private int m_Count;
	/// <summary>
	/// Only IncreaseLevel at max level sets it to 1 (ClearMission resets it to 0); GetCustomCount
	/// returns the full requirement while it is 1.
	/// </summary>
	[SerializeField] private int m_Complete;		// 모두 완료 여부. 1이 완료
	/// <summary>
	/// Setting this does not drop a definition already cached in m_MissionData; Parse calls
	/// ClearData before assigning it so the next read reloads.
	/// </summary>
	[SerializeField] private string m_strMissionData = string.Empty;	// 미션 템플릿 데이터 키
	// 저장시 제외할 변수
	[System.NonSerialized] MissionData m_MissionData;	// 해당 미션 정보
	/// <summary>
	/// Dirty flag for this instance; not saved, so it starts false after loading.
	/// </summary>
	[System.NonSerialized] private bool m_bModifier;

	public MissionInstanceData()
	{
	}

	public int COMPLETE {
		get { return m_Complete; }
		set { m_Complete = value; }
	}
	public int COUNT {
		get { return m_Count; }
		set { m_Count = value; }
	}
	public int LEVEL {
		get { return m_nLevel; }
		set { m_nLevel = value; }
	}
	public int INFO_TYPE {
		get { return m_nInfoType; }
		set { m_nInfoType = value; }
	}
	public string MISSION_DATA_ID {
		get { return m_strMissionData; }
		set { m_strMissionData = value; }
	}
	/// <summary>
	/// Setting true also raises the inherited FreshData flag; setting false leaves FreshData as it
	/// was.
	/// </summary>
	public bool MODIFIER {
		get { return m_bModifier; }
		set {
			m_bModifier = value;
			if (value)
				FreshData = true;
		}
	}
	/// <summary>
	/// Lazy lookup: while the id is empty or the lookup returns null, the field stays null and the
	/// lookup runs again on the next read.
	/// </summary>
	public MissionData MISSION_DATA {
		get {
			if (m_MissionData == null && !string.IsNullOrEmpty (MISSION_DATA_ID)) {
				m_MissionData = BaseManager<MissionTemplateManager>.Instance.GetMissionData (MISSION_DATA_ID);
			}

			return m_MissionData;
		}
	}

	/// <summary>
	/// Drops only the cached definition; level, count and other saved fields are kept.
	/// </summary>
	public override void ClearData()
	{
		if (m_MissionData != null)
			m_MissionData = null;
	}

	/// <summary>
	/// 현재 레벨의 미션 정보를 가져온다.
	/// </summary>
	public MissionTemplateData GetMissionTemplateData()
	{
		// Resolves definition, then the current level's entry, then the template that entry names;
		// null if any step fails.
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return null;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return null;
		}

		MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
		if (missionTemplateData == null)
		{
			return null;
		}
		return missionTemplateData;
	}

	/// <summary>
	/// 미션 콘디션 트리 리턴
	/// </summary>
	/// <returns></returns>
	public int GetConTreeIndex()
	{
		// Same chain as GetMissionTemplateData for the current level, returning the template's
		// tree index or 0 when the entry or template is missing.
		MissionData missionData = MISSION_DATA;
		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return 0;
		}

		MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
		if (missionTemplateData == null)
		{
			return 0;
		}
		return missionTemplateData.CON_TREE_INDEX;
	}

	/// <summary>
	/// 미션 완료에 필요 횟수
	/// </summary>
	/// <returns></returns>
	public int GetRequireCount()
	{
		// Requirement of the current level's template, or 0 when the entry or template is missing.
		MissionData missionData = MISSION_DATA;
		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return 0;
		}

		MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
		if (missionTemplateData == null)
		{
			return 0;
		}
		return missionTemplateData.REQUIRE_COUNT;
	}

	/// <summary>
	/// 미션 완료에 필요 횟수
	/// </summary>
	/// <returns></returns>
	public int GetRequireCountByLevel(int nLevel)
	{
		// Uses the given level, not LEVEL; for nLevel 3 it reads the level 3 entry whatever the
		// current level is.
		MissionData missionData = MISSION_DATA;
		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(nLevel, ref stMissionData))
		{
			return 0;
		}

		MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
		if (missionTemplateData == null)
		{
			return 0;
		}
		return missionTemplateData.REQUIRE_COUNT;
	}

	/// <summary>
	/// 현재 미션의 미션 제목을 받는다.
	/// </summary>
	/// <returns></returns>
	public string GetCurrentMissionTitleName()
	{
		// The title comes straight from the level entry; no template lookup is needed.
		MissionData missionData = MISSION_DATA;
		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return string.Empty;
		}
		return stMissionData.m_Title;
	}

	/// <summary>
	/// 현재 미션 보상 패키지 이름을 받는다.
	/// </summary>
	/// <returns></returns>
	public string GetCurrentPackage()
	{
		return GetPackageIDByLevel(LEVEL);
	}

	/// <summary>
	/// 현재 미션 패키지 갯수
	/// </summary>
	/// <returns></returns>
	public int GetCurrentPackageCount()
	{
		return GetPackageCountByLevel(LEVEL);
	}

	/// <summary>
	/// 이전 미션 보상 패키지 이름을 받는다.
	/// </summary>
	/// <returns></returns>
	public string GetPrevPackage()
	{
		// At LEVEL 1 this asks for level 0; the result depends on whether the definition has an
		// entry for that level, empty when it reports none.
		return GetPackageIDByLevel(LEVEL-1);
	}

	public int GetPrevPackageCount()
	{
		return GetPackageCountByLevel(LEVEL-1);
	}

	/// <summary>
	/// Shared by the current and previous package getters; empty when the definition or the level
	/// entry is missing.
	/// </summary>
	public string GetPackageIDByLevel(int nLevel)
	{
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return string.Empty;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(nLevel, ref stMissionData))
		{
			return string.Empty;
		}
		return stMissionData.m_PackageID;
	}

	/// <summary>
	/// Companion of GetPackageIDByLevel returning the entry's package count, 0 when missing.
	/// </summary>
	public int GetPackageCountByLevel(int nLevel)
	{
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return 0;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(nLevel, ref stMissionData))
		{
			return 0;
		}
		return stMissionData.m_nPackageCount;
	}

	public string GetCurrentMissionShortID()
	{
		return GetMissionShortIDbyLevel(LEVEL);
	}

	/// <summary>
	/// Short-cut id from the given level's entry, empty when the definition or entry is missing.
	/// </summary>
	public string GetMissionShortIDbyLevel(int nLevel)
	{
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return string.Empty;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(nLevel, ref stMissionData))
		{
			return string.Empty;
		}
		return stMissionData.m_ShortCutID;
	}

	/// <summary>
	/// A view tree index of 0 in the entry means the mission shows in every tree; otherwise only in
	/// that tree. Entry 2: nTreeIndex 2 gives true, 3 gives false.
	/// </summary>
	public bool IsViewMission(int nTreeIndex)
	{
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return false;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return false;
		}

		if (stMissionData.m_nViewTreeIndex == 0)
			return true;

		return stMissionData.m_nViewTreeIndex == nTreeIndex ? true : false;

	}

	/// <summary>
	/// 업적 연동 여부
	/// </summary>
	/// <returns></returns>
	public bool IsGoogleAchieveMission()
	{
		// True only when the current level's entry carries a non-empty achievement id.
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return false;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return false;
		}

		if (!string.IsNullOrEmpty(stMissionData.m_GoogleAchieveID))
			return true;
		return false;
	}

	/// <summary>
	/// Empty string when no definition or entry; otherwise the entry's id, which may itself be
	/// empty.
	/// </summary>
	public string GetGoogleAchieveID()
	{
		MissionData missionData = MISSION_DATA;
		if (missionData == null)
		{
			return string.Empty;
		}

		stMissionData stMissionData = stMissionData.Empty;
		if (!missionData.GetMissionData(LEVEL, ref stMissionData))
		{
			return string.Empty;
		}
		return stMissionData.m_GoogleAchieveID;
	}

	/// <summary>	
	/// 각 변수들을 채운다.
	/// </summary>
	public void SetChange(int nLevel, string strMissionData, int nInfoType, int nComplete, int nCount)
	{
		// Assigns through the properties; it neither sets MODIFIER nor clears the cached
		// definition.
		LEVEL = nLevel;
		MISSION_DATA_ID = strMissionData;
		INFO_TYPE = nInfoType;
		COUNT = nCount;
		COMPLETE = nComplete;
	}

	/// <summary>
	/// 해당 적용받는 이벤트를 적용한다.
	/// </summary>
	public void Apply(stMissionApplyData applyData, VirtualDatabase database)
	{
		// The event is matched against the template of the current level only; a missing
		// definition, entry or template drops it silently.
		stMissionData stMissionData = stMissionData.Empty;
		if (MISSION_DATA == null)
			return;
		if (!MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
			return;

		MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
		if (missionTemplateData == null)
			return;

		// 현재 진행중인 미션 타입과 동일하면
		if (missionTemplateData.MISSION_TYPE != applyData.type || missionTemplateData.MISSION_SUB_TYPE != applyData.subType)
		{
			// Both type and sub-type must match; an event with the right type but another sub-type
			// is ignored.
			return;
		}

		// 타입에 따라 조건 체크.
		switch (missionTemplateData.MISSION_TYPE)
		{
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MONSTER:
				{
					// Each case copies the template's per-type struct into a local and hands it by
					// ref to a filter, which only reads it and calls _ApplyCount when every
					// condition passes; types without a case do nothing.
					stMissionTemplateMonster stMonsterData = missionTemplateData.MONSTER_DATA;
					_ApplyMonster(ref applyData, ref stMonsterData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER:
				{
					stMissionTemplateCharacter stCharacterData = missionTemplateData.CHARACTER_DATA;
					_ApplyCharacter(ref applyData, ref stCharacterData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM:
				{
					stMissionTemplateItem stItemData = missionTemplateData.ITEM_DATA;
					_ApplyItem(ref applyData, ref stItemData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE:
				{
					stMissionTemplateStage stStageData = missionTemplateData.STAGE_DATA;
					_ApplyStage(ref applyData, ref stStageData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ETC:
				{
					stMissionTemplateETC stEtcData = missionTemplateData.ETC_DATA;
					_ApplyEtc(ref applyData, ref stEtcData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_GACHA:
				{
					stMissionTemplateGacha stGachaData = missionTemplateData.GACHA_DATA;
					_ApplyGacha(ref applyData, ref stGachaData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MISSION:
				{
					stMissionTemplateMission stMissionTemplateData = missionTemplateData.MISSION_DATA;
					_ApplyMission(ref applyData, ref stMissionTemplateData, database);
				}
				break;
			case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_SHOP:
				{
					stMissionTemplateShop stShopData = missionTemplateData.SHOP_DATA;
					_ApplyShop(ref applyData, ref stShopData, database);
				}
				break;
		}
	}

	public bool IsMaxLevel()
	{
		// Exact equality with MAX_LEVEL, so a level above it reads as not max.
		if (m_nLevel == MISSION_DATA.MAX_LEVEL)
			return true;

		return false;
	}

	/// <summary>
	/// Only star-count templates can pass; stars must reach the requirement and the grade must
	/// match exactly. Required 3, current 4, same grade gives true; current 2 gives false.
	/// </summary>
	public bool IsGetStageReward(int currentstarcount, int nStageGrade)
	{
		stMissionData stMissionData = stMissionData.Empty;
		if (MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
		{
			MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
			if (missionTemplateData == null)
				return false;

			switch (missionTemplateData.MISSION_SUB_TYPE)
			{
				case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAR_COUNT:
					{
						stMissionTemplateStage stStageData = missionTemplateData.STAGE_DATA;
						if (stStageData.m_nReqStarCount <= currentstarcount &&
						stStageData.m_nConGrade == nStageGrade)
							return true;
					}
					break;
			}
		}

		return false;
	}

	
	/// <summary>
	/// 레벨별 조건에 스테이지 별이 있으면.
	/// </summary>
	/// <returns></returns>
	public int GetOpenCondition()
	{
		// Open condition of the current level's entry, 0 when the entry is missing.
		stMissionData stMissionData = stMissionData.Empty;
		if (MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
		{
			return stMissionData.m_nOpenCondition;
		}
		
		return 0;
	}

	/// <summary>
	/// Required star count for star-count templates at the current level; any other sub-type or a
	/// missing template gives 0.
	/// </summary>
	public int GetStageRequireCount()
	{
		stMissionData stMissionData = stMissionData.Empty;
		if (MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
		{
			MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
			if (missionTemplateData == null)
				return 0;

			switch (missionTemplateData.MISSION_SUB_TYPE)
			{
				case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAR_COUNT:
					{
						stMissionTemplateStage stStageData = missionTemplateData.STAGE_DATA;
						return stStageData.m_nReqStarCount;
					}
			}
		}

		return 0;
	}
	
	public int GetPrevStageRequireCount()
	{
		stMissionData stMissionData = stMissionData.Empty;
		// Same as GetStageRequireCount but for level m_nLevel-1.
		if (MISSION_DATA.GetMissionData(m_nLevel-1, ref stMissionData))
		{
			MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
			if (missionTemplateData == null)
				return 0;

			switch (missionTemplateData.MISSION_SUB_TYPE)
			{
				case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAR_COUNT:
					{
						stMissionTemplateStage stStageData = missionTemplateData.STAGE_DATA;
						return stStageData.m_nReqStarCount;
					}
			}
		}
		
		return 0;
	}

	/// <summary>
	/// 현재 레벨의 미션이 완료됐는지.
	/// </summary>
	/// <returns></returns>
	public bool IsCurrentComplete()
	{
		// 해당 조건.
		stMissionData stMissionData = stMissionData.Empty;

		if (MISSION_DATA == null)
			return false;

		// Compares the stored count with the template requirement; COMPLETE is not consulted.
		// Requirement 10 with count 10 gives true, 9 gives false.
		if (MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
		{
			MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
			if (missionTemplateData == null)
				return false;

			if (missionTemplateData.REQUIRE_COUNT <= m_Count)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsCompleteByLevel(int nLevel)
	{
		// 해당 조건.
		stMissionData stMissionData = stMissionData.Empty;

		if (MISSION_DATA == null)
			return false;

		// Levels above MAX_LEVEL are never complete.
		if (nLevel > MISSION_DATA.MAX_LEVEL)
			return false;	

		// Levels below the current one count as complete without any check. With LEVEL 3, levels 1
		// and 2 are true; levels 3 and up compare the one stored count with that level's own
		// requirement.
		if(nLevel < LEVEL)
			return true;
		
		if (MISSION_DATA.GetMissionData(nLevel, ref stMissionData))
		{
			MissionTemplateData missionTemplateData = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate(stMissionData.m_MissionTemplateID);
			if (missionTemplateData == null)
				return false;

			if (missionTemplateData.REQUIRE_COUNT <= m_Count)
			{
				return true;
			}
		}
		return false;
	}

	public int GetLastComplateLevel()
	{
		int nComplateLevel = 0;
		// Walks from level 1 upward and stops at the first incomplete level. LEVEL 2, count 25,
		// requirements 20 for level 2 and 30 for level 3: 1 true, 2 true, 3 false, result 2; 0
		// when level 1 is not complete.
		for(int i = 1 ; i <= MISSION_DATA.MAX_LEVEL ; ++i)
		{
			if(IsCompleteByLevel(i))
			{
				nComplateLevel = i;
			}
			else
				break;
		}
		return nComplateLevel;
	}

	public eMissionSuccessionType GetSuccessionType()
	{
		// 해당 조건.
		stMissionData stMissionData = stMissionData.Empty;
		// RESET is the fallback when the definition or the current level's entry is missing.
		if (MISSION_DATA == null)
			return eMissionSuccessionType.E_SUCCESSION_TYPE_RESET;
		
		if (MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
		{
			return stMissionData.m_eSuccessionType;
		}
		return eMissionSuccessionType.E_SUCCESSION_TYPE_RESET;
	}

	// custom count setting
	public int GetCustomCount(VirtualDatabase dataBase)
	{
		// Rebuilds progress from the database state instead of from events; the template comes
		// from the current level.
		if (dataBase == null)
			return 0;
		
		MissionTemplateData missionTemplateData = GetMissionTemplateData();
		if (missionTemplateData == null)
			return 0;

		// 이미 완료한 녀석은 걍 필요치만큼 리턴.
		if (COMPLETE == 1)
		{
			return missionTemplateData.REQUIRE_COUNT;
		}
		
		// Stage lookups use the tree the user has selected, not the template's tree condition.
		int iTreeIndex = dataBase.User_Instance.SelectTreeIndex;
		switch (missionTemplateData.MISSION_SUB_TYPE)
		{
			// 해당 스테이지의 클리어 횟수
			case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_CLEAR:
				{
					stMissionTemplateStage stageData = missionTemplateData.STAGE_DATA;
					// Clear count for the one configured grade, episode and stage, 0 when no
					// record exists.
					StageInfo stageInstance = dataBase.Stage_Info;
					if (stageInstance == null)
						return 0;
					StageInfoData stage = stageInstance.GetStageInfo(stageData.m_nConGrade, stageData.m_nConEpisode, stageData.m_nConStage, iTreeIndex);
				
					if (null != stage)
						return stage.CLEAR_COUNT;
					return 0;
				}
			// 해당 회차에서 현재 클리어하고 있는 스테이지 갯수
			case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_EPISODE_CLEAR:
				{
					stMissionTemplateStage stageData = missionTemplateData.STAGE_DATA;
					// Counts cleared stages numbered 1 through stageCount in the episode. Five
					// stages with 1, 2 and 4 cleared gives 3; missing templates are skipped.
					int stageCount = BaseManager<StageTemplateManager>.Instance.GetStageCount(stageData.m_nConGrade, stageData.m_nConEpisode);
					if (stageCount == 0)
					{
						return 0;
					}
					StageInfo stageInstance = dataBase.Stage_Info;
					if (stageInstance == null)
						return 0;

					int iCount = 0;
					for (int j = 0; j < stageCount; j++)
					{
						StageBaseTemplateData baseData = BaseManager<StageTemplateManager>.Instance.GetStage(stageData.m_nConGrade, stageData.m_nConEpisode, j + 1);
						if (baseData == null)
						{
							continue;
						}

						if (stageInstance.IsStageClear(baseData, iTreeIndex))
							iCount++;
					}

					return iCount;
				}
			// 해당 스테이지 실패 횟수
			case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_FAILE:
				{
					stMissionTemplateStage stageData = missionTemplateData.STAGE_DATA;
					// Failure count for the one configured stage, 0 when no record exists.
					StageInfoData stage = dataBase.Stage_Info.GetStageInfo(stageData.m_nConGrade, stageData.m_nConEpisode, stageData.m_nConStage, iTreeIndex);

					if (null != stage)
						return stage.FAIL_COUNT;
					return 0;
				}
			// 해당 회차에 있는 캐릭터 수 (서브까지 포함)
			case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_COLLECTION:
				{
					// Counts characters from the list that includes sub characters and pass
					// _CheckCharacterCondition; entries without a template are skipped.
					int iCount = 0;
					CharacterInstance characterInstanceData = dataBase.Character_Instance;
					if (characterInstanceData == null)
						return 0;
					List<CharacterInstanceData> list = characterInstanceData.GetSubCharacterList(false);	// 서브 포함
					if (null == list)
						return 0;

					foreach (CharacterInstanceData stCharacter in list)
					{
						if (null == stCharacter || null == stCharacter.CharacterTemplate)
						{
							continue;
						}

						// 미션 캐릭터 조건 중 해당 캐릭터가 속하면 카운트++
						if (_CheckCharacterCondition(missionTemplateData.CHARACTER_DATA, stCharacter) )
						{
							iCount += 1;
						}
					}
					return iCount;
				}
			// 캐릭터 레벨
			case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_LEVEL_ACHIEVEMENT:
				{
					// Highest level among matching characters, read from CharacterData rather than
					// the sub character list; 0 when none match.
					int iCompleteCharacterLevel = 0;

					// 미션 조건 캐릭터 정보.
					stMissionTemplateCharacter stMissionCharacterData = missionTemplateData.CHARACTER_DATA;

					CharacterInstance characterInstanceData = dataBase.Character_Instance;
					if (characterInstanceData == null)
						return 0;
					if (characterInstanceData.CharacterData == null || characterInstanceData.CharacterData.Count == 0)
						return 0;

					foreach (CharacterInstanceData stChar in characterInstanceData.CharacterData)
					{
						if (null == stChar || null == stChar.CharacterTemplate)
						{
							continue;
						}

						// 해당되는 캐릭터이면.
						if (_CheckCharacterCondition(missionTemplateData.CHARACTER_DATA, stChar) &&
							iCompleteCharacterLevel < stChar.LEVEL )
						{
							// 최대 레벨을 얻는다.
							iCompleteCharacterLevel = stChar.LEVEL;
						}
					}
					return iCompleteCharacterLevel;
				}
			// 캐릭터 승급
			case eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_RANK_UP:
				{
					// Highest rank among matching characters from the list with sub characters; 0
					// when none match.
					int iCharacterRank = 0;

					// 미션 조건 캐릭터 정보.
					stMissionTemplateCharacter stMissionCharacterData = missionTemplateData.CHARACTER_DATA;

					CharacterInstance characterInstanceData = dataBase.Character_Instance;
					if (characterInstanceData == null)
						return 0;
					List<CharacterInstanceData> list = characterInstanceData.GetSubCharacterList(false);	// 서브 포함
					if (null == list)
						return 0;

					foreach (CharacterInstanceData stChar in list)
					{
						if (null == stChar || null == stChar.CharacterTemplate)
						{
							continue;
						}

						// 해당되는 캐릭터이면.
						if (_CheckCharacterCondition(missionTemplateData.CHARACTER_DATA, stChar) &&
							iCharacterRank < stChar.Rank)
						{
							// 최대 랭크를 얻는다.
							iCharacterRank = stChar.Rank;
						}
					}

					return iCharacterRank;
				}
		}

		return 0;
	}

	private bool _CheckCharacterCondition(stMissionTemplateCharacter characterData, CharacterInstanceData characterInstanceData)
	{
		// Con fields need an exact match and Req fields a minimum; 0 or an empty list or string
		// means any. m_nConRank 3 accepts only rank 3, m_nReqRank 3 accepts 3 or 5 and rejects 2.
		if (characterInstanceData == null)
			return false;
		
		// 트리 인덱스가 조건 트리 인덱스가 0일 경우에는 트리 인덱스는 의미가 없음.
		if (characterData.m_nConTreeIndex != 0 &&
			characterData.m_nConTreeIndex != characterInstanceData.TreeIndex)
		{
			return false;
		}
		
		// 랭크가 조건 랭크가 0일 경우에는 랭크는 의미가 없음.
		if (characterData.m_nConRank != 0 &&	
			characterData.m_nConRank != characterInstanceData.Rank)
		{
			return false;
		}

		//각성은 조건 각성이 0일 경우에는 랭그는 의미가 없음.
		if (characterData.m_nConAwakeningRank != 0 &&
			characterData.m_nConAwakeningRank != characterInstanceData.AwakeningRank)
		{
			return false;
		}

		// TID 가 없다면.
		if (characterData.m_listConTID != null &&
			characterData.m_listConTID.Count > 0 &&
			!characterData.m_listConTID.Contains(characterInstanceData.CharacterTemplate.TEMPLATE_INDEX))
		{
			return false;
		}

		if (string.IsNullOrEmpty(characterData.m_nConCharacterGroupID) == false &&
			characterData.m_nConCharacterGroupID.Equals(characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP)) == false)
		{
			return false;
		}

		if (characterData.m_nReqRank != 0 &&
			characterData.m_nReqRank > characterInstanceData.Rank)
		{
			return false;
		}

		if (characterData.m_nReqAwakeningRank != 0 &&
			characterData.m_nReqAwakeningRank > characterInstanceData.AwakeningRank)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 레벨을 성공시켜준다.
	/// </summary>
	public void IncreaseLevel(VirtualDatabase dataBase = null)
	{
		// 만렙이고, 조건 충족 시.
		if (IsMaxLevel() && IsCurrentComplete())
		{
			// At max level with the requirement met, the mission is closed: finished flag set and
			// count pinned to the requirement. When the requirement is not met neither branch runs
			// and nothing changes.
			COMPLETE = 1;
			COUNT = GetRequireCount();
			MODIFIER = true;
		}
		// 만랩이 아니고, 조건 충족 시.
		else if(!IsMaxLevel() && IsCurrentComplete())
		{
			// The level goes up first so GetSuccessionType reads the new level's entry. Count 12
			// at level 2 (requirement 10): CONTINUE gives level 3 with count 12, RESET gives count
			// 0.
			LEVEL = LEVEL + 1;

			eMissionSuccessionType successionType = GetSuccessionType();
			switch (successionType)
			{
				case eMissionSuccessionType.E_SUCCESSION_TYPE_CONTINUE: break;
				case eMissionSuccessionType.E_SUCCESSION_TYPE_RESET: { COUNT = 0; } break;
				case eMissionSuccessionType.E_SUCCESSION_TYPE_CUSTOM_COUNT:
					{
						// With the default null database GetCustomCount returns 0.
						COUNT = GetCustomCount(dataBase);
					}
					break;
			}

			MODIFIER = true;
		}
	}

	/// <summary>
	///  미션 초기화
	/// </summary>
	public void ClearMission()
	{
		// Back to level 1 with count 0; the mission id and info type are kept.
		COMPLETE = 0;
		LEVEL = 1;
		COUNT = 0;
		MODIFIER = true;
	}

	/************************************* 각종 미션 타입에 따른 처리 *************************************/
	// 괴물 타입일 경우 미션 처리.
	private void _ApplyMonster(ref stMissionApplyData applyData, ref stMissionTemplateMonster monsterData, VirtualDatabase database)
	{
		// 조건 체크.	이벤트 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if (monsterData.m_nConTreeIndex != 0 &&
			monsterData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			// Each condition set to 0 or empty accepts any event value; a non-zero one must equal
			// the event's value or the event is dropped before counting.
			return;
		}

		if (monsterData.m_nConGrade != 0 &&
			monsterData.m_nConGrade != applyData.GetConInteger(eMissionTemplateDataType.CON_GRADE))
		{
			return;
		}

		if (monsterData.m_nConEpisode != 0 &&
			monsterData.m_nConEpisode != applyData.GetConInteger(eMissionTemplateDataType.CON_EPISODE))
		{
			return;
		}

		if (monsterData.m_nConStage != 0 &&
			monsterData.m_nConStage != applyData.GetConInteger(eMissionTemplateDataType.CON_STAGE))
		{
			return;
		}

		if (string.IsNullOrEmpty(monsterData.m_ConMonsterGroupID) == false &&
			monsterData.m_ConMonsterGroupID != applyData.GetConString(eMissionTemplateDataType.CON_MONSTER_GROUP_ID))
		{
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 캐릭터 타입일 경우 미션 처리.
	private void _ApplyCharacter(ref stMissionApplyData applyData, ref stMissionTemplateCharacter characterData, VirtualDatabase database)
	{
		// 조건 체크.	
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(characterData.m_nConTreeIndex != 0 &&
			characterData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			// Con checks need equality with the event; Req checks further down need the event
			// value to be at least the template value.
			return;
		}

		// 조건이 0보단 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if (characterData.m_nConRank != 0 &&
			characterData.m_nConRank != applyData.GetConInteger(eMissionTemplateDataType.CON_RANK))
		{
			return;
		}

		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if (characterData.m_nConAwakeningRank != 0 &&
			characterData.m_nConAwakeningRank != applyData.GetReqInteger(eMissionTemplateDataType.CON_AWAKENING_RANK))
		{
			return;
		}

		if (characterData.m_listConTID != null &&
			characterData.m_listConTID.Count > 0 &&
			characterData.m_listConTID.Contains(applyData.GetConString(eMissionTemplateDataType.CON_TID)) == false)
		{
			// An empty or null id list accepts any template id.
			return;
		}

		if (string.IsNullOrEmpty(characterData.m_nConCharacterGroupID) == false &&
			characterData.m_nConCharacterGroupID.Equals(applyData.GetConString(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID)) == false)
		{
			return;
		}

		if (characterData.m_listSkillIndex != null &&
			characterData.m_listSkillIndex.Count > 0 &&
			characterData.m_listSkillIndex.Contains(applyData.GetConInteger(eMissionTemplateDataType.CON_SKILL_INDEX)) == false)
		{
			return;
		}

		if (characterData.m_nReqRank != 0 &&
			characterData.m_nReqRank > applyData.GetReqInteger(eMissionTemplateDataType.REQ_RANK))
		{
			return;
		}

		if (characterData.m_nReqAwakeningRank != 0 &&
			characterData.m_nReqAwakeningRank > applyData.GetReqInteger(eMissionTemplateDataType.REQ_AWAKENING_RANK))
		{
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 아이템 타입일 경우 미션 처리.
	private void _ApplyItem(ref stMissionApplyData applyData, ref stMissionTemplateItem itemData, VirtualDatabase database)
	{
		// 조건을 체크.
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(itemData.m_nConTreeIndex != 0 &&
			itemData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			// Item filters follow the same rule: 0 or an empty list accepts anything, Con needs
			// equality, Req needs a minimum.
			return;
		}

		if (itemData.m_nConTID != 0 &&
			itemData.m_nConTID != applyData.GetConInteger(eMissionTemplateDataType.CON_TID))
		{
			return;
		}

		if (itemData.m_nConItemType != 0 &&
			itemData.m_nConItemType != applyData.GetConInteger(eMissionTemplateDataType.CON_ITEM_TYPE))
		{
			return;
		}

		if (itemData.m_listConItemSubType != null && 
			itemData.m_listConItemSubType.Count > 0 && 
			itemData.m_listConItemSubType.Contains(applyData.GetConInteger(eMissionTemplateDataType.CON_ITEM_SUB_TYPE)) == false)
		{
			return;
		}

		if (itemData.m_nConEnhance != 0 &&
			itemData.m_nConEnhance != applyData.GetConInteger(eMissionTemplateDataType.CON_ENHANCE))
		{
			return;
		}

		if (itemData.m_nConExEnhance != 0 &&
			itemData.m_nConExEnhance != applyData.GetConInteger(eMissionTemplateDataType.CON_EX_ENHANCE))
		{
			return;
		}

		if (itemData.m_nConRank != 0 &&
			itemData.m_nConRank != applyData.GetConInteger(eMissionTemplateDataType.CON_RANK))
		{
			return;
		}

		if (itemData.m_nReqEnhance != 0 &&
			itemData.m_nReqEnhance > applyData.GetReqInteger(eMissionTemplateDataType.REQ_ENHANCE))
		{
			// Required enhance 5 drops an event reporting 4 and passes one reporting 5 or more.
			return;
		}

		if (itemData.m_nReqExEnhance != 0 &&
			itemData.m_nReqExEnhance > applyData.GetReqInteger(eMissionTemplateDataType.REQ_EX_ENHANCE))
		{
			return;
		}

		if (itemData.m_nReqRank != 0 &&
			itemData.m_nReqRank > applyData.GetReqInteger(eMissionTemplateDataType.REQ_RANK))
		{
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 스테이지 타입일 경우 미션 처리.
	private void _ApplyStage(ref stMissionApplyData applyData, ref stMissionTemplateStage stageData, VirtualDatabase database)
	{
		// 조건을 체크.
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(stageData.m_nConTreeIndex != 0 &&
			stageData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			// Stage filters narrow by tree, grade, episode, stage and stage type in turn.
			return;
		}

		if (stageData.m_nConGrade != 0 &&
			stageData.m_nConGrade != applyData.GetConInteger(eMissionTemplateDataType.CON_GRADE))
		{
			return;
		}

		if (stageData.m_nConEpisode != 0 &&
			stageData.m_nConEpisode != applyData.GetConInteger(eMissionTemplateDataType.CON_EPISODE))
		{
			return;
		}

		if (stageData.m_nConStage != 0 &&
			stageData.m_nConStage != applyData.GetConInteger(eMissionTemplateDataType.CON_STAGE))
		{
			return;
		}

		if (stageData.m_nConStageType != 0 &&
			stageData.m_nConStageType != applyData.GetConInteger(eMissionTemplateDataType.CON_STAGE_TYPE))
		{
			return;
		}

		if (stageData.m_nReqStarCount != 0 &&
			stageData.m_nReqStarCount > applyData.GetReqInteger(eMissionTemplateDataType.REQ_STAR_COUNT))
		{
			// Required 3 stars: an event with 2 stars is dropped, one with 3 passes.
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 기타 타입일 경우 미션 처리.
	private void _ApplyEtc(ref stMissionApplyData applyData, ref stMissionTemplateETC etcData, VirtualDatabase database)
	{
		// 조건을 체크.
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(etcData.m_nConTreeIndex != 0 &&
			etcData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			// Only the tree index can filter; every other event of the matching type and sub-type
			// counts.
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 뽑기 타입일 경우 미션 처리.
	private void _ApplyGacha(ref stMissionApplyData applyData, ref stMissionTemplateGacha gachaData, VirtualDatabase database)
	{
		// 조건을 체크.
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(gachaData.m_nConTreeIndex != 0 &&
			gachaData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			return;
		}

		if (gachaData.m_listConItemId != null && 
			gachaData.m_listConItemId.Count > 0 && 
			gachaData.m_listConItemId.Contains(applyData.GetConInteger(eMissionTemplateDataType.CON_TID)) == false)
		{
			// Each list is checked only when it has entries; an empty list accepts any id or gacha
			// type.
			return;
		}

		if (gachaData.m_listConGachaType != null && 
			gachaData.m_listConGachaType.Count > 0 && 
			gachaData.m_listConGachaType.Contains(applyData.GetConInteger(eMissionTemplateDataType.CON_GACHA_TYPE)) == false)
		{
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 미션 타입일 경우 미션 처리.
	private void _ApplyMission(ref stMissionApplyData applyData, ref stMissionTemplateMission missionData, VirtualDatabase database)
	{
		// 조건을 체크.
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(missionData.m_nConTreeIndex != 0 &&
			missionData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			return;
		}

		if (missionData.m_nConMissionInfoType != 0 &&
			missionData.m_nConMissionInfoType != applyData.GetConInteger(eMissionTemplateDataType.CON_MISSION_INFO_TYPE))
		{
			// Filters on the info type, template type and sub-type of the mission the event
			// reports.
			return;
		}

		if (missionData.m_nConMissionTemplateType != 0 &&
			missionData.m_nConMissionTemplateType != applyData.GetConInteger(eMissionTemplateDataType.CON_MISSION_TEMPLATE_TYPE))
		{
			return;
		}

		if (missionData.m_nConMissionTemplateSubType != 0 &&
		    missionData.m_nConMissionTemplateSubType != applyData.GetConInteger(eMissionTemplateDataType.CON_MISSION_TEMPLATE_SUB_TYPE))
		{
			return;
		}

		if (missionData.m_listConMissionDataID != null && 
			missionData.m_listConMissionDataID.Count > 0 && 
			missionData.m_listConMissionDataID.Contains(applyData.GetConString(eMissionTemplateDataType.CON_MISSION_DATA_ID)) == false)
		{
			// The listed mission ids must include the one carried by the event.
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	// 샵 타입일 경우 미션 처리.
	private void _ApplyShop(ref stMissionApplyData applyData, ref stMissionTemplateShop shopData, VirtualDatabase database)
	{
		// 조건을 체크.
		// 조건이 0보다 클 경우에는 반드시 이벤트 조건과 일치하는 조건의 일들만.
		if(shopData.m_nConTreeIndex != 0 &&
			shopData.m_nConTreeIndex != applyData.GetConInteger(eMissionTemplateDataType.CON_TREEINDEX))
		{
			return;
		}

		if (shopData.m_listShopType != null && 
			shopData.m_listShopType.Count > 0 && 
			shopData.m_listShopType.Contains(applyData.GetConInteger(eMissionTemplateDataType.CON_SHOP_TYPE)) == false)
		{
			// Shop type list, when non-empty, must contain the event's shop type.
			return;
		}

		_ApplyCount(applyData.nCount, database);
	}

	/************************************* 이벤트에 따른 변수 조작 *************************************/
	// 이벤트 조건이 맞으면 해당 미션의 count 를 증가시킨다.
	void _ApplyCount(int nCount, VirtualDatabase database)
	{
		// 리퀘스트를 연속으로 쌓아두었던 경우, 이전에 카운팅되어 증가한 value 값을 반영 안하는 경우가 발생.
		// 이 경우, "MISSION_COUNT" 타입으로 다시 한번 카운팅 해줘야 함.
		if (GetSuccessionType() == eMissionSuccessionType.E_SUCCESSION_TYPE_CUSTOM_COUNT)
		{
			// For custom-count missions the event's nCount is ignored and the count is replaced by
			// the value rebuilt from the database.
			_ChangeCount(GetCustomCount(database));
		}
		else
		{
			_AddCount(nCount);
		}
	}

	/// <summary>
	///  카운트를 증가시켜준다.
	/// </summary>
	private void _AddCount(int nCount)
	{
		// ADD is the fallback when the current level has no entry.
		eApplyCountType eType = eApplyCountType.E_APPLY_COUNT_TYPE_ADD;
		stMissionData stMissionData;
		stMissionData = new stMissionData();
		if (MISSION_DATA.GetMissionData(m_nLevel, ref stMissionData))
		{
			eType = stMissionData.m_eCountType;
		}

		// Kept to decide at the end whether MODIFIER must be raised.
		int nPrevCount = m_Count;

		switch (eType)
		{
			case eApplyCountType.E_APPLY_COUNT_TYPE_ADD:
			{
				m_Count += nCount;
			}
			break;
			case eApplyCountType.E_APPLY_COUNT_TYPE_ADD_AND_AUTO_LEVEL_UP:
			{
				// Auto level-up sets the level to the last complete one, not one past it.
				// Requirements 5 and 10, count 0 plus 12: levels 1 and 2 pass, so the level
				// becomes 2.
				m_Count += nCount;
				if (!IsMaxLevel())
				{
					// Skipped at max level, so the level never moves past MAX_LEVEL here.
					m_nLevel = GetLastComplateLevel();
					// GetLastComplateLevel gives 0 when level 1 is not yet met; the level is kept
					// at 1 instead.
					if(m_nLevel == 0)
						m_nLevel = 1;
				}
			}
			break;
			case eApplyCountType.E_APPLY_COUNT_TYPE_MAX:
			{
				// Keeps the largest value ever reported: count 5 with event 3 stays 5, with event
				// 8 becomes 8.
				if (m_Count < nCount)
					m_Count = nCount;
			}
			break;
			case eApplyCountType.E_APPLY_COUNT_TYPE_MAX_AND_AUTO_LEVEL_UP:
			{
				if (m_Count < nCount)
					m_Count = nCount;
				if (!IsMaxLevel())
				{
					m_nLevel = GetLastComplateLevel();
					if(m_nLevel == 0)
						m_nLevel = 1;
				}
			}
			break;
		}

		// MODIFIER is raised only when the count differs from before the switch.
		if (nPrevCount != m_Count) {
			MODIFIER = true;
		}
	}

	/// <summary>
	/// 카운트를 변경시켜준다.
	/// </summary>
	private void _ChangeCount(int nCount)
	{
		// An unchanged value returns early so MODIFIER is not raised.
		if (m_Count == nCount)
		{
			return;
		}

		m_Count = nCount;
		MODIFIER = true;
	}

	/// <summary>
	/// 리셋 조건 설정
	/// </summary>
	public void InitCountByCustomData(VirtualDatabase database)
	{
		// not custom count
		if (GetSuccessionType() != eMissionSuccessionType.E_SUCCESSION_TYPE_CUSTOM_COUNT)
			return;
		
		// Only custom-count missions are rebuilt from the database; all others keep their stored
		// count.
		_ChangeCount(GetCustomCount(database));
	}

	public override string ToString ()
	{
		// Builds the dictionary, serializes it, then disposes the dictionary before returning the
		// text.
		JSONObject dicData = ToDictionary ();
		string jsonData = dicData.ToString ();
		dicData.Dispose ();
		return jsonData;
	}

	public override JSONObject ToDictionary()
	{
		// Writes the saved fields only; the cached definition and MODIFIER are left out.
		JSONObject dicData = JSONDataStruct.MakeDictionary();

		dicData["UUID"] = UUID;
		dicData["LEVEL"] = LEVEL;
		dicData["COMPLETE"] = COMPLETE;
		dicData["MISSION_DATA_ID"] = MISSION_DATA_ID;
		dicData["INFO_TYPE"] = INFO_TYPE;
		dicData["COUNT"] = COUNT;
		
		return dicData;
	}

	public override bool Parse(string jsonData)
	{
		// Input that does not parse to a JSON object becomes null through the cast, and the
		// overload below then returns false.
		JSONObject dicData = JSON.Parse(jsonData) as JSONObject;
		return Parse(dicData);
	}

	public override bool Parse(JSONObject dicData)
	{
		// Null input returns false before anything is cleared.
		if (dicData == null) return false;

		// Clear
		ClearData();

		// Parse
		UUID = JSONDataStruct.GetDataString(dicData, "UUID");
		int nLevel = JSONDataStruct.GetDataInt(dicData, "LEVEL");
		int nCompelete = JSONDataStruct.GetDataInt(dicData, "COMPLETE");
		string strMissionDataID = JSONDataStruct.GetDataString(dicData, "MISSION_DATA_ID");
		int nInfoType = JSONDataStruct.GetDataInt(dicData, "INFO_TYPE");
		int nCount = JSONDataStruct.GetDataInt(dicData, "COUNT");

		// Fields are set through SetChange, so loading never raises MODIFIER.
		SetChange(
			nLevel,
			strMissionDataID,
			nInfoType,
			nCompelete,
			nCount
		);
		return true;
	}

	public static MissionInstanceData ParseToInstance(string strData)
	{
		// The new instance is returned even when Parse returns false, holding default field
		// values.
		MissionInstanceData instanceData = new MissionInstanceData();
		instanceData.Parse(strData);
		return instanceData;
	}
	public static MissionInstanceData ParseToInstance(JSONObject dicData)
	{
		// Same as the string overload but starts from an already parsed object.
		MissionInstanceData instanceData = new MissionInstanceData();
		instanceData.Parse(dicData);
		return instanceData;
	}
}
