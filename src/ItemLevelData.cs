/*
 * Holds an item's level table, keyed by level in ItemLevelSortComparer order, and turns
 * accumulated experience into a level, a gold cost and progress figures. AddLevel fills the table
 * and tracks the highest-level entry, which the max-level and progress methods use. Every
 * exp-based method goes through the scan in GetItemLevelInfo, so its results depend on that
 * ordering. Lookups report missing data as -1, 0 or null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Random = UnityEngine.Random;

public class ItemLevelData
{
    private string m_strName = string.Empty;
    /// <summary>
    /// Starts as the default struct value, so GetMaxLevel reports 0 until a level is added.
    /// </summary>
    private stItemLevelInfo m_MaxLevelInfo;

    SortedDictionary<int, stItemLevelInfo> m_dicData = new SortedDictionary<int, stItemLevelInfo>(new ItemLevelSortComparer());

    public ItemLevelData()
    {
    }
    public string NAME { get { return m_strName; } set { m_strName = value; } }

        public void AddLevel(int nlevel, stItemLevelInfo data)
    {
        // Throws if the comparer treats nlevel as equal to an existing key, and in that case the
        // max is not updated.
        m_dicData.Add(nlevel, data);

        if (nlevel > m_MaxLevelInfo.m_Level)
            m_MaxLevelInfo = data;
        return;
    }


    public stItemLevelInfo? GetItemLevelInfo(long lExp)
    {
        // Returns the first entry in comparer order whose required exp is at most lExp, or null
        // when lExp is below all of them.
        foreach (var data in m_dicData)
        {

            if (lExp >= data.Value.m_Require_Exp)
                return data.Value;
        }

        return null;
    }
    public stItemLevelInfo? GetItemLevelInfoByLevel(int level)
    {
        stItemLevelInfo data;
        if (false == m_dicData.TryGetValue(level, out data))
        {
            return null;
        }
        return data;
    }
    public int GetLevel(long lExp)
    {
        var iLevelInfo = GetItemLevelInfo(lExp);

        if (null == iLevelInfo)
            return -1;

        int nLevel = iLevelInfo.Value.m_Level;
        return nLevel;
    }
    public int GetRequireGoldCostByLevel(int nLevel)
    {
        int iGoldcost = -1;
        stItemLevelInfo data;
        if (false == m_dicData.TryGetValue(nLevel, out data))
        {
            return -1;
        }
        iGoldcost = data.m_Require_Gold_Cost;

        return iGoldcost;
    }
    public int GetRequireGoldCostByExp(long lExp)
    {
        var iLevelInfo = GetItemLevelInfo(lExp);

        if (null == iLevelInfo)
            return -1;

        var gold = iLevelInfo.Value.m_Require_Gold_Cost;

        return gold;
    }
    public long GetRequireExpByLevel(int nLevel)
    {
        long iExp = -1;
        stItemLevelInfo data;
        if (false == m_dicData.TryGetValue(nLevel, out data))
        {
            return -1;
        }
        iExp = data.m_Require_Exp;

        return iExp;
    }
    public long GetRequireExpByExp(long lExp)
    {
        var iLevelInfo = GetItemLevelInfo(lExp);

        if (null == iLevelInfo)
            return -1;

        var exp = iLevelInfo.Value.m_Require_Exp;

        return exp;
    }
    public int GetSimulateLevel(long lExp, long lAddExp)
    {
        var lSimulateExp = (lExp + lAddExp);
        var iIndex = GetLevel(lSimulateExp);

        return iIndex;
    }

    /// <summary>
    /// Example: level 2 requires 100 and level 3 requires 250; at 180 exp this returns 250 - 180 =
    /// 70. With no next level the lookup yields -1, so the result is -1 - lExp.
    /// </summary>
    public long GetRemainExp(long lExp)
    {
        var iIndex = GetLevel(lExp);
        var iLevelInfo = GetRequireExpByLevel(iIndex + 1);

        return (iLevelInfo - lExp);
    }

    public float GetRemainExptoPercent(long lExp)
    {
        var remainexp = GetRemainExp(lExp);

        var level = GetLevel(lExp);

        var nextleveltotal = GetNextLevelRestExpByLevel(level);
        if (nextleveltotal == 0)
        {
            return -1;
        }
        // Continuing that example, the span is 250 - 100 = 150, giving (150 - 70) / 150 ≈ 0.53. A
        // zero span, at max level or for an unknown level, returns -1.
        var exp = ((float)nextleveltotal - (float)remainexp)/ nextleveltotal;

        return exp;
    }

    public long GetNextLevelRestExpByLevel(int nLevel)
    {

        if(IsMaxLevel(nLevel))
        {
            return 0;
        }

        var curlv = GetItemLevelInfoByLevel(nLevel);
        var nextlv = GetItemLevelInfoByLevel(nLevel+1);

        if (null == curlv || null == nextlv)
            return 0;

        var nextTotalExp = nextlv.Value.m_Require_Exp;
        var currentExp = curlv.Value.m_Require_Exp;

        return (nextTotalExp - currentExp);
    }

    public long GetRemaintoMaxLevelExp()
    {
        // Returns the total exp required for the max level, not the amount still missing.
        var exp = m_MaxLevelInfo.m_Require_Exp;

        return (exp);
    }
    
    public bool IsMaxLevel(int nLevel)
    {
        if (m_MaxLevelInfo.m_Level == nLevel)
        {
            return true;
        }

        return false;
    }
    public bool IsMaxLevelbyExp(long lExp)
    {
        int nLevel = GetLevel(lExp);

        return IsMaxLevel(nLevel);
    }
    public int GetMaxLevel()
    {
        int iLevel = 0;
        if (m_MaxLevelInfo.m_Level != 0)
        {
            iLevel = m_MaxLevelInfo.m_Level;
        }

        return iLevel;
    }
}
