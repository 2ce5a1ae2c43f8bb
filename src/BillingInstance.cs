/*
 * Stores one in-app purchase: the buyer, purchase time in ticks, store, product, cost and
 * currency. It converts to and from a JSON object keyed by UUID, PURCHASE_DATE, STORE_TYPE,
 * PRODUCT_NAME, COST and CURRENCY; USER_UUID is not among these keys. Each setter flags the record
 * as modified, which also sets FreshData, only when the stored value actually changes. USER_UUID
 * and CURRENCY accept a value only while still empty.
 */
using UnityEngine;
using System;

using SimpleJSON;

public class BillingInstance : BaseData
{
    [SerializeField]
    private string m_userUUID = string.Empty;
    [SerializeField]
    private long m_purchaseDateTick = 0;
    [SerializeField]
    private InAppPurchaseInfoDataSet.eProductMarketType m_storeType = InAppPurchaseInfoDataSet.eProductMarketType.None;
    [SerializeField]
    private string m_productName = string.Empty;
    [SerializeField]
    private long m_cost = 0;
    [SerializeField]
    private string m_currency = string.Empty;

    /// <summary>
    /// The modified flag is not serialized, so a reloaded record starts unmodified.
    /// </summary>
    [NonSerialized]
    private bool m_bModifier = false;

    //--------------------------------------------------------------------------------------------------
    public BillingInstance()
    {}
    public BillingInstance(string userUUID, long purchaseDateTick, InAppPurchaseInfoDataSet.eProductMarketType storeType, string productName, long cost, string currencyType)
    {
        USER_UUID = userUUID;
        PURCHASE_DATE_TICK = purchaseDateTick;
        STORE_TYPE = storeType;            
        PRODUCT_NAME = productName;
        COST = cost;
        CURRENCY = currencyType;
    }

    public bool GetModifier()
    {
        return m_bModifier;
    }
    /// <summary>
    /// Passing false clears only the modified flag and leaves FreshData as it was.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        if(true == bModifier)
        {
            FreshData = true;
        }
    }

    //--------------------------------------------------------------------------------------------------
    public string USER_UUID
    {
        get { return m_userUUID; }
        // Write-once: after a non-empty value is stored, later assignments, even different ones,
        // are ignored without error.
        set
        {
            if(true == string.IsNullOrEmpty(m_userUUID))
            {
                m_userUUID = value;
                SetModifier(true);
            }
        }
    }

    public long PURCHASE_DATE_TICK
    {
        get { return m_purchaseDateTick; }
        set
        {
            if (false == m_purchaseDateTick.Equals(value))
            {
                m_purchaseDateTick = value;
                SetModifier(true);
            }
        }
    }

    public InAppPurchaseInfoDataSet.eProductMarketType STORE_TYPE
    {
        get { return m_storeType; }
        set
        {
            if (false == m_storeType.Equals(value) )
            {
                m_storeType = value;
                SetModifier(true);
            }
        }
    }

    public string PRODUCT_NAME
    {
        get { return m_productName; }
        set
        {
            if (m_productName != value)
            {
                m_productName = value;
                SetModifier(true);
            }
        }
    }

    public long COST
    {
        get { return m_cost; }
        set
        {
            if(false == m_cost.Equals(value) )
            {
                m_cost = value;
                SetModifier(true);
            }
        }
    }
    public string CURRENCY
    {
        get { return m_currency; }
        set
        {
            // Write-once like USER_UUID, so a Parse into a record that already has a currency
            // keeps the old value.
            if (true == string.IsNullOrEmpty(m_currency))
            {
                m_currency = value;
                SetModifier(true);
            }
        }
    }

    //--------------------------------------------------------------------------------------------------
    public override bool Parse(string jsonData)
    {
        JSONObject dicData = JSON.Parse(jsonData) as JSONObject;

        var bResult = Parse(dicData);
        if (dicData != null)
        {
            dicData.Dispose();
        }

        return bResult;
    }

    /// <summary>
    /// Values go through the property setters, so a re-parse flags the record modified only for
    /// fields whose value changed, and write-once fields stay as they were.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
        {
            return false;
        }

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        PURCHASE_DATE_TICK = JSONDataStruct.GetDataLong(dicData, "PURCHASE_DATE");
        STORE_TYPE = (InAppPurchaseInfoDataSet.eProductMarketType)JSONDataStruct.GetDataInt(dicData, "STORE_TYPE");
        PRODUCT_NAME = JSONDataStruct.GetDataString(dicData, "PRODUCT_NAME");
        COST = JSONDataStruct.GetDataLong(dicData, "COST");
        CURRENCY = JSONDataStruct.GetDataString(dicData, "CURRENCY");

        return true;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicInstance = JSONDataStruct.MakeDictionary();

        dicInstance.Add("UUID", UUID);
        // Stored as raw DateTime ticks, the same unit GetPurchaseTotalCostByTerm compares against.
        dicInstance.Add("PURCHASE_DATE", PURCHASE_DATE_TICK);        // TICK
        dicInstance.Add("STORE_TYPE", (int)STORE_TYPE);
        dicInstance.Add("PRODUCT_NAME", PRODUCT_NAME);
        dicInstance.Add("COST", COST);
        dicInstance.Add("CURRENCY", CURRENCY);

        return dicInstance;
    }

    /// <summary>
    /// Builds the dictionary only to produce its JSON text, then disposes it.
    /// </summary>
    public override string ToString()
    {
        JSONObject dicData = ToDictionary();
        string strData = dicData.ToString();
        dicData.Dispose();

        return strData;
    }
}
