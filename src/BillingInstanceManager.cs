/*
 * Keeps a list of purchase records with no repeated reference or UUID, totals their costs overall
 * or for a time window, and serializes the list under "BILL_LIST".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SimpleJSON;

[System.Serializable]
public class BillingInstanceManager : BaseInstanceManager
{
    [SerializeField]
    private List<BillingInstance>   m_listBilling = new List<BillingInstance>();
    

    //--------------------------------------------------------------------------------------------------
    public override eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.BILLING;}
    }

    public List<BillingInstance> BILLING_LIST
    {
        get { return m_listBilling; }
    }

    /// <summary>
    /// Rejects null, an instance already in the list and any instance whose UUID matches one
    /// already listed. An empty UUID never counts as a match, so such records are not deduplicated
    /// by UUID.
    /// </summary>
    public void AddBillInstance(BillingInstance instance)
    {
        if (null == instance)
        {
            return;
        }

        if (true == m_listBilling.Contains(instance))
        {
            return;
        }

        if(null != GetBillInstance(instance.UUID))
        {
            return;
        }

        m_listBilling.Add(instance);
    }

    /// <summary>
    /// A linear scan that returns the first record whose UUID matches, or null for an empty uuid or
    /// no match.
    /// </summary>
    public BillingInstance GetBillInstance(string uuid)
    {
        if( true == string.IsNullOrEmpty(uuid))
        {
            return null;
        }

        BillingInstance futureBillingInstance = null;

        foreach (BillingInstance billing in m_listBilling)
        {
            if(billing.UUID == uuid)
            {
                futureBillingInstance = billing;
                break;
            }
        }

        return futureBillingInstance;
    }

    public long GetPurchaseTotalCost()
    {
        long totalCost = 0;

        foreach (BillingInstance billing in m_listBilling)
        {
            totalCost += billing.COST;
        }

        return totalCost;
    }

    /// <summary>
    /// Returns 0 unless the current local time lies strictly between the two bounds. Inside the
    /// window, a purchase counts if its ticks fall within the bounds, ends included.
    /// </summary>
    public long GetPurchaseTotalCostByTerm(long startTimeTicks, long endTimeTicks)
    {
        long totalCost = 0;

        if(startTimeTicks < DateTime.Now.Ticks && DateTime.Now.Ticks < endTimeTicks)
        {
            foreach (BillingInstance billing in m_listBilling)
            {
                if (startTimeTicks <= billing.PURCHASE_DATE_TICK && billing.PURCHASE_DATE_TICK <= endTimeTicks)
                {
                    totalCost += billing.COST;
                }
            }
        }
        return totalCost;
    }

    //--------------------------------------------------------------------------------------------------
    public JSONObject ToDictionary()
    {
        JSONObject dicInstance = JSONDataStruct.MakeDictionary();

        JSONArray listBilling = JSONDataStruct.MakeArray();

        foreach (BillingInstance billing in m_listBilling)
        {
            if (billing == null)
            {
                continue;
            }

            listBilling.Add(billing.ToDictionary());
        }
        dicInstance.Add("BILL_LIST", listBilling);

        return dicInstance;
    }
}
