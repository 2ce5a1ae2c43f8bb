/*
 * Holds one destiny template: title, ability ID and tooltip, emblem ID and a list of condition
 * IDs, read from a JSON node under keys named after eDestinyTemplateProperty members.
 * DestinyTemplateManager builds these, and its AllConditionCheck walks LIST_CONDITION in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestinyTemplateData
{
    private int m_nAbilityId = 0;
    private int m_EmblemID=0;
    private string m_strKey = string.Empty;
    private string m_strTitle = string.Empty;
    private List<int> m_listCondition = new List<int>();
    private string m_strAbilityToolTip = string.Empty;


    public DestinyTemplateData(string strKey,SimpleJSON.JSONNode nodeData)
    {
        // A null node leaves every member at its default: empty strings, zero IDs and an empty
        // condition list.
        if (nodeData == null)
            return;

        m_strKey = strKey;

        m_strTitle = JSONDataStruct.GetDataString(nodeData, eDestinyTemplateProperty.TITLE.ToString());
        m_nAbilityId = JSONDataStruct.GetDataInt(nodeData, eDestinyTemplateProperty.ABILITY_ID.ToString());
        m_strAbilityToolTip = JSONDataStruct.GetDataString(nodeData, eDestinyTemplateProperty.ABILITY_TOOLTIP.ToString());

        // Conditions arrive as strings and are converted one by one with HavanaGlobal.GetInteger,
        // keeping their order.
        List<string> listData = JSONDataStruct.GetDataArrayString(nodeData, eDestinyTemplateProperty.CONDITION.ToString());
        m_listCondition.Clear();
        for (int i = 0; i < listData.Count; ++i )
        {
            m_listCondition.Add(HavanaGlobal.GetInteger(listData[i]));
        }
        m_EmblemID = JSONDataStruct.GetDataInt(nodeData, eDestinyTemplateProperty.EMBLEM_ID.ToString());

    }



    public string TEMPLATE_ID
    {
        get { return m_strKey; }
    }

    public string TITLE
    {
        get
        {
            return m_strTitle;
        }
        set
        {
            m_strTitle = value;
        }
    }

    public int ABILITY_ID
    {
        get
        {
            return m_nAbilityId;
        }
        set
        {
            m_nAbilityId = value;
        }
    }

    public string ABILITY_TOOLTIP
    {
        get
        {
            return m_strAbilityToolTip;
        }
        set
        {
            m_strAbilityToolTip = value;
        }
    }

    /// <summary>
    /// Returns the stored list itself, so changes to it reach every later condition check.
    /// </summary>
    public List<int> LIST_CONDITION
    {
        get
        {
            return m_listCondition;
        }
    }
    public int EMBLEM_ID
    {
        get
        {
            return m_EmblemID;
        }
        set
        {
            m_EmblemID = value;
        }
    }
}
