/*
 * Keeps the player's timed boosters in a dictionary keyed by booster type, so each type has at
 * most one entry. Adding a booster either starts that entry's timer, extends a timer that is still
 * running, or restarts one that has run out. Removing a booster does not delete its entry: AddTime
 * is set to 0 to mark it inactive, and its type is queued in a delete list. Callers poll
 * CheckAndUpdate to expire finished boosters, read GetDeletedBoosters, and then clear that list
 * with CompleteDeletedBoosters. GetBoosterEffect reads the effect of active boosters for a
 * category and stage type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BoosterInstance : BaseInstanceManager
{
    /// <summary>
    /// Entries keyed by BoosterType stay in the dictionary after removal; an AddTime of 0 marks
    /// them inactive, and every active-only query skips them.
    /// </summary>
    [SerializeField]
    private Dictionary<string, BoosterInstanceData> m_dicBoosterByTypeName = new Dictionary<string, BoosterInstanceData>();
    /// <summary>
    /// Types of removed boosters wait here until a caller reads them with GetDeletedBoosters and
    /// empties the list with CompleteDeletedBoosters.
    /// </summary>
    [System.NonSerialized]
    private List<string> m_listDeleteBooster = new List<string>();

    public override eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.BOOSTER; }
    }

    public Dictionary<string, BoosterInstanceData> DicBooster
    {
        get { return m_dicBoosterByTypeName; }
    }

    /// <summary>
    /// ClearData sets the field to null, so all access goes through this getter, which recreates an
    /// empty list on demand.
    /// </summary>
    private List<string> ListDeleteBooster
    {
        get
        {
            if (m_listDeleteBooster == null)
            {
                m_listDeleteBooster = new List<string>();
            }
            return m_listDeleteBooster;
        }
    }


    /// <summary>
    /// Each entry clears its own data first, and then the dictionary and the delete list are
    /// emptied and their references dropped.
    /// </summary>
    public override void ClearData()
    {
        if (m_dicBoosterByTypeName != null)
        {
            var eEnum = m_dicBoosterByTypeName.GetEnumerator();
            while (eEnum.MoveNext())
            {
                eEnum.Current.Value.ClearData();
            }
            m_dicBoosterByTypeName.Clear();
            m_dicBoosterByTypeName = null;
        }

        if (m_listDeleteBooster != null)
        {
            m_listDeleteBooster.Clear();
            m_listDeleteBooster = null;
        }
    }

    /// <summary>
    /// The instance built from the template ID goes through CheckAndChangeBooster's timing rules;
    /// the result is false when it comes back null or lacks a template or type.
    /// </summary>
    public bool AddBooster(string strTemplateID)
    {
        var newBoosterInstanceData = BoosterManager.Instance.CreateBoosterITem(strTemplateID);
        return CheckAndChangeBooster(newBoosterInstanceData);
    }

    /// <summary>
    /// Stores the given data as it is under its type, replacing any existing entry, with no timing,
    /// no category check and no CHANGE_DATA flag; it returns true in every case.
    /// </summary>
    public bool AddBooster(BoosterInstanceData boosterInstanceData)
    {
        if (!m_dicBoosterByTypeName.ContainsKey(boosterInstanceData.BoosterType))
        {
            m_dicBoosterByTypeName.Add(boosterInstanceData.BoosterType, boosterInstanceData);
        }
        else
        {
            m_dicBoosterByTypeName[boosterInstanceData.BoosterType] = boosterInstanceData;
        }


        return true;
    }

    /// <summary>
    /// The duration is the template's BoosterTime in minutes, converted to ticks. For example, with
    /// BoosterTime 30 and an entry of the same type that started 10 minutes ago with 30 minutes,
    /// the entry is still running, so AddTime grows to 60 minutes and it ends 50 minutes from now.
    /// If that entry had ended or been deactivated (AddTime 0), it restarts now with 30 minutes.
    /// When an entry exists, the existing object is updated and the new one is not stored.
    /// </summary>
    private bool CheckAndChangeBooster(BoosterInstanceData boosterInstanceData)
    {
        if (boosterInstanceData == null)
            return false;

        if (boosterInstanceData.BoosterTemplate == null || string.IsNullOrEmpty(boosterInstanceData.BoosterType))
            return false;

        // Before any timing is applied, an active booster in the same category with a different
        // effect is deactivated; the result of that check is ignored.
        if (CheckOverLapTypeAndDelete(boosterInstanceData.BoosterTemplate)) { }

        // 기 존재 유무
        if (m_dicBoosterByTypeName.ContainsKey(boosterInstanceData.BoosterType))
        {
            var existBoosterData = m_dicBoosterByTypeName[boosterInstanceData.BoosterType];
            var timespan = System.TimeSpan.FromMinutes(boosterInstanceData.BoosterTemplate.BoosterTime);

            // The entry is still running while its end tick (start plus added time) lies in the
            // future.
            if (System.DateTime.Now.Ticks < (existBoosterData.StartTime + existBoosterData.AddTime))
            {
                existBoosterData.AddTime += timespan.Ticks;
            }
            else
            {
                existBoosterData.StartTime = System.DateTime.Now.Ticks;
                existBoosterData.AddTime = timespan.Ticks;
            }
        }
        else
        {
            System.TimeSpan timespan = System.TimeSpan.FromMinutes(boosterInstanceData.BoosterTemplate.BoosterTime);
            boosterInstanceData.StartTime = System.DateTime.Now.Ticks;
            boosterInstanceData.AddTime = timespan.Ticks;
            m_dicBoosterByTypeName.Add(boosterInstanceData.BoosterType, boosterInstanceData);
        }

        CHANGE_DATA = true;
        return true;
    }

    /// <summary>
    /// Looks only at active entries that have a template. The first one with the same CATEGORY but
    /// a different BoosterEffect is deactivated, and the scan stops there; a same-category entry
    /// with an equal effect is left as it is.
    /// </summary>
    private bool CheckOverLapTypeAndDelete(BoosterTemplate _boosterTemplate)
    {
        if (_boosterTemplate == null)
            return false;

        foreach (var bsItem in m_dicBoosterByTypeName)
        {
            if (bsItem.Value == null)
                continue;

            if (bsItem.Value.BoosterTemplate == null)
                continue;

            if (bsItem.Value.AddTime == 0)
                continue;

            if (bsItem.Value.BoosterTemplate.CATEGORY == _boosterTemplate.CATEGORY &&
                bsItem.Value.BoosterTemplate.BoosterEffect != _boosterTemplate.BoosterEffect)
            {
                return _RemoveBooster(bsItem.Value);
            }
        }


        return false;
    }

    /// <summary>
    /// Removes the booster only once its end tick has passed. Unlike CheckRemoveBooster, it does
    /// not look at whether the entry is already inactive.
    /// </summary>
    public bool CheckAndRemoveBooster(BoosterInstanceData boosterInstanceData)
    {
        if (boosterInstanceData == null)
            return false;
        if ((boosterInstanceData.StartTime + boosterInstanceData.AddTime) > System.DateTime.Now.Ticks)
            return false;

        return _RemoveBooster(boosterInstanceData);
    }

    /// <summary>
    /// Acts on the entry stored under instanceData's type, which can be a different object from
    /// instanceData. It returns false for null or for an unknown type; otherwise it sets AddTime to
    /// 0, records the type and flags the data as changed.
    /// </summary>
    private bool _RemoveBooster(BoosterInstanceData instanceData)
    {
        if (instanceData == null)
            return false;

        if (!m_dicBoosterByTypeName.ContainsKey(instanceData.BoosterType))
            return false;

        m_dicBoosterByTypeName[instanceData.BoosterType].AddTime = 0;

        _AddDeleteData(instanceData.BoosterType, true);

        CHANGE_DATA = true;
        return true;
    }

    /// <summary>
    /// Deactivates the booster regardless of how much time it has left.
    /// </summary>
    public bool RemoveBooster(string strTypeName)
    {
        if (!m_dicBoosterByTypeName.ContainsKey(strTypeName))
            return false;

        return _RemoveBooster(m_dicBoosterByTypeName[strTypeName]);
    }

    /// <summary>
    /// Does the same as RemoveBooster: it looks the entry up by type and deactivates it whatever
    /// time remains.
    /// </summary>
    public bool RemoveForce(string strTypeName)
    {
        if (!m_dicBoosterByTypeName.ContainsKey(strTypeName))
            return false;

        return _RemoveBooster(m_dicBoosterByTypeName[strTypeName]);
    }

    /// <summary>
    /// True only when the timer has ended and the entry is still active. For example, start 1000,
    /// AddTime 500 and now 1600 gives an end of 1500, which is not after 1600, and AddTime is not
    /// 0, so the result is true. An AddTime of 0 is rejected so that entries already deactivated
    /// are not reported again.
    /// </summary>
    public bool CheckRemoveBooster(BoosterInstanceData boosterInstanceData)
    {
        if (boosterInstanceData == null)
            return false;

        if ((boosterInstanceData.StartTime + boosterInstanceData.AddTime) > System.DateTime.Now.Ticks)
        {
            return false;
        }

        if (boosterInstanceData.AddTime == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reports whether at least one entry is due for removal; it changes nothing.
    /// </summary>
    public bool CheckDeletData()
    {
        foreach (KeyValuePair<string, BoosterInstanceData> boosterItem in m_dicBoosterByTypeName)
        {
            if (boosterItem.Value == null)
                continue;

            //지워야 하는 data
            if (CheckRemoveBooster(boosterItem.Value))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Works in two passes: due types are first collected into the delete list, and then every type
    /// in that list is removed. This includes types queued by earlier calls that have not been
    /// completed yet. The result is that of the last RemoveBooster call, or false when the list is
    /// empty.
    /// </summary>
    public bool CheckAndUpdate()
    {
        bool bSuccess = false;
        foreach (KeyValuePair<string, BoosterInstanceData> boosterItem in m_dicBoosterByTypeName)
        {
            if (boosterItem.Value == null)
                continue;

            if (CheckRemoveBooster(boosterItem.Value))
            {
                //지워야 하는 data
                if (!ListDeleteBooster.Contains(boosterItem.Value.BoosterType))
                    ListDeleteBooster.Add(boosterItem.Value.BoosterType);
            }
        }

        for (int iii = 0; iii < ListDeleteBooster.Count; ++iii)
        {
            if (ListDeleteBooster[iii] == null)
                continue;

            bSuccess = RemoveBooster(ListDeleteBooster[iii]);
        }

        return bSuccess;
    }

    /// <summary>
    /// A lazy iterator that yields entries whose modifier flag is set, evaluated while the caller
    /// enumerates it.
    /// </summary>
    public IEnumerable<BoosterInstanceData> GetModifiedBoosters()
    {
        foreach (var pair in m_dicBoosterByTypeName)
        {
            if (pair.Value.IsModifier())
                yield return pair.Value;
        }
    }

    /// <summary>
    /// Only the flags on the items change, not the dictionary, so the lazy enumeration over it can
    /// continue while the flags are cleared.
    /// </summary>
    public void CompleteModifiedItems()
    {
        foreach (var item in GetModifiedBoosters())
        {
            if (item != null)
                item.SetModifier(false);
        }
    }

    /// <summary>
    /// Returns null for a null or empty name and for an unknown type.
    /// </summary>
    public BoosterInstanceData GetBoosterInstanceData(string strTypeName)
    {
        if (string.IsNullOrEmpty(strTypeName)) return null;

        BoosterInstanceData retBoosterInstanceData = null;
        m_dicBoosterByTypeName.TryGetValue(strTypeName, out retBoosterInstanceData);
        return retBoosterInstanceData;
    }

    /// <summary>
    /// Returns the live list itself, so later removals and CompleteDeletedBoosters show up in
    /// whatever the caller holds.
    /// </summary>
    public List<string> GetDeletedBoosters()
    {
        return ListDeleteBooster;
    }

    public void CompleteDeletedBoosters()
    {
        ListDeleteBooster.Clear();
    }


    /// <summary>
    /// Builds a new list of every non-null entry, inactive ones included.
    /// </summary>
    public List<BoosterInstanceData> GetBoosterItemAll()
    {
        List<BoosterInstanceData> getListBooster = new List<BoosterInstanceData>();

        foreach (KeyValuePair<string, BoosterInstanceData> pair in m_dicBoosterByTypeName)
        {
            if (pair.Value == null)
                continue;

            getListBooster.Add(pair.Value);
        }

        return getListBooster;
    }

    #region stage effect 관련 함수
    /// <summary>
    /// Matching effects are not added together: each matching active entry overwrites the ratio, so
    /// the last match in dictionary order wins, and the result is 0 when nothing matches.
    /// </summary>
    public float GetBoosterEffect(eBoosterCategory ncategory, int stageType)
    {
        float ratio = 0.0f;
        foreach (KeyValuePair<string, BoosterInstanceData> pair in m_dicBoosterByTypeName)
        {
            if (pair.Value == null)
                continue;

            if (pair.Value.BoosterTemplate == null)
                continue;

            if (pair.Value.AddTime == 0)
                continue;

            if (pair.Value.BoosterTemplate.ListBoosterStageType.Contains(stageType) == false)
                continue;

            // The template stores its category as an int, so the enum is cast to compare.
            if (pair.Value.BoosterTemplate.CATEGORY != (int)ncategory)
                continue;

            ratio = pair.Value.BoosterTemplate.BoosterEffect;
        }

        return ratio;
    }
    #endregion

    public override string ToString()
    {
        return string.Empty;
    }

    void StartBooster(BoosterInstanceData _booster)
    {
    }


    void EndBooster(BoosterInstanceData _booster)
    {
    }


    /// <summary>
    /// True while removed types are queued and not yet cleared by CompleteDeletedBoosters.
    /// </summary>
    public bool IsDeletedBoosterExists()
    {
        return ListDeleteBooster.Count > 0;
    }
}
