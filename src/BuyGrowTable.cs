/*
 * Maps each grow level to the currency item ID and amount it costs. The table is filled level by
 * level through AddLevel and read back with lookups that clamp any level above the highest one
 * added.
 */
using System.Collections.Generic;

// 성장 재화 상점
// 구매 성장
public class BuyGrowTable
{
    public struct stBuyGrowData
    {
        public int m_nWealthTID;
        public int m_nWealthCount;
    }

    string m_strName;
    int m_MaxLavel;

    Dictionary<int, stBuyGrowData> m_dicGrowData = new Dictionary<int, stBuyGrowData>();

    public string NAME
    {
        get { return m_strName; }
        set { m_strName = value; }
    }

    /// <summary>
    /// The first entry for a level wins and repeats are ignored without error. m_MaxLavel tracks
    /// the highest level added, starting from 0.
    /// </summary>
    public void AddLevel(int nLevel, int nItemTID, int nItemCount)
    {
        if (m_dicGrowData.ContainsKey(nLevel))
        {
            return;
        }

        if (m_MaxLavel < nLevel)
        {
            m_MaxLavel = nLevel;
        }

        stBuyGrowData data;

        data = new stBuyGrowData();

        data.m_nWealthTID = nItemTID;
        data.m_nWealthCount = nItemCount;

        m_dicGrowData.Add(nLevel, data);
    }

    /// <summary>
    /// Example: with levels 1 to 5 added, level 9 reads level 5's entry. Level 0, a negative level
    /// or a gap in the levels returns 0. GetWealthCount clamps the same way.
    /// </summary>
    public int GetWealthTID(int nLevel)
    {
        if (nLevel > m_MaxLavel)
        {
            nLevel = m_MaxLavel;
        }

        stBuyGrowData data;

        if (false == m_dicGrowData.TryGetValue(nLevel, out data))
        {
            return 0;
        }

        return data.m_nWealthTID;
    }

    public int GetWealthCount(int nLevel)
    {
        if (nLevel > m_MaxLavel)
        {
            nLevel = m_MaxLavel;
        }

        stBuyGrowData data;

        if (false == m_dicGrowData.TryGetValue(nLevel, out data))
        {
            return 0;
        }

        return data.m_nWealthCount;
    }

    public int GetMaxLevel()
    {
        return m_MaxLavel;
    }
}
