/*
 * Holds one tutorial item entry read from a JSON node: a type, an item data ID and a count under a
 * key. Unlike the character entry, every property also has a setter, so values can change after
 * loading.
 */
using UnityEngine;

public class TutorialCreateItemInfoData 
{
    private eTutorialCreateItemInfoDataType m_Type;
    private int         m_ItemCount;

    private string      m_strKey = string.Empty;
    private string      m_ItemDataID = string.Empty;

    public TutorialCreateItemInfoData(string strKey, SimpleJSON.JSONNode nodeData)
    {
        // A null node leaves an empty key and ID, count 0 and the type as enum value 0, and strKey
        // is dropped.
        if (nodeData == null)
        {
            return;
        }

        m_strKey = strKey;
        // The JSON integer is cast straight to the enum, so a number with no named member is kept
        // as it is.
        m_Type = (eTutorialCreateItemInfoDataType)JSONDataStruct.GetDataInt(nodeData, eTutorialCreateItemInfoData.TYPE);
        m_ItemDataID = JSONDataStruct.GetDataString(nodeData, eTutorialCreateItemInfoData.ITEM_DATA_ID);
        m_ItemCount = JSONDataStruct.GetDataInt(nodeData, eTutorialCreateItemInfoData.ITEM_COUNT);
    }

    public string KEY
    {
        get { return m_strKey; }
        set { m_strKey = value; }
    }

    public eTutorialCreateItemInfoDataType TYPE
    {
        get { return m_Type;  }
        set { m_Type = value; }
    }

    public string ITEM_DATA_ID
    {
        get { return m_ItemDataID; }
        set { m_ItemDataID = value; }
    }

    public int ITEM_COUNT
    {
        get { return m_ItemCount; }
        set { m_ItemCount = value; }
    }

    public override string ToString()
    {
        return string.Format("TutorialCreateItemInfo : {0}, {1}, {2}, {3}", KEY, TYPE, ITEM_DATA_ID, ITEM_COUNT);
    }
}
