/*
 * Keeps a secret shop's state as a list of slots, each holding one item package picked for its
 * slot number. MakeNewInstance sizes the list to the configured slot count and fills each slot,
 * sharing one ban list so a package id picked for one slot is excluded from later slots. Buy draws
 * a weighted random unsold slot, marks it sold and raises the buy count, which GetCurrentCost uses
 * for pricing. ToDictionary and Parse round-trip the state as JSON, and Parse places each slot by
 * its SLOT_NUM rather than by array position.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;

public class SecretShopInstance
{
    private List<SecretShopInstanceData> m_SlotData;
    private int m_BuyCount;
    /// <summary>
    /// A value of -1 means no recent purchase; MakeNewInstance and ResetRecentBuy restore it.
    /// </summary>
    private int m_RecentlyBought = -1;
    public List<SecretShopInstanceData> SlotData
    {
        get { return m_SlotData; }
    }
    public int BuyCount
    { 
        get { return m_BuyCount; }
    }
    /// <summary>
    /// Computed from the buy count, not from the slots' IsSold flags, so it depends on BuyCount
    /// matching the number of sold slots.
    /// </summary>
    public int RemainSlot
    {
        get
        {
            if(m_SlotData == null)
            {
                return 0;
            }
            return m_SlotData.Count - m_BuyCount;
        }
    }
    public int RecentBuy
    {
        get { return m_RecentlyBought; }
    }
    public void ResetRecentBuy()
    {
        m_RecentlyBought = -1;
    }
    public JSONObject ToDictionary()
    {
        JSONObject dicResult = JSONDataStruct.MakeDictionary();
        dicResult["BUY_COUNT"] = m_BuyCount;
        if (m_SlotData != null)
        {
            JSONArray arrSlotData = JSONDataStruct.MakeArray();
            for(int i=0; i<m_SlotData.Count; ++i)
            {
                // Null slots are written as null entries, so array positions still line up with
                // list indexes.
                JSONObject dicSlotData = null;
                if(m_SlotData[i] != null)
                    dicSlotData = m_SlotData[i].ToDictionary();
                arrSlotData.Add(dicSlotData);
            }
            dicResult["ARR_SLOT"] = arrSlotData;
        }
        dicResult["RECENT_BUY"] = m_RecentlyBought;
        return dicResult;
    }
    public bool Parse(JSONObject dicData)
    {
        // Clearing first means a null input leaves m_SlotData null, giving RemainSlot 0 and making
        // Buy return false.
        ClearData();
        if (dicData == null)
            return false;
        m_BuyCount = JSONDataStruct.GetDataInt(dicData, "BUY_COUNT");
        m_RecentlyBought = JSONDataStruct.GetDataInt(dicData, "RECENT_BUY");
        m_SlotData = new List<SecretShopInstanceData>();
        if (JSONDataStruct.ContainsKey(dicData, "ARR_SLOT"))
        {
            JSONArray arrSlotData = JSONDataStruct.GetDataObject(dicData, "ARR_SLOT") as JSONArray;
            if (arrSlotData != null)
            {
                for(int i=0; i<arrSlotData.Count; ++i)
                {
                    // Placeholders are created first so entries can be stored by SLOT_NUM in any
                    // order; a slot with no entry stays a default object.
                    m_SlotData.Add(new SecretShopInstanceData());
                }
                int iSlotNum = 0;
                SecretShopInstanceData cSlotData = null;
                for (int i = 0; i < arrSlotData.Count; ++i)
                {
                    JSONObject dicSlotData = null;
                    if (arrSlotData[i] != null)
                        dicSlotData = arrSlotData[i] as JSONObject;
                    iSlotNum = JSONDataStruct.GetDataInt(dicSlotData, "SLOT_NUM");
                    // Entries whose slot number is past the end of the list are dropped.
                    if (iSlotNum >= m_SlotData.Count)
                        continue;
                    cSlotData = m_SlotData[iSlotNum];
                    if (cSlotData.Parse(dicSlotData) == false)
                        continue;
                }
            }
        }
        return true;
    }
    public bool Buy(out SecretShopInstanceData slotData)
    {
        slotData = null;
        if (m_SlotData == null)
            return false;
        if(RemainSlot <= 0)
        {
            return false;
        }
        // Weighted pick, for example with unsold weights 3 and 5: total is 8 and randsel falls in
        // 0..8, since the int Range upper bound is exclusive. A randsel of 0..3 stops at the first
        // slot and 4..8 at the second.
        int totalWeight = 0;
        for(int i=0; i<m_SlotData.Count; ++i)
        {
            if (m_SlotData[i].IsSold == true)
                continue;
            totalWeight += BaseManager<ShopDataManager>.Instance.SecretShopSettings.GetSlotWeight(m_SlotData[i].SlotNum);
        }
        int randsel = UnityEngine.Random.Range(0, totalWeight + 1);
        int i_int = 0;
        int accum = 0;
        for (i_int = 0; i_int < m_SlotData.Count; ++i_int)
        {
            if (m_SlotData[i_int].IsSold == true)
                continue;
            accum += BaseManager<ShopDataManager>.Instance.SecretShopSettings.GetSlotWeight(m_SlotData[i_int].SlotNum);
            if(accum >= randsel)
                break;
        }
        // If the accumulation never reaches randsel, the index is clamped to the last slot so it
        // stays in range.
        if(i_int >= m_SlotData.Count)
        {
            i_int = m_SlotData.Count - 1;
        }
        // Stores the list index, which matches the slot number when the slots were built by
        // MakeNewInstance.
        m_RecentlyBought = i_int;
        m_SlotData[i_int].SetSold();
        ++m_BuyCount;
        slotData = m_SlotData[i_int];
        return true;
    }
    public int GetCurrentCost()
    {
        return BaseManager<ShopDataManager>.Instance.SecretShopSettings.GetCost(m_BuyCount);
    }
    /// <summary>
    /// Reuses the existing list, growing or shrinking it to the configured count before refilling
    /// every slot.
    /// </summary>
    public void MakeNewInstance(int[] arrClass)
    {
        if (m_SlotData == null)
            m_SlotData = new List<SecretShopInstanceData>();
        m_BuyCount = 0;
        m_RecentlyBought = -1;
        // The ban list is taken from a pool and held only for the duration of this using block.
        using(ContainerObject<List<int>> c = RecycledObjectPool.GetContainer<List<int>>())
        {
            var banList = (List<int>)c;
            int before = BaseManager<ShopDataManager>.Instance.SecretShopSettings.GetSlotCount();
            int pack = m_SlotData.Count; int sum = BaseManager<ShopDataManager>.Instance.SecretShopSettings.GetSlotCount() - m_SlotData.Count;
            if (sum > 0)
            {
                for (int i = 0; i < sum; ++i)
                {
                    m_SlotData.Add(new SecretShopInstanceData());
                }
            }
            else
            {
                // Shrink example: 5 slots with a configured count of 3 gives sum -2, and the loop
                // removes indexes 4 then 3, clearing each one before removal.
                for (int i = pack; i > before; --i)
                {
                    if (m_SlotData[i - 1] != null)
                    {
                        m_SlotData[i - 1].ClearData();
                    }
                    m_SlotData.RemoveAt(i - 1);
                }
            }
            for (int i = 0; i < m_SlotData.Count; ++i)
            {
                DebugCustom.Log("make slot data : " + i, DebugColor.brown);
                if (m_SlotData[i] != null)
                {
                    // The list index is used as the slot number, and each call appends its chosen
                    // package id to banList.
                    m_SlotData[i].SetNewData(i, arrClass, banList);
                    for(int j=0; j<banList.Count; ++j)
                    {
                        DebugCustom.Log(banList[j].ToString(), DebugColor.yellow);
                    }
                }
            }
        }
    }
    public void ClearData()
    {
        if(m_SlotData != null)
        {
            for(int i=0; i<m_SlotData.Count; ++i)
            {
                m_SlotData[i].ClearData();
            }
            m_SlotData.Clear();
        }
        // After clearing, the list is null until Parse or MakeNewInstance runs again.
        m_SlotData = null;
    }
}
/// <summary>
/// Holds one slot: its number, the package chosen for it, and whether it has been bought.
/// </summary>
public class SecretShopInstanceData
{
    private int m_SlotNum;
    private ItemPackageInstance m_SelectedPack;
    private bool m_IsSold;
    public int SlotNum
    {
        get { return m_SlotNum; }
    }
    public ItemPackageInstance SelectedPack
    {
        get { return m_SelectedPack; }
    }
    public bool IsSold
    {
        get { return m_IsSold; }
    }
    public void ClearData()
    {
        if(m_SelectedPack != null)
        {
            m_SelectedPack.ClearData();
        }
        m_SelectedPack = null;
        m_IsSold = false;
    }
    public void SetNewData(int slotNum, int[] arrClass, List<int> banList)
    {
        // Clearing first means that if no package is found, the slot ends with a null SelectedPack
        // and is marked unsold.
        ClearData();
        m_SlotNum = slotNum;
        string itemPackageID = BaseManager<ShopDataManager>.Instance.SecretShopSettings.GetSlotPackage(slotNum);
        // Requests a single package from the slot's configured package id for the given classes,
        // excluding the ids in banList.
        List<ItemPackageInstance> selectedPack = BaseManager<ItemPackageManager>.Instance.GetPackageItem(itemPackageID, arrClass, 1, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, banList);
        if (selectedPack == null || selectedPack.Count < 1)
            return;
        m_SelectedPack = selectedPack[0];
        banList.Add(m_SelectedPack.DATA_ID_INT);
    }
    public void SetSold()
    {
        m_IsSold = true;
    }
    public JSONObject ToDictionary()
    {
        JSONObject dicResult = JSONDataStruct.MakeDictionary();
        dicResult["SLOT_NUM"] = m_SlotNum;
        dicResult["IS_SOLD"] = m_IsSold;
        if(m_SelectedPack != null)
        {
            dicResult["ITEM_DATA"] = m_SelectedPack.ToDictionary();
        }
        return dicResult;
    }
    public bool Parse(JSONObject dicTemp)
    {
        if (dicTemp == null)
            return false;
        // If ITEM_DATA is absent, any existing pack is kept unchanged; if present, the existing
        // pack object is reused or a new one is created.
        if (JSONDataStruct.ContainsKey(dicTemp, "ITEM_DATA") == true)
        {
            if (m_SelectedPack == null)
                m_SelectedPack = new ItemPackageInstance();
            JSONObject dicItemData = JSONDataStruct.GetDataObject(dicTemp, "ITEM_DATA") as JSONObject;
            if (m_SelectedPack.Parse(dicItemData) == false)
                return false;
        }
        m_SlotNum = JSONDataStruct.GetDataInt(dicTemp, "SLOT_NUM");
        m_IsSold = JSONDataStruct.GetDataBool(dicTemp, "IS_SOLD");
        return true;
    }
}
