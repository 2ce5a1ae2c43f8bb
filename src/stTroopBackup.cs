/*
 * Takes a snapshot of a character: level, experience, rank, awakening rank, copies of its enhance
 * group lists, the user's current counts of drink items and of the items its enhance templates
 * require, and a CharacterFactorTable built from those values. All work happens in the constructor
 * and the properties only read. The lists and dictionary are returned as the same objects the
 * snapshot holds, so a caller that changes them changes the snapshot.
 */
using System.Collections.Generic;

public class stTroopBackup
{
    private int m_nRank = 0;
    private int m_nAwakeningRank = 0;
    private int m_nlvl = 0;
    private long m_lExp = 0;
    /// <summary>
    /// New list objects, so later adds or removals on the character's own group lists don't reach
    /// the snapshot.
    /// </summary>
    private List<stEnhanceLevelGroup> m_groupList = new List<stEnhanceLevelGroup>();
    private List<stEnhanceLevelGroup> m_groupExList = new List<stEnhanceLevelGroup>();
    /// <summary>
    /// Keys are template IDs; an item the user has none of (GetItem returns null) gets no entry at
    /// all rather than a zero.
    /// </summary>
    private Dictionary<int, int> m_dicItemCount = new Dictionary<int, int>(); // 현재가지고있는아이템 count
    private CharacterFactorTable m_FactorTable = new CharacterFactorTable(); // calcurator

    /// <summary>
    /// Every value is captured once here from instData and the self user's inventory; nothing
    /// updates it afterwards.
    /// </summary>
    public stTroopBackup(CharacterInstanceData instData)
    {
        m_dicItemCount.Clear();

        m_nlvl = instData.LEVEL;
        m_lExp = instData.EXP;
        m_nRank = instData.Rank;
        m_nAwakeningRank = instData.AwakeningRank;
        m_groupList.Clear();
        m_groupExList.Clear();

        if (instData != null)
        {
            if (instData.ENHANCE_GROUP != null)
            {
                for (int i = 0; i < instData.ENHANCE_GROUP.Count; i++)
                {
                    m_groupList.Add(instData.ENHANCE_GROUP[i]);
                }
            }

            if (instData.EX_ENHANCE_GROUP != null)
            {
                for (int i = 0; i < instData.EX_ENHANCE_GROUP.Count; i++)
                {
                    m_groupExList.Add(instData.EX_ENHANCE_GROUP[i]);
                }
            }
        }

        // get grow 
        string growID = instData.CharacterTemplate.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);

        // Enhance는 없음.. 
        m_FactorTable = new CharacterFactorTable(growID, m_nlvl, 0, m_nRank, m_groupList, m_groupExList, 0, m_nAwakeningRank);

        // Drink
        for (int i = 0; i <= TroopManager.DRINK_ORDERS; ++i)
        {
            // The loop runs from 0 to DRINK_ORDERS inclusive, so DRINK_ORDERS + 1 consecutive IDs
            // are checked, e.g. DRINK_ORDERS 2 checks DRINK_BASE_ID, +1 and +2.
            ItemInstanceInfo drinkItem = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(TroopManager.DRINK_BASE_ID + i);
            if (drinkItem != null)
            {
                m_dicItemCount.Add(drinkItem.TemplateID, drinkItem.Count);
            }
        }

        CharacterEnhanceTemplate curTemplate = instData.ENHANCE_TEMPLATE;
        if (curTemplate != null)
        {
            
            // Required items are added only if not already present, so a template ID seen first as
            // a drink keeps that entry.
            HashSet<int> Requireset = curTemplate.GetRequireSet();
            foreach (int item in Requireset)
            {
                ItemInstanceInfo instance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(item);
                if (instance != null)
                {
                    if (m_dicItemCount.ContainsKey(instance.TemplateID) == false)
                        m_dicItemCount.Add(instance.TemplateID, instance.Count);
                }
                
            }

            // The enhance templates are attached to the factor table after it is built, not passed
            // to its constructor.
            m_FactorTable.ENHANCE_TEMPLATE = curTemplate;
        }


        CharacterEnhanceTemplate exTemplate = instData.EX_ENHANCE_TEMPLATE;
        if (exTemplate != null)
        {
            
            HashSet<int> Requireset = exTemplate.GetRequireSet();
            foreach (int item in Requireset)
            {
                ItemInstanceInfo instance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(item);
                if (instance != null)
                {
                    if (m_dicItemCount.ContainsKey(instance.TemplateID) == false)
                        m_dicItemCount.Add(instance.TemplateID, instance.Count);
                }
            }

            m_FactorTable.EX_ENHANCE_TEMPLATE = exTemplate;
        }

        // Assigned even when null, unlike the two enhance templates above, which are set only when
        // present.
        m_FactorTable.AWAKENING_ENHANCE_TEMPLATE = instData.AWAKENING_ENHANCE_TEMPLATE;
    }

    public int LVL
    {
        get
        {
            return m_nlvl;
        }
    }

    public long EXP
    {
        get
        {
            return m_lExp;
        }
    }

    public int Rank
    {
        get
        {
            return m_nRank;
        }
    }

    public int AwakeningRank
    {
        get
        {
            return m_nAwakeningRank;
        }
    }

    public List<stEnhanceLevelGroup> GroupList
    {
        get
        {
            return m_groupList;
        }
    }

    public List<stEnhanceLevelGroup> ExGroupList
    {
        get
        {
            return m_groupExList;
        }
    }

    /// <summary>
    /// Returns the live dictionary, so edits by the caller alter this snapshot's counts.
    /// </summary>
    public Dictionary<int, int> DIC_ITEM_COUNT
    {
        get
        {
            return m_dicItemCount;
        }
    }

    public CharacterFactorTable CharFactorTable
    {
        get
        {
            return m_FactorTable;
        }
    }
}
