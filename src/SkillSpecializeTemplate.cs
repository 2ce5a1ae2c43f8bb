/*
 * Builds a two-level table of specialization entries from a JSON array. Each node is read into an
 * stSpecializeData struct and stored by tier and then by line, and the first node seen for a tier
 * also records that tier's select count. Getters return a default struct or 0 when a tier or line
 * is absent.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class SkillSpecializeTemplate
{
	public string	NAME
	{
		get; set;
	}

	/// <summary>
	/// Select count per tier, taken only from the first node of each tier.
	/// </summary>
	private Dictionary<int, int> m_dicSelectCount = new Dictionary<int, int>();
	private Dictionary<int, Dictionary<int, stSpecializeData>> m_dicData = new Dictionary<int, Dictionary<int, stSpecializeData>>();

	public struct stSpecializeData
	{
		public int	Tier;
		public int	Line;
		
		public	string			strIcon;
		public	string			strName;
		public	string			strTooltip;
		public	List<int>		listRequire;
		public	List<string>	listSkillChange;
		public	List<string>	listSkillAddStat;
		public	List<string>	listAddStat;
	};

	/// <summary>
	/// A null array returns at once. Entries are added in array order, so a later node with the
	/// same tier and line replaces an earlier one.
	/// </summary>
	public void Serialize(JSONArray nodeArray)
	{
		if(nodeArray == null)
			return;

		foreach(JSONNode node in nodeArray)
		{
			stSpecializeData kData = new stSpecializeData();

			int nTier = JSONDataStruct.GetDataInt(node, eSkillSpecializeTemplate.TIER);
			int nLine = JSONDataStruct.GetDataInt(node, eSkillSpecializeTemplate.LINE);

			string strIcon					= JSONDataStruct.GetDataString(node, eSkillSpecializeTemplate.ICON.ToString("F"));
			string strName					= JSONDataStruct.GetDataString(node, eSkillSpecializeTemplate.NAME.ToString("F"));
			string strTooltip				= JSONDataStruct.GetDataString(node, eSkillSpecializeTemplate.TOOLTIP.ToString("F"));

			int nSelectCount				= JSONDataStruct.GetDataInt(node, eSkillSpecializeTemplate.SELECT_COUNT);
			List<string> strListReq			= new List<string>();
			List<string> strListSkillChange = new List<string>();
			List<string> strListSkillAddStat= new List<string>();
			List<string> strListAddStat		= new List<string>();

			JSONDataStruct.GetDataArrayString(node, eSkillSpecializeTemplate.REQUIRE.ToString("F"), ref strListReq, false);
			JSONDataStruct.GetDataArrayString(node, eSkillSpecializeTemplate.SKILL_CHANGE.ToString("F"), ref strListSkillChange, false);
			JSONDataStruct.GetDataArrayString(node, eSkillSpecializeTemplate.SKILL_ADD_STAT.ToString("F"), ref strListSkillAddStat, false);
			JSONDataStruct.GetDataArrayString(node, eSkillSpecializeTemplate.ADD_STAT.ToString("F"), ref strListAddStat, false);
			
			kData.Tier = nTier;
			kData.Line = nLine;
			kData.strIcon = strIcon;
			kData.strName = strName;
			kData.strTooltip = strTooltip;
			kData.listRequire = new List<int>();
			// Each require string goes through Convert.ToInt32, so "3" becomes 3. A non-numeric
			// string throws a FormatException, and the rest of the array is not read.
			foreach(string s in strListReq)
			{
				int ss = Convert.ToInt32(s);
				kData.listRequire.Add(ss);
			}
			// The string lists are copied into fresh lists owned by the struct.
			kData.listSkillChange = new List<string>();
			foreach(string s in strListSkillChange)
			{
				kData.listSkillChange.Add(s);
			}
			kData.listSkillAddStat = new List<string>();
			foreach(string s in strListSkillAddStat)
			{
				kData.listSkillAddStat.Add(s);
			}
			kData.listAddStat = new List<string>();
			foreach(string s in strListAddStat)
			{
				kData.listAddStat.Add(s);
			}

			_AddData(nTier, nLine, nSelectCount, kData);
		}
	}

	/// <summary>
	/// For a new tier, creates its line dictionary and records nSelectCount. For a tier already
	/// present, the stored count is left as first set.
	/// </summary>
	void _AddData(int nTier, int nLine, int nSelectCount, stSpecializeData specializeData)
	{
		Dictionary<int, stSpecializeData> kData = null; 

		if(m_dicData.ContainsKey(nTier))
		{
			m_dicData.TryGetValue(nTier, out kData);
		}
		else
		{
			kData = new Dictionary<int, stSpecializeData>();
			m_dicData.Add(nTier, kData);
			m_dicSelectCount.Add(nTier, nSelectCount);
		}

		// Removing before adding lets a duplicate line overwrite the old entry instead of
		// throwing.
		if(kData.ContainsKey(nLine))
		{
			kData.Remove(nLine);
		}

		kData.Add(nLine, specializeData);
	}

	/// <summary>
	/// Returns a default struct, with null lists, when the tier is missing. When the tier exists
	/// but the line does not, TryGetValue also yields the default.
	/// </summary>
	public stSpecializeData GetSpecializeData(int nTier, int nLine)
	{
		stSpecializeData kResult;
		Dictionary<int, stSpecializeData> kData = null;
		m_dicData.TryGetValue(nTier, out kData);
		if(kData != null)
			kData.TryGetValue(nLine, out kResult);
		else
			kResult = new stSpecializeData();

		return kResult;
	}
	
	/// <summary>
	/// nTier gets the number of tiers, and that number is then used as a tier key. With tiers 1, 2
	/// and 3 stored, nTier is 3 and nLine is the line count of tier 3.
	/// </summary>
	public void GetSpecializeDataCount(out int nTier, out int nLine)
	{
		nTier = m_dicData.Count;

		Dictionary<int, stSpecializeData> kData = null;
		m_dicData.TryGetValue(nTier, out kData);
		if(kData != null)
			nLine = kData.Count;
		else
			nLine = 0;
	}

	/// <summary>
	/// Gives 0 for a tier that was never loaded.
	/// </summary>
	public int GetTierSelectCount(int nTier)
	{
		int nResult = 0;
		m_dicSelectCount.TryGetValue(nTier, out nResult);
		return nResult;
	}
}
