/*
 * Keeps every owner's skill instance records in lists keyed by the owner UUID, and creates each
 * owner's list the first time it is needed through AddSkillData. InitCharSkill reads a
 * CharacterSkillData node and adds one record for each attack, skill, passive and social skill
 * entry. It also adds one record for each rush, active rush and camp passive index that is
 * nonzero. Each record starts at level 0 and is raised to 1 only when _InitSkillConditionCheck
 * passes. Lookups scan one owner's list in order, and ToString writes the map as JSON, with each
 * owner UUID mapped to its skill UUIDs. ClearData ends the manager's use by clearing every record
 * and leaving the map null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 특성 유틸
/// </summary>
[Serializable]
public class SkillInstanceDataInfo : BaseInstanceManager
{
	/// <summary>
	/// Each owner UUID has exactly one list, because AddSkillData checks for an existing list
	/// before it adds one.
	/// </summary>
	[SerializeField] private Dictionary<string, List<SkillInstanceData>> m_dicSkillData = new Dictionary<string, List<SkillInstanceData>>();
	public SkillInstanceDataInfo() {}

	public override eInstanceManagerType MANAGER_TYPE {
		get { return eInstanceManagerType.CHARACTER_SKILL; }
	}

	public Dictionary<string, List<SkillInstanceData>> DIC_SKILL_DATA { get{ return m_dicSkillData; } }

	public override void ClearData()
	{
		if(m_dicSkillData != null) {
			// Calls ClearData on each record before emptying its list, so the records release
			// their own data before the lists and map drop them.
			using (Dictionary<string, List<SkillInstanceData>> .Enumerator iter = m_dicSkillData.GetEnumerator   ()) {
				while(iter.MoveNext()) {
					List<SkillInstanceData>  skillDatas = iter.Current.Value;
					if(skillDatas == null)
						continue;

					for(int i = 0, maxCount = skillDatas.Count; i < maxCount; ++i) 
						skillDatas[i].ClearData();
					
					skillDatas.Clear();
				}

				m_dicSkillData.Clear();
				// The other methods use the field without a null check, so no add, lookup or
				// ToString may follow ClearData on this instance.
				m_dicSkillData = null;
			}
		}
	}

	/// <summary>
	/// 기본 특성 추가
	/// </summary>
	/// <param name="strUUID"></param>
	public void InitCharSkill(string strUUID, CharacterSkillData skillNode)
	{
		// Returns the owner's existing list or a new empty one, so calling this again for the same
		// UUID appends to the records already there.
		List<SkillInstanceData> listSkillData = AddSkillData(strUUID);

		var listAttack  = skillNode.GetListString(eCharacterSkillProperty.ATTACK);
		var listSkill   = skillNode.GetListString(eCharacterSkillProperty.SKILL);
		var listPassive = skillNode.GetListString(eCharacterSkillProperty.PASSIVE);
		var RushIndex   = skillNode.GetInteger(eCharacterSkillProperty.RUSH_ACTION);

		var ActiveRushIndex = skillNode.GetInteger(eCharacterSkillProperty.ACTIVE_RUSH_ACTION);

		var CampPassiveIndex = skillNode.GetInteger(eCharacterSkillProperty.CAMP_PASSIVE);

		var listSocialSkill = skillNode.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);

		// Tags get a 1-based position per category, so the third attack entry is tagged ATTACK_3
		// and the first passive entry PASSIVE_1.
		int index = 1;
		foreach(string strIndex in listAttack) {
			string skillTag = eCharacterSkillProperty.ATTACK.ToString("F") + "_" + index.ToString();
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), skillTag);
			// Overrides the default level of 1 set by AddSkillInstanceData, so a skill starts
			// enhanced only when the condition check passes.
			instanceData.SKILL_LEVEL = 0;

			// The list entry is parsed as the skill index; a non-numeric entry makes
			// Convert.ToInt32 throw and stops initialisation midway.
			if(_InitSkillConditionCheck(Convert.ToInt32(strIndex))) {
				instanceData.SKILL_LEVEL = 1;
			}
				
			index += 1;
		}

		index = 1;
		foreach(string strIndex in listSkill) {
			string skillTag = eCharacterSkillProperty.SKILL.ToString("F") + "_" + index.ToString();
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), skillTag);
			instanceData.SKILL_LEVEL = 0;

			if(_InitSkillConditionCheck(Convert.ToInt32(strIndex))) {
				instanceData.SKILL_LEVEL = 1;
			}
				
			index += 1;
		}

		index = 1;
		foreach(string strIndex in listPassive) {
			string skillTag = eCharacterSkillProperty.PASSIVE.ToString("F") + "_" + index.ToString();
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), skillTag);
			instanceData.SKILL_LEVEL = 0;

			if(_InitSkillConditionCheck(Convert.ToInt32(strIndex))) {
				instanceData.SKILL_LEVEL = 1;
			}

			index += 1;
		}

		// 돌격기
		if(RushIndex != 0) {
			// Only one rush record can exist, so its tag is the plain enum name with no position
			// suffix; a zero index means none is added.
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), eCharacterSkillProperty.RUSH_ACTION.ToString());
			instanceData.SKILL_LEVEL = 0;

			if(_InitSkillConditionCheck(RushIndex)) {
				instanceData.SKILL_LEVEL = 1;
			}
		}

		// 액티브 돌격기
		if(ActiveRushIndex != 0) {
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), eCharacterSkillProperty.ACTIVE_RUSH_ACTION.ToString());
			instanceData.SKILL_LEVEL = 0;

			if(_InitSkillConditionCheck(ActiveRushIndex)) {
				instanceData.SKILL_LEVEL = 1;
			}
		}

		// 진영 패시브
		if(CampPassiveIndex != 0) {
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), eCharacterSkillProperty.CAMP_PASSIVE.ToString());
			instanceData.SKILL_LEVEL = 0;

			if(_InitSkillConditionCheck(CampPassiveIndex)) {
				instanceData.SKILL_LEVEL = 1;
			}
		}

		// Social skills restart numbering at 1 and are added after the single-entry records, so
		// their tags run SOCIAL_SKILL_1, SOCIAL_SKILL_2 and so on.
		index = 1;
		foreach(string strIndex in listSocialSkill) {
			string skillTag = eCharacterSkillProperty.SOCIAL_SKILL.ToString("F") + "_" + index.ToString();
			SkillInstanceData instanceData = AddSkillInstanceData(strUUID, listSkillData, HavanaGlobal.GenerateID(), skillTag);
			instanceData.SKILL_LEVEL = 0;

			if(_InitSkillConditionCheck(Convert.ToInt32(strIndex))) {
				instanceData.SKILL_LEVEL = 1;
			}

			index += 1;
		}
	}

	/// <summary>
	/// Returns true when there is no enhance data or no entry 0 for the index, and when every
	/// nonzero condition passes. It returns false if a breakthrough item is required or any
	/// condition fails.
	/// </summary>
	bool _InitSkillConditionCheck(int nSkillIndex) {
		// 소환수 등급 세팅에 따른 강화조건이 있는경ㅇ우 조건에 맞는 상태에서 강화되서 시작한다.
		var enhanceInfo = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(nSkillIndex);
		SkillEnhanceSkillData.stEnhanceSkillData enhanceData;
		// Reads only entry 0 of the enhance data, the state the skill starts in.
		if(enhanceInfo != null && enhanceInfo.GetEnhance(0, out enhanceData) == true) {
			// 돌파 아이템 요구조건이 있다면 기본으로 강화되지 않음.
			if(enhanceData.nRequireID != 0 && enhanceData.nRequireCount != 0) 
				return false;

			// 강화 조건을 체크해서 강화 여부를 체크한다.
			if(enhanceData.arrayCondition != null) {
				// A zero condition is skipped, so an array of only zeros passes; checking stops at
				// the first failing condition.
				foreach(string elem in enhanceData.arrayCondition) {
					int condition = Convert.ToInt32(elem);
					if(condition == 0)	// 조건 없음. 패스.
						continue;
					if(BaseManager<ConditionManager>.Instance.CheckCondition(condition, null, 0, null) == false)
						return false;
				}
			}
		}
		return true;
	}

	//---------------------------------------
	// 새로운 데이터 추가
	//---------------------------------------
	public SkillInstanceData AddSkillInstanceData(string strOwnerUUID, List<SkillInstanceData> listSkillData, string strSkillUUID, string skillTag)
	{
		// A null list, as AddSkillData returns for an empty owner UUID, yields null and adds
		// nothing.
		if(listSkillData == null)
			return null;

		// New records default to level 1 with MODIFIER set, and the inherited CHANGE_DATA flag
		// marks the manager as changed.
		SkillInstanceData instanceData 	= new SkillInstanceData();
		instanceData.OWNER_UUID 		= strOwnerUUID;
		instanceData.UUID       		= strSkillUUID;
		instanceData.SKILL_TAG			= skillTag;
		instanceData.SKILL_LEVEL 		= 1;
		instanceData.MODIFIER    		= true;
		CHANGE_DATA = true;

		listSkillData.Add(instanceData);
		
		return instanceData;
	}

	//---------------------------------------
	// 새로운 데이터 추가
	//---------------------------------------
	public SkillInstanceData AddSkillInstanceData(string strUUID, string strSkillUUID, string skillTag)
	{
		// Creates the owner's list first if it does not exist yet.
		List<SkillInstanceData> listSkillData = AddSkillData(strUUID);
		return AddSkillInstanceData(strUUID, listSkillData, strSkillUUID, skillTag);
	}

	public SkillInstanceData AddData(SkillInstanceData skillInstanceData)
	{
		// Adds the given record as it is, with no duplicate check and without setting CHANGE_DATA.
		List<SkillInstanceData> listSkillData = AddSkillData(skillInstanceData.OWNER_UUID);
		listSkillData.Add(skillInstanceData);

		return skillInstanceData;
	}

	public List<SkillInstanceData> AddSkillData(string strUUID)
	{
		if(string.IsNullOrEmpty(strUUID)) {
			return null;
		}

		List<SkillInstanceData> listSkillData = GetSkillDataList(strUUID);

		if(listSkillData != null) {
			return listSkillData;
		}

		listSkillData = new List<SkillInstanceData>();
		// This Add cannot throw for a duplicate key, because an existing list was returned above.
		m_dicSkillData.Add(strUUID, listSkillData);

		return listSkillData;
	}

	//---------------------------------------
	// UUID 별 스킬 데이터 리턴
	//---------------------------------------
	public List<SkillInstanceData> GetSkillDataList(string strUUID)
	{
		List<SkillInstanceData> listSkillData = null;
		// TryGetValue leaves the list null when the owner is unknown and throws
		// ArgumentNullException for a null UUID.
		m_dicSkillData.TryGetValue(strUUID, out listSkillData);

		return listSkillData;
	}

	//---------------------------------------
	// UUID, Tag 별 스킬 데이터 리턴
	//---------------------------------------
	public SkillInstanceData GetSkillDataBySkillTag(string strUUID, string strTag)
	{
		SkillInstanceData 		  instanceData  = null;
		List<SkillInstanceData>   listSkillData = GetSkillDataList(strUUID);

		if(listSkillData != null) {
			// A linear scan that skips null entries and returns the first match, so with duplicate
			// tags the earliest record wins.
			foreach(SkillInstanceData data in listSkillData) {
				if(null == data)
					continue;

				if(data.SKILL_TAG == strTag) {
					instanceData = data;
					break;
				}
			}
		}

		return instanceData;
	}

	public SkillInstanceData GetSkillDataBySkillUUID(string strUUID, string strSKillUUID)
	{
		SkillInstanceData instanceData = null;
		List<SkillInstanceData> listSkillData = GetSkillDataList(strUUID);

		if(listSkillData != null) {
			// Matches on the record's own skill UUID; like the tag lookup, it returns null when
			// the owner or the skill is not found.
			foreach(SkillInstanceData data in listSkillData) {
				if(null == data)
					continue;

				if(data.UUID == strSKillUUID) {
					instanceData = data;
					break;
				}
			}
		}

		return instanceData;
	}

	//---------------------------------------
	// Json화 하는 함수
	//---------------------------------------
	public override string ToString()
	{
		// Only skill UUIDs are written, not tags or levels; for example, owner A with skills s1
		// and s2 gives {"A":["s1","s2"]}.
		JSONObject jsonObj = JSONDataStruct.MakeDictionary();

		using (Dictionary<string, List<SkillInstanceData>>.Enumerator iter = m_dicSkillData.GetEnumerator()) {
			while(iter.MoveNext()) {
				List<SkillInstanceData> listSkillData = iter.Current.Value;

				JSONArray			 jsonArray  = JSONDataStruct.MakeArray();
				for(int i = 0, maxCount = listSkillData.Count; i < maxCount; ++i) {
					jsonArray.Add(listSkillData[i].UUID);
				}

				jsonObj.Add(iter.Current.Key, jsonArray);
			}
		}

		var jsonString = jsonObj.ToString();
		// The string is taken before the JSON object is disposed, so the result does not depend on
		// the disposed object.
		jsonObj.Dispose();

		return jsonString;
	}
}
