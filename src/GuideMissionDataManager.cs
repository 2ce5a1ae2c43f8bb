/*
 * Loads the guide mission table into a dictionary keyed by group name and answers lookups from the
 * mission pages. The JSON root is an object whose values are objects of groups, and groups from
 * all top-level entries are merged into one dictionary. When a group key repeats, the first one
 * read is kept.
 */
using System.Collections.Generic;
using SimpleJSON;

public class GuideMissionDataManager : BaseManager<GuideMissionDataManager>
{
	Dictionary<string, stGuideMissionData> m_dicGuideMission = new Dictionary<string,stGuideMissionData>();

	public override void Init()
    {
		LoadDataFile("GUIDE_MISSION_DATA", _LoadFileToJson);
	}
	
	void _LoadFileToJson(JSONNode root)
    {
		if (root == null)
			return;
		
		JSONObject rootJsonObject = root as JSONObject;
		if (rootJsonObject == null)
			return;
		
		m_dicGuideMission.Clear();
		
		foreach (KeyValuePair<string, JSONNode> rootKeypair in rootJsonObject)
		{
			if (rootKeypair.Value == null)
				continue;
			
			foreach (KeyValuePair<string, JSONNode> grouppairData in rootKeypair.Value as JSONObject)
			{
				if (grouppairData.Value == null)
					continue;
				
				// First occurrence wins; later groups with the same key are dropped.
				if (m_dicGuideMission.ContainsKey(grouppairData.Key) == true)
					continue;
				
				stGuideMissionData tData = new stGuideMissionData();
				if (!_LoadGuideMissionData(grouppairData.Key, grouppairData.Value, ref tData))
					continue;
				
				m_dicGuideMission.Add(grouppairData.Key, tData);
			}
		}
	}
	
	bool _LoadGuideMissionData(string strKey, JSONNode nodeData, ref stGuideMissionData guidData)
    {
		if (nodeData == null)
			return false;
		
		guidData.m_strKey = strKey;
		// A fresh list every time, so a loaded entry's mission list is never null.
		guidData.m_listMissionData = new List<string>();
		JSONDataStruct.GetDataArrayString(nodeData,eGuideMissionProperty.MISSION_DATA.ToString("F"), ref guidData.m_listMissionData);
        guidData.m_strMileageMissionId  = JSONDataStruct.GetDataString(nodeData, eGuideMissionProperty.MILEAGE_MISSION.ToString("F"));
		return true;
	}
	
	
	public bool IsGuideMissionData(string strKey)
    {
		return m_dicGuideMission.ContainsKey(strKey);
	}

    /// <summary>
    /// Returns null for an empty or unknown key, so callers must check HasValue.
    /// </summary>
    public stGuideMissionData? GetGuidMissionData(string strKey)
    {
        if (string.IsNullOrEmpty(strKey))
            return null;

        stGuideMissionData tData;
        if (!m_dicGuideMission.TryGetValue(strKey, out tData))
            return null;

        return tData;
    }

    public string GetGuideMileageMissionID(string strKey)
    {
        // Gives an empty string for an empty or unknown key.
        string strMissionID = string.Empty;

        if (string.IsNullOrEmpty(strKey))
            return strMissionID;

        stGuideMissionData tData;
        if (!m_dicGuideMission.TryGetValue(strKey, out tData))
            return strMissionID;

        return tData.m_strMileageMissionId;
    }
}
