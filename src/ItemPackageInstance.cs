/*
 * Represents one concrete reward produced from a package row: a type, a data id, a rolled count, a
 * receive type and a summon flag. ToDictionary writes these under the keys PACK_TYPE, DATA_ID,
 * COUNT, RECEIVE_TYPE and IS_SUMMON, and Parse reads the same keys back, so the two methods must
 * stay in step. Unity serializes the four SerializeField fields, while the summon flag travels
 * only through the JSON form.
 */
using SimpleJSON;
using System;
using UnityEngine;

[System.Serializable]
public class ItemPackageInstance : BaseData
{
    [SerializeField] string m_DataID = string.Empty;
    [SerializeField] eItemPackageType m_itemPackageType;
    [SerializeField] int m_nCount;
    [SerializeField] eItemReceiveType m_eReciveType;
    /// <summary>
    /// Excluded from Unity serialization, so only ToDictionary and Parse carry this flag.
    /// </summary>
    [NonSerialized] private bool m_bIsSummonFixed;

    public ItemPackageInstance()
    {

    }

    public eItemPackageType TYPE
    {
        get { return m_itemPackageType; }
        set { m_itemPackageType = value; }
    }

    public string DATA_ID
    {
        get { return m_DataID; }
        set { this.m_DataID = value; }
    }

    public int DATA_ID_INT
    {
        get { return Convert.ToInt32(this.m_DataID); }
        set { this.m_DataID = value.ToString(); }
    }

    public int COUNT
    {
        get { return m_nCount; }
        set
        {
            m_nCount = value;
        }
    }

    public eItemReceiveType RECEIVE_TYPE
    {
        get { return m_eReciveType; }
        set { this.m_eReciveType = value; }
    }

    public bool IsSummonFixed
    {
        get { return m_bIsSummonFixed; }
        set { m_bIsSummonFixed = value; }
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        // Enums are written as their integer values, matching the integer reads in Parse.
        int pType = (int)m_itemPackageType;
        int rType = (int)m_eReciveType;

        dicData["PACK_TYPE"] = pType;
        dicData["DATA_ID"] = m_DataID;
        dicData["COUNT"] = m_nCount;
        dicData["RECEIVE_TYPE"] = rType;
        dicData["IS_SUMMON"] = m_bIsSummonFixed;

        return dicData;
    }

    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
            return false;

        int pack_type = JSONDataStruct.GetDataInt(dicData, "PACK_TYPE");
        // An undefined pack type resets TYPE to E_ITEM_PACKAGE_ITEM and returns false at once;
        // DATA_ID, COUNT, receive type and the summon flag keep their previous values.
        if (Enum.IsDefined(typeof(eItemPackageType), pack_type))
        {
            m_itemPackageType = (eItemPackageType)pack_type;
        }
        else
        {
            m_itemPackageType = eItemPackageType.E_ITEM_PACKAGE_ITEM;
            return false;
        }

        m_DataID = JSONDataStruct.GetDataString(dicData, "DATA_ID");
        m_nCount = JSONDataStruct.GetDataInt(dicData, "COUNT");

        int getType = JSONDataStruct.GetDataInt(dicData, "RECEIVE_TYPE");
        // An undefined receive type falls back to postbox and returns false, by which point
        // DATA_ID and COUNT have already been overwritten and IS_SUMMON is left unread.
        if (Enum.IsDefined(typeof(eItemReceiveType), getType))
        {
            m_eReciveType = (eItemReceiveType)getType;
        }
        else
        {
            m_eReciveType = eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX;
            return false;
        }

        m_bIsSummonFixed = JSONDataStruct.GetDataBool(dicData, "IS_SUMMON");

        return true;
    }

    public override bool Parse(string jsonData)
    {
        // If the parsed root is not a JSON object, the as cast yields null and the overload above
        // returns false.
        JSONObject dicData = JSON.Parse(jsonData) as JSONObject;
        return Parse(dicData);
    }
}
