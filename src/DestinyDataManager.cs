/*
 * Loads the DESTINY_DATA file into two lookups keyed by entry name: destiny entries, and the info
 * records they point to through INFO_ID. Callers fetch an entry and then its info record, either
 * by ID or through GetDestinyInfoData(DestinyData). A null, empty or unknown key gives null, or an
 * empty string from GetMainTitle.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestinyDataManager : BaseManager<DestinyDataManager>
{
    private Dictionary<string, DestinyData> m_dicDestinyData = new Dictionary<string, DestinyData>();
    private Dictionary<string, DestinyInfoData> m_dicDestinyInfoData = new Dictionary<string, DestinyInfoData>();

    public DestinyDataManager()
    {

    }
    public override void Init()
    {
        LoadDataFile("DESTINY_DATA", _LoadJsonToFile, eLoadDataPriority.NORMAL );
    }

    /// <summary>
    /// The root must be a JSON object. Its DESTINY_DATA and DESTINY_INFO sections must be objects
    /// too, since a section of another type becomes null and the foreach over it throws. Other
    /// top-level keys are ignored.
    /// </summary>
    private void _LoadJsonToFile(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject rootObject = root as SimpleJSON.JSONObject;

        if (rootObject == null)
            return;

        // Only the destiny-data dictionary is cleared. Info entries from an earlier load stay, and
        // the ContainsKey skip in the info section keeps them over any new entry with the same
        // key.
        m_dicDestinyData.Clear();
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> rootKeyNode in rootObject)
        {
            switch (rootKeyNode.Key)
            {
                case   "DESTINY_DATA":
                    {
                        SimpleJSON.JSONObject subObject = rootKeyNode.Value as SimpleJSON.JSONObject;

                        foreach (KeyValuePair<string, SimpleJSON.JSONNode> subNode in subObject)
                        {
                            // When a key is already present, the first entry is kept.
                            if (m_dicDestinyData.ContainsKey(subNode.Key))
                                continue;

                            DestinyData destinyData = new DestinyData(subNode.Key, subNode.Value);
                            m_dicDestinyData.Add(subNode.Key,destinyData);
                        }
                    }
                    break;
                case "DESTINY_INFO":
                    {
                        SimpleJSON.JSONObject subObject = rootKeyNode.Value as SimpleJSON.JSONObject;
                        foreach (KeyValuePair<string, SimpleJSON.JSONNode> subNode in subObject)
                        {
                            if (m_dicDestinyInfoData.ContainsKey(subNode.Key))
                                continue;

                            DestinyInfoData destinyData = new DestinyInfoData(subNode.Key, subNode.Value);
                            m_dicDestinyInfoData.Add(subNode.Key, destinyData);
                        }
                    }
                    break;
            }
        }
    }

    public DestinyData GetDestinyData(string strDataID)
    {
        if (string.IsNullOrEmpty(strDataID))
            return null;

        DestinyData destinyData = null;
        m_dicDestinyData.TryGetValue(strDataID, out destinyData);

        return destinyData;
    }

    /// <summary>
    /// Resolves through the entry's INFO_ID, so an empty INFO_ID gives null.
    /// </summary>
    public DestinyInfoData GetDestinyInfoData(DestinyData destinyData)
    {
        if (destinyData == null)
            return null;

        return GetDestinyInfoData(destinyData.INFO_ID);
    }

    public DestinyInfoData GetDestinyInfoData(string strDestinyInfoDataID)
    {
        if (string.IsNullOrEmpty(strDestinyInfoDataID))
            return null;

        DestinyInfoData destinyInfoData = null;
        m_dicDestinyInfoData.TryGetValue(strDestinyInfoDataID, out destinyInfoData);

        return destinyInfoData;
    }

    public string GetMainTitle(string strDestinyInfoDataID)
    {
        if (string.IsNullOrEmpty(strDestinyInfoDataID))
            return string.Empty;

        DestinyInfoData destinyInfoData = null;
        if (m_dicDestinyInfoData.TryGetValue(strDestinyInfoDataID,out destinyInfoData) == false)
            return string.Empty;

        return destinyInfoData.MAIN_TITLE;
    }

}
