/*
 * Loads mission tables from three JSON data files into lookup dictionaries and answers read-only
 * queries over them. MISSION_INFO fills two tables: MissionUIInfo entries from its
 * PACKAGE_MISSION_UI_KEY section, and MissionInfo entries keyed by their INFO_TYPE number.
 * MISSION_DATA and MISSION_TEMPLATE fill tables keyed by their JSON keys. The getters return null,
 * or 0 for GetRepeatType, when nothing matches. GetMissionUiInfo(int) goes from an info type
 * through that info's PACKAGE_MISSION_UI_KEY into the UI table.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MissionUIInfo
{
    public string m_strKey;
    public string m_strTitle;
    public string m_strTooltip;
    public string m_strBackground;

    public MissionUIInfo() { }

    /// <summary>
    /// A null node leaves every field unset, including m_strKey.
    /// </summary>
    public void Load(JSONNode nodeData, string strKey)
    {
        if (nodeData == null)
            return;

        m_strKey = strKey;
        m_strTitle = JSONDataStruct.GetDataString(nodeData, "TITLE");
        m_strTooltip = JSONDataStruct.GetDataString(nodeData, "TOOLTIP");
        m_strBackground = JSONDataStruct.GetDataString(nodeData, "BACKGROUND");
    }

}


public class MissionTemplateManager : BaseManager<MissionTemplateManager>
{
    Dictionary<int, MissionInfo> m_dicMissionInfo = new Dictionary<int, MissionInfo>();
    Dictionary<string, MissionData> m_dicMissionData = new Dictionary<string, MissionData>();
    Dictionary<string, MissionTemplateData> m_dicMissionTemplateData = new Dictionary<string, MissionTemplateData>();
    Dictionary<string, MissionUIInfo> m_dicMissionUIInfo = new Dictionary<string, MissionUIInfo>();

    public MissionTemplateManager() { }

    /// <summary>
    /// Registers the three loaders with HIGH priority. Until LoadDataFile invokes each callback,
    /// that callback's dictionary stays empty, so lookups made before then find nothing.
    /// </summary>
    public override void Init()
    {
        LoadDataFile("MISSION_INFO", LoadMissionInfo, eLoadDataPriority.HIGH);
        LoadDataFile("MISSION_DATA", LoadMissionData, eLoadDataPriority.HIGH);
        LoadDataFile("MISSION_TEMPLATE", LoadMissionTemplate, eLoadDataPriority.HIGH);
    }

    void LoadMissionInfo(JSONNode root)
    {
        JSONObject jsonRootCast = root as JSONObject;
        if (jsonRootCast == null)
            return;

        foreach (KeyValuePair<string, JSONNode> item in jsonRootCast)
        {
            // Every other top-level section is read as MissionInfo entries. Each section's value
            // must be a JSON object, because the as-cast gives null otherwise and enumerating null
            // throws.
            if (item.Key.Equals("PACKAGE_MISSION_UI_KEY"))  // MissionUIInfo
            {
                foreach (KeyValuePair<string, JSONNode> item_node in item.Value as JSONObject)
                {
                    // The first entry for a key is kept and later duplicates are skipped.
                    if (m_dicMissionUIInfo.ContainsKey(item_node.Key))
                        continue;

                    MissionUIInfo Data = new MissionUIInfo();
                    Data.Load(item_node.Value, item_node.Key);
                    m_dicMissionUIInfo.Add(item_node.Key, Data);
                }
            }
            else  // MissionInfo                 
            {
                foreach (KeyValuePair<string, JSONNode> item_node in item.Value as JSONObject)
                {
                    //InfoType값을 Key값으로 쓰는 Dictionary
                    int nInfoType = JSONDataStruct.GetDataInt(item_node.Value, eMissionInfoDataType.INFO_TYPE);
                    MissionInfo Data = new MissionInfo();
                    // Entries are keyed by INFO_TYPE, not by the JSON key. Two entries with the
                    // same INFO_TYPE therefore keep only the first, and GetMissionInfo(string) has
                    // to search the values to match KEY.
                    if (m_dicMissionInfo.ContainsKey(nInfoType))
                        continue;

                    Data.Load(item_node.Value, item_node.Key);
                    m_dicMissionInfo.Add(nInfoType, Data);
                }
            }
        }
    }

    void LoadMissionData(JSONNode root)
    {
        JSONObject jsonRootCast = root as JSONObject;
        if (jsonRootCast == null)
            return;

        foreach (KeyValuePair<string, JSONNode> item in jsonRootCast)
        {
            MissionData Data = new MissionData();
            Data.Load(item.Key, item.Value);
            // Duplicate keys are not skipped here. Dictionary.Add throws ArgumentException when
            // the key is already present, for example from an earlier load.
            m_dicMissionData.Add(item.Key, Data);
        }
    }

    void LoadMissionTemplate(JSONNode root)
    {
        JSONObject jsonRootCast = root as JSONObject;

        if (jsonRootCast == null)
            return;

        foreach (KeyValuePair<string, JSONNode> item in jsonRootCast)
        {
            // This file has two levels: top-level groups whose entries are templates. Template IDs
            // share one dictionary across all groups, so Add throws when the same ID appears
            // twice.
            foreach (KeyValuePair<string, JSONNode> item_node in item.Value as JSONObject)
            {
                MissionTemplateData Data = new MissionTemplateData();
                Data.Load(item_node.Key, item_node.Value);
                m_dicMissionTemplateData.Add(item_node.Key, Data);
            }
        }
    }

    public MissionUIInfo GetMissionUiInfo(string strKey)
    {
        if (string.IsNullOrEmpty(strKey))
            return null;

        if (m_dicMissionUIInfo.ContainsKey(strKey) == false)
            return null;

        return m_dicMissionUIInfo[strKey];
    }

    /// <summary>
    /// A two-step lookup: INFO_TYPE to MissionInfo, then that info's PACKAGE_MISSION_UI_KEY into
    /// the UI table. A miss at either step gives null.
    /// </summary>
    public MissionUIInfo GetMissionUiInfo(int nInfoType)
    {
        MissionInfo missionInfo = GetMissionInfo(nInfoType);
        if (missionInfo == null)
            return null;

        return GetMissionUiInfo(missionInfo.PACKAGE_MISSION_UI_KEY);
    }

    public MissionInfo GetMissionInfo(int nInfoType)
    {
        MissionInfo missionInfo = null;
        m_dicMissionInfo.TryGetValue(nInfoType, out missionInfo);
        return missionInfo;
    }

    /// <summary>
    /// A linear scan comparing each stored info's KEY, so its cost grows with the table. When
    /// several infos share a KEY, it returns the first found in enumeration order.
    /// </summary>
    public MissionInfo GetMissionInfo(string strKey)
    {
        if (string.IsNullOrEmpty(strKey))
            return null;

        foreach (KeyValuePair<int, MissionInfo> item in m_dicMissionInfo)
        {
            if (item.Value == null)
                continue;
            if (item.Value.KEY.Equals(strKey))
                return item.Value;
        }

        return null;
    }

    /// <summary>
    /// On a miss, TryGetValue leaves data null. This method does not check for an empty ID, and a
    /// null dataID makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public MissionData GetMissionData(string dataID)
    {
        MissionData data = null;
        m_dicMissionData.TryGetValue(dataID, out data);

        return data;
    }

    public MissionTemplateData GetMissionTemplate(string templateID)
    {
        MissionTemplateData Data = null;
        m_dicMissionTemplateData.TryGetValue(templateID, out Data);
        return Data;
    }

    /// <summary>
    /// 0 is also the result for an unknown info type, so callers cannot tell that case from a
    /// stored CHECK_REPEAT of 0.
    /// </summary>
    public int GetRepeatType(int nInfoType)
    {
        MissionInfo missionInfo = GetMissionInfo(nInfoType);
        if (missionInfo == null)
            return 0;

        return missionInfo.CHECK_REPEAT;
    }
}
