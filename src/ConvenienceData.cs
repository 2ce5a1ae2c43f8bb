/*
 * Keeps lists of convenience objects grouped under a string key. Callers add entries with
 * AddConvenience or the red point helpers, and UpdateData later calls UpdateConvenience on each
 * entry of one group in insertion order. A group's list is created on its first add and dropped
 * when it empties or is cleared, so unknown keys make lookups and updates do nothing.
 */
using System.Collections.Generic;

/// <summary>
/// Base for every stored entry; KEY tells entries within one group apart and is what GetRedPoint
/// matches on.
/// </summary>
public abstract class BaseConvenience
{
    string m_strKey = string.Empty;
    public string KEY { get { return m_strKey; } set { m_strKey = value; } }

    public abstract void UpdateConvenience();
}

public class ConvenienceManager : BaseManager<ConvenienceManager>
{
    /// <summary>
    /// A key is present only while it has a list, since RemoveConvenience deletes lists that become
    /// empty.
    /// </summary>
    Dictionary<string, List<BaseConvenience>> m_dicData = new Dictionary<string, List<BaseConvenience>>();

    public ConvenienceManager()
    {
    }

    public void UpdateData(string strTargetKey)
    {
        if (!m_dicData.ContainsKey(strTargetKey))
            return;

        List<BaseConvenience> listBaseConvenience = m_dicData[strTargetKey];
        if (listBaseConvenience == null)
            return;

        for (int i = 0; i < listBaseConvenience.Count; i++)
        {
            listBaseConvenience[i].UpdateConvenience();
        }
    }

    public RedPointConvenience CreateRedPoint(string strTargetKey, eRedPointType redPointType)
    {
        RedPointConvenience info = AddConvenience(strTargetKey, eConvenienceType.RED_POINT) as RedPointConvenience;
        if(info != null)
        {
            info.RED_POINT_TYPE = redPointType;
        }

        return info;
    }

    public BaseConvenience AddConvenience(string strTargetKey, eConvenienceType convenienceType)
    {
        List<BaseConvenience> listBaseConvenience = null;
        if (false == m_dicData.ContainsKey(strTargetKey))
        {
            listBaseConvenience = new List<BaseConvenience>();
            m_dicData.Add(strTargetKey, listBaseConvenience);
        }
        else
            listBaseConvenience = m_dicData[strTargetKey];

        BaseConvenience newConvenience = _CreateConvenience(convenienceType);
        listBaseConvenience.Add(newConvenience);

        return newConvenience;
    }
    /// <summary>
    /// Removes the first matching entry, and when the list is left empty the group key is dropped,
    /// so a later add starts a fresh list.
    /// </summary>
    public void RemoveConvenience(string strTargetKey, BaseConvenience deleteConvenience)
    {
        List<BaseConvenience> listBaseConvenience = null;
        if (false == m_dicData.TryGetValue(strTargetKey, out listBaseConvenience))
            return;

        listBaseConvenience.Remove(deleteConvenience);

        if (listBaseConvenience.Count == 0)
            m_dicData.Remove(strTargetKey);
    }
    public void ClearConvenience(string strTargetKey)
    {
        if (m_dicData.ContainsKey(strTargetKey))
            m_dicData.Remove(strTargetKey);
    }

    /// <summary>
    /// Only RED_POINT is handled; any other type returns null, which AddConvenience still appends
    /// to the group.
    /// </summary>
    BaseConvenience _CreateConvenience(eConvenienceType convenienceType)
    {
        BaseConvenience convenience = null;
        switch (convenienceType)
        {
            case eConvenienceType.RED_POINT:
                convenience = new RedPointConvenience();
                break;
        }
        return convenience;
    }

    #region RedPoint
    public RedPointConvenience GetRedPoint(string _RedPointGroup, string _RedPointKey)
    {
        if (m_dicData.ContainsKey(_RedPointGroup))
        {
            for (int i = 0; i < m_dicData[_RedPointGroup].Count; ++i)
            {
                // Entries may be null, since AddConvenience stores whatever the factory returns.
                if (m_dicData[_RedPointGroup][i] == null)
                    continue;

                if (m_dicData[_RedPointGroup][i].KEY.Equals(_RedPointKey))
                    return m_dicData[_RedPointGroup][i] as RedPointConvenience;
            }
        }

        return null;
    }

    /// <summary>
    /// The ref argument acts as a caller-held cache: if already set nothing is looked up, otherwise
    /// it is found by key in the group or created with that key, so repeat calls reuse one entry.
    /// </summary>
    public RedPointConvenience GetOrCreateRedPoint(ref RedPointConvenience _convenience, string _RedPointGroup, string _RedPointKey, eRedPointType _PointType)
    {
        if(_convenience == null)
        {
            _convenience = GetRedPoint(_RedPointGroup, _RedPointKey);
            if(_convenience == null)
            {
                _convenience = CreateRedPoint(_RedPointGroup, _PointType);
                _convenience.KEY = _RedPointKey;
            }
        }

        return _convenience;
    }
    #endregion
}
