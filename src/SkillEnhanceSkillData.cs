/*
 * Keeps one table's enhancement requirements by level: each level has a required item ID, a
 * required count and a list of condition strings. AddEnhance is called once per level entry at
 * load time. MaxLevel and IsFullCheck then answer whether a given level is already the top one.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class SkillEnhanceSkillData
{
	public struct stEnhanceSkillData
	{
		public int nLevel;
		public int nRequireID;
		public int nRequireCount;
		public List<string> arrayCondition;
	}

	string m_Key = string.Empty;
	Dictionary<int, stEnhanceSkillData> m_dicData = new Dictionary<int, stEnhanceSkillData>();

	public SkillEnhanceSkillData()
	{
	}

	public void AddEnhance(JSONNode nodeData)
	{
		stEnhanceSkillData stData;

		stData = new stEnhanceSkillData();
		stData.nLevel = JSONDataStruct.GetDataInt(nodeData, eSkillDataLevelData.LEVEL.ToString("F"));
		stData.arrayCondition = new List<string>();
		JSONDataStruct.GetDataArrayString(nodeData, eSkillDataLevelData.CONDITION.ToString("F"), ref stData.arrayCondition, false);
		stData.nRequireID = JSONDataStruct.GetDataInt(nodeData, eSkillDataLevelData.REQUIRE_ID.ToString("F"));
		stData.nRequireCount = JSONDataStruct.GetDataInt(nodeData, eSkillDataLevelData.REQUIRE_COUNT.ToString("F"));

		// The level is the dictionary key, so two entries with the same LEVEL make Add throw.
		m_dicData.Add(stData.nLevel, stData);
	}

	public bool GetEnhance(int nLevel, out stEnhanceSkillData skillData)
	{
		return m_dicData.TryGetValue(nLevel, out skillData);
	}
	
	public int MaxLevel()
	{
		// Starts at 0, so with no levels, or only levels at 0 or below, the result is 0.
		int iReturn = 0;
		
		foreach (KeyValuePair<int, stEnhanceSkillData> kvp in m_dicData)
		{
			if (kvp.Key > iReturn)
			{
				iReturn = kvp.Key;
			}
		}
		
		return iReturn;
	}
	
	public bool IsFullCheck(int nLevel)
	{
		// For example, with levels 1 to 5 loaded, level 5 gives true and level 4 gives false. With
		// no levels loaded, any level from 0 up counts as full.
		if (nLevel >= MaxLevel())
		{
			return true;
		}
		
		return false;
	}
}
