/*
 * Defines a per-user record of how often a disposable reward template has been used, plus a
 * list-backed container that holds these records for one instance-manager type. Records round-trip
 * through JSON with UUID, TEMPLATE_ID and USE_COUNT keys. Changing USE_COUNT raises a modified
 * flag that also marks the record as fresh data, and the container's CompleteModifier lowers that
 * flag on every record. The container's own ToString writes only the records' UUIDs, not their
 * contents.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class DisposableItemRewardInstanceData : BaseData
{
    [SerializeField]
    private string m_TemplateID = string.Empty;

    [SerializeField]
    private int m_nUseCount = 0;

    public string TEMPLATE_ID
    {
        get { return m_TemplateID; }
        set
        {
            m_TemplateID = value;
        }
    }

    /// <summary>
    /// Any assignment, even of the same value, sets MODIFIER. Parse assigns this too, so a freshly
    /// parsed record starts out flagged as modified.
    /// </summary>
    public int USE_COUNT
    {
        get { return m_nUseCount; }
        set
        {
            m_nUseCount = value;
            MODIFIER = true;
        }
    }

    bool m_bModifier = false;
    /// <summary>
    /// Setting true also sets FreshData, but setting false leaves FreshData as it was.
    /// </summary>
    public bool MODIFIER
    {
        get { return m_bModifier; }
        set
        {
            m_bModifier = value;
            if (m_bModifier)
                FreshData = true;
        }
    }

    /// <summary>
    /// The JSONObject from ToDictionary is disposed once its string has been taken.
    /// </summary>
    public override string ToString()
    {
        JSONObject dic = ToDictionary();
        string strResult = dic.ToString();
        dic.Dispose();
        return strResult;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dic = JSONDataStruct.MakeDictionary();
        dic["UUID"] = UUID;
        dic["TEMPLATE_ID"] = TEMPLATE_ID;
        dic["USE_COUNT"] = USE_COUNT;
        return dic;
    }

    /// <summary>
    /// The result of Parse is discarded, so input that fails to parse still yields a new record
    /// holding default values.
    /// </summary>
    public static DisposableItemRewardInstanceData ParseToInstance(string strData)
    {
        DisposableItemRewardInstanceData instanceData = new DisposableItemRewardInstanceData();
        instanceData.Parse(strData);

        return instanceData;
    }
    public static DisposableItemRewardInstanceData ParseToInstance(JSONObject dicData)
    {
        DisposableItemRewardInstanceData instanceData = new DisposableItemRewardInstanceData();
        instanceData.Parse(dicData);

        return instanceData;
    }

    /// <summary>
    /// A string that does not parse to a JSON object becomes null through the as cast. Parse then
    /// returns false and leaves the fields untouched.
    /// </summary>
    public override bool Parse(string jsonData)
    {
        JSONObject dic = JSON.Parse(jsonData) as JSONObject;
        return Parse(dic);
    }
    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        TEMPLATE_ID = JSONDataStruct.GetDataString(dicData, "TEMPLATE_ID");
        USE_COUNT = JSONDataStruct.GetDataInt(dicData, "USE_COUNT");

        return true;
    }
}


[Serializable]
public class DisposableItemRewardInstance : BaseInstanceManager
{
    public override eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.DISPOSABLE_ITEM; }
    }

    List<DisposableItemRewardInstanceData> m_listInstanceData = new List<DisposableItemRewardInstanceData>();
    public override void ClearData()
    {
        if (m_listInstanceData != null)
        {
            for (int i = 0; i < m_listInstanceData.Count; i++)
            {
                m_listInstanceData[i].ClearData();
            }

            m_listInstanceData.Clear();
            m_listInstanceData = null;
        }
    }

    public List<DisposableItemRewardInstanceData> LIST_INSTANCE_DATA
    {
        get { return m_listInstanceData; }
    }

    public void AddData(DisposableItemRewardInstanceData instanceData)
    {
        m_listInstanceData.Add(instanceData);
    }

    /// <summary>
    /// Scans the list in order and returns the first record whose TEMPLATE_ID matches, skipping
    /// null entries. Returns null when nothing matches.
    /// </summary>
    public DisposableItemRewardInstanceData GetDisposableItemDataByTemplate(string templateID)
    {
        DisposableItemRewardInstanceData data = null;
        DisposableItemRewardInstanceData findItem = null;

        for (int i = 0; i < m_listInstanceData.Count; i++)
        {
            data = m_listInstanceData[i];

            if (data == null)
                continue;

            if (data.TEMPLATE_ID == templateID)
            {
                findItem = data;
                break;
            }
        }

        return findItem;
    }

    /// <summary>
    /// Same first-match scan as the template lookup, keyed on UUID.
    /// </summary>
    public DisposableItemRewardInstanceData GetDisposableItemDataByUUID(string strUUID)
    {
        DisposableItemRewardInstanceData data = null;
        DisposableItemRewardInstanceData findItem = null;

        for (int i = 0; i < m_listInstanceData.Count; i++)
        {
            data = m_listInstanceData[i];

            if (data == null)
                continue;

            if (data.UUID == strUUID)
            {
                findItem = data;
                break;
            }
        }

        return findItem;
    }

    /// <summary>
    /// Clears the modified flag on every non-null record. FreshData is not reset here.
    /// </summary>
    public void CompleteModifier()
    {
        DisposableItemRewardInstanceData data = null;
        for (int i = 0; i < m_listInstanceData.Count; i++)
        {
            data = m_listInstanceData[i];

            if (data == null)
                continue;

            data.MODIFIER = false;
        }
    }



    /// <summary>
    /// Example output with two records: an object with a single DISPOSABLE_ITEM key holding an
    /// array of their two UUIDs.
    /// </summary>
    public override string ToString()
    {
        JSONObject totalData = JSONDataStruct.MakeDictionary();
        JSONArray arrayIntance = JSONDataStruct.MakeArray();
        for (int i = 0; i < m_listInstanceData.Count; i++)
        {
            arrayIntance.Add(m_listInstanceData[i].UUID);
        }

        totalData.Clear();
        totalData.Add(MANAGER_TYPE.ToString("F"), arrayIntance);
        string result = totalData.ToString();
        totalData.Dispose();
        return result;
    }
}
