/*
 * Stores arena icon data per tier level in a dictionary keyed by tier, and tracks the highest tier
 * level added.
 */
using UnityEngine;

using System.Collections.Generic;

using SimpleJSON;

using uLobby;

public class ArenaIconInfo
{
    public int nArenaGrade;
    public string strEmblemImage = string.Empty;
    public string strFlagImage = string.Empty;
    public string strLeague_Name = string.Empty;
    public string strLeague_Tier_Name = string.Empty;
}

public class ArenaScoreDataInfo
{
    int m_MaxTierLavel = 0;
    SortedDictionary<int, ArenaIconInfo> m_dicIconInfo = new SortedDictionary<int, ArenaIconInfo>(new sortComparer());

    public void AddTireLevel(int nTireLevel , ArenaIconInfo _IconInfo)
    {
        // Add throws on a tier level already present, so each tier can be registered only once.
        m_dicIconInfo.Add(nTireLevel, _IconInfo);

        if(nTireLevel > m_MaxTierLavel)
        {
            m_MaxTierLavel = nTireLevel;
        }
    }

    public ArenaIconInfo GetIconInfo(int nArenaGrade)
    {
        ArenaIconInfo _maindata = new ArenaIconInfo() ;
        // For a grade that is not present, TryGetValue sets the out value to null, so callers get
        // null rather than the preallocated object.
        m_dicIconInfo.TryGetValue(nArenaGrade ,out _maindata);

        return _maindata;
    }

    public int GetMaxTierLevel()
    {
        return m_MaxTierLavel;
    }
}
