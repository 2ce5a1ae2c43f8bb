/*
 * Stores a probability value per drop item level and reads it back by level, giving zero for
 * levels never added.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropItemLevelData
{
    Dictionary<int, int> m_dicDropItemLevelProbabilityInfo = new Dictionary<int, int>();

    public DropItemLevelData()
    {
    }
    public void AddData(int nLevel, int _probabilityInfo)
    {
        // A repeated level keeps its first probability.
        if (false == m_dicDropItemLevelProbabilityInfo.ContainsKey(nLevel))
        {
            m_dicDropItemLevelProbabilityInfo.Add(nLevel, _probabilityInfo);
        }
    }
    /// <summary>
    /// Returns the number of stored levels, not the largest level key.
    /// </summary>
    public int GetMaxLevelCount()
    {
        return m_dicDropItemLevelProbabilityInfo.Count;
    }
    public int GetProbability(int nLevel)
    {

        if (false == m_dicDropItemLevelProbabilityInfo.ContainsKey(nLevel))
        {
            return 0;
        }
        return m_dicDropItemLevelProbabilityInfo[nLevel];
    }
}
