/*
 * Holds one common shop entry read from a SimpleJSON node. It keeps the key it was loaded under,
 * plus item type, data id, item count, cost id and cost count, each read through JSONDataStruct by
 * its eCommonShopTemplateProperty name. Every field except KEY can be changed later through its
 * setter.
 */
using SimpleJSON;
using System;


public class CommonShopTemplateData
{
    public CommonShopTemplateData(string strKey, JSONNode nodeData)
    {
        // A null node returns early, leaving KEY and DATA_ID empty, the numbers 0 and the item
        // type at its enum default.
        if (nodeData == null)
            return;

        m_strKey = strKey;
        // The type is read as an integer and cast, so any integer in the data becomes an
        // eCommonShopTemplateType value.
        m_eItemType = (eCommonShopTemplateType)JSONDataStruct.GetDataInt(nodeData, (Enum)eCommonShopTemplateProperty.ITEM_TYPE);
        m_strDataID = JSONDataStruct.GetDataString(nodeData, (Enum)eCommonShopTemplateProperty.DATA_ID);
        m_nItemCount = JSONDataStruct.GetDataInt(nodeData, (Enum)eCommonShopTemplateProperty.ITEM_COUNT);
        m_nCostID = JSONDataStruct.GetDataInt(nodeData, (Enum)eCommonShopTemplateProperty.COST_ID);
        m_nCostCount = JSONDataStruct.GetDataInt(nodeData, (Enum)eCommonShopTemplateProperty.COST_COUNT);
    }

    private string m_strKey = string.Empty;
    private eCommonShopTemplateType m_eItemType;
    private string m_strDataID = string.Empty;
    private int m_nItemCount = 0;
    private int m_nCostID = 0;
    private int m_nCostCount = 0;

    public string KEY
    {
        get
        {
            return m_strKey;
        }
    }

    public eCommonShopTemplateType ITEM_TYPE
    {
        get
        {
            return m_eItemType;
        }
        set
        {
            m_eItemType = value;
        }
    }
    public string DATA_ID
    {
        get
        {
            return m_strDataID;
        }
        set
        {
            m_strDataID = value;
        }
    }
    public int ITEM_COUNT
    {
        get
        {
            return m_nItemCount;
        }
        set
        {
            m_nItemCount = value;
        }
    }
    public int COST_ID
    {
        get
        {
            return m_nCostID;
        }
        set
        {
            m_nCostID = value;
        }
    }
    public int COST_COUNT
    {
        get
        {
            return m_nCostCount;
        }
        set
        {
            m_nCostCount = value;
        }
    }
}
