/*
 * Holds one destiny entry: a main template ID, an info ID and two lists of sub template IDs, all
 * read from a JSON node and stored under the key the entry came with. The JSON keys are the member
 * names of eDestinyDataProperty, taken with ToString().
 */
using System.Collections.Generic;
using UnityEngine;

public class DestinyData
{
    private string m_strKey = string.Empty;
    private string m_strMainTemplateID = string.Empty;
    private List<string> m_listFirstSubTemplateId = new List<string>();
    private List<string> m_listSceondSubTemplateId = new List<string>();
    private string m_strInfoId = string.Empty;

    public DestinyData(string strKey,SimpleJSON.JSONNode nodeData)
    {
        // A null node returns before the key is stored, so DATA_ID and every other member stay at
        // their empty defaults.
        if (nodeData == null)
            return;

        m_strKey = strKey;

        m_strMainTemplateID = JSONDataStruct.GetDataString(nodeData, eDestinyDataProperty.MAIN_TEMPLATE_ID.ToString());
        m_strInfoId = JSONDataStruct.GetDataString(nodeData, eDestinyDataProperty.INFO_ID.ToString());

        JSONDataStruct.GetDataArrayString(nodeData, eDestinyDataProperty.FIRST_SUB_TEMPLATE_ID.ToString(),
            ref m_listFirstSubTemplateId,true);
        
        JSONDataStruct.GetDataArrayString(nodeData, eDestinyDataProperty.SECOND_SUB_TEMPLATE_ID.ToString(),
            ref m_listSceondSubTemplateId, true);
    }



    public string DATA_ID
    {
        get
        {
            return m_strKey;
        }
    }

    public string MAIN_DESTINY_TID
    {
        get
        {
            return m_strMainTemplateID;
        }
        set
        {
            m_strMainTemplateID = value;
        }
    }

    public string INFO_ID
    { 
        get 
        { 
            return m_strInfoId; 
        }
        set 
        { 
            m_strInfoId = value;
        }
    }

    /// <summary>
    /// Both list properties hand out the stored lists themselves, so callers can change their
    /// contents.
    /// </summary>
    public List<string> LIST_FIRST_SUB_DESTINY_TID
    {
        get
        {
            return m_listFirstSubTemplateId;
        }
    }
    public List<string> LIST_SECOND_SUB_DESTINY_TID
    {
        get
        {
            return m_listSceondSubTemplateId;
        }
    }
}
