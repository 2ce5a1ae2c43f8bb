/*
 * Holds the data for one destiny info record: title, main story, character tree indices and sub
 * stories. They are read from a JSON node whose keys are named after eDestinyInfoDataProperty
 * members, and the tree indices are kept as strings, as read.
 */
using System.Collections.Generic;
using UnityEngine;


public class DestinyInfoData
{
    private string m_strKey             = string.Empty;
    private string m_strMainTitle       = string.Empty;
    private string m_strMainStroy       = string.Empty;

    private List<string> m_listTreeIndex= new List<string>();
    private List<string> m_listSubStroy = new List<string>();

    public DestinyInfoData(string strKey, SimpleJSON.JSONNode nodeData)
    {
        // A null node leaves the key, both strings and both lists at their empty defaults.
        if (nodeData == null)
            return;

        m_strKey = strKey;
        m_strMainTitle  = JSONDataStruct.GetDataString(nodeData, eDestinyInfoDataProperty.MAIN_TITLE.ToString());
        m_strMainStroy  = JSONDataStruct.GetDataString(nodeData, eDestinyInfoDataProperty.MAIN_STORY.ToString());

        JSONDataStruct.GetDataArrayString(nodeData, eDestinyInfoDataProperty.CHARACTER_TREE_INDEX.ToString(), ref m_listTreeIndex, true);
        JSONDataStruct.GetDataArrayString(nodeData, eDestinyInfoDataProperty.SUB_STORY.ToString(), ref m_listSubStroy, true);
    }
    public string INFO_KEY { get { return m_strKey; } }

    public string MAIN_TITLE
    {
        get { return m_strMainTitle; }
        set
        {
            m_strMainTitle = value;
        }
    }

    public string MAIN_STORY
    {
        get { return m_strMainStroy; }
        set
        {
            m_strMainStroy = value;
        }
    }

    /// <summary>
    /// Both list properties return the stored lists, not copies.
    /// </summary>
    public List<string> LIST_TREE_INDEX { get { return m_listTreeIndex; } }
    public List<string> LIST_SUB_STROY { get { return m_listSubStroy; } }

}
