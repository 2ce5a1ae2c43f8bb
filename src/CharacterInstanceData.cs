/*
 * Holds one character's persisted progress (experience, rank, awakening rank, reinforce value,
 * enhance and extra-enhance group levels, equipped items and runes, destiny entries and costume
 * visibility) and keeps a CharacterFactorTable in step with it. Most mutators first change the
 * stored value. They then call RefreshFactor, which pushes level, ranks and enhance groups into
 * the factor table and rebuilds item, rune and set bonuses from m_ListItemInfo. Finally they call
 * SetModifier(true) to mark the data as changed. Unequip calls record item UUIDs in
 * ListDeleteItemInfo until CompleteDeleteItem clears them. Parse restores the plain fields first
 * and then calls SetCharacterTemplate, which resolves the template, level table and factor table
 * from those parsed values.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

[Serializable]
public class CharacterInstanceData : BaseData
{
    /// <summary>
    /// Index into the character tree; SetCharacterTemplate resolves the tree node from this value
    /// to find the character template, so it has to be assigned before that lookup runs.
    /// </summary>
    [UnityEngine.SerializeField]
    private int m_nTreeIndex = 0;

    /// <summary>
    /// Starts at 1. The enhance templates look up group nodes per rank, which is why assigning a
    /// different value through Rank clears the enhance groups.
    /// </summary>
    [UnityEngine.SerializeField]
    private int m_nRank = 1;

    /// <summary>
    /// Total accumulated experience; the level is never stored and is always derived from this
    /// value through LEVEL_DATA.GetLevel.
    /// </summary>
    [UnityEngine.SerializeField]
    private long m_lExp = 0;

    [UnityEngine.SerializeField]
    private int m_nAwakeningRank = 0;

    [UnityEngine.SerializeField]
    private int m_nReinforce = 0;

    /// <summary>
    /// Enhance group levels as (group number, level) pairs. SetGroupLevel overwrites the entry for
    /// a group it already finds rather than adding a second one; JSON stores each pair packed into
    /// one integer.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<stEnhanceLevelGroup> m_ListGroupEnhance = new List<stEnhanceLevelGroup>();
    
    /// <summary>
    /// Same (group, level) layout as m_ListGroupEnhance, but read against the extra enhance table
    /// and serialized under EX_ENHANCE_LIST.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<stEnhanceLevelGroup> m_ListGroupExEnhance = new List<stEnhanceLevelGroup>();

    /// <summary>
    /// Equipped gear, costumes and runes share this one list; runes are told apart only by sub-type
    /// and additionally carry a RUNE_SLOT.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<ItemInstanceInfo> m_ListItemInfo = new List<ItemInstanceInfo>();

    /// <summary>
    /// UUIDs of items taken off since the last CompleteDeleteItem; equipping an item again removes
    /// its UUID so it is no longer reported as taken off.
    /// </summary>
    [NonSerialized]
    private List<string> m_listDeleteItemInfo = new List<string>();

    /// <summary>
    /// Destiny progress entries, matched by TEMPLATE_ID in AddDestinyInstanceData and
    /// GetDestinyInstanceData.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<DestinyInstanceData> m_listDestinyInstanceData = new List<DestinyInstanceData>();

    /// <summary>
    /// Candidate items gathered by AddAutoEquipItem, kept free of duplicates by reference
    /// comparison.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<ItemInstanceInfo> m_ListAutoEquipItemInfo = new List<ItemInstanceInfo>();

    /// <summary>
    /// Costume visibility per view type, keyed by the enum name string from ToString("F"); both
    /// IsCostumeView overloads treat a missing key as visible.
    /// </summary>
    [UnityEngine.SerializeField]
    private Dictionary<string, bool> m_dicCostumeView = new Dictionary<string, bool>();

    /// <summary>
    /// Cached level table, filled lazily by the LEVEL_DATA getter or assigned directly by
    /// SetCharacterTemplate.
    /// </summary>
    [NonSerialized]
    private LevelData m_LevelData = null;

    [NonSerialized]
    private CharacterTemplateData m_CharacterTemplate = null;

    /// <summary>
    /// Stat table that every refresh rebuilds; while it is null the refresh methods return without
    /// doing anything.
    /// </summary>
    [NonSerialized]
    private CharacterFactorTable m_CharacterFactorTable = null;

    /// <summary>
    /// Change flag read by IsModifier; SetModifier(true) also raises the base class FreshData flag.
    /// </summary>
    [NonSerialized]
    private bool m_bModifier = false;

    /// <summary>
    /// Set by SetCharacterTemplate from the template category; it decides how AddExp applies a
    /// level limit and whether costume view data is written to JSON.
    /// </summary>
    [NonSerialized]
    private bool m_bMainCharacter = false;

    /// <summary>
    /// Scratch lists reused by GetUnCostumeItems, GetRuneItems and GetCostumeItems; each call
    /// clears and refills the same instance, so a list returned earlier changes on the next call.
    /// </summary>
    private List<ItemInstanceInfo> tempUnCostumeItemList = new List<ItemInstanceInfo>();

    private List<ItemInstanceInfo> tempRuneItemList = new List<ItemInstanceInfo>();

    private List<ItemInstanceInfo> tempCostumeItemList = new List<ItemInstanceInfo>();

    /// <summary>
    /// Experience value before the last EXP assignment or BackUpExp call, exposed through
    /// GET_BACK_UP_EXP.
    /// </summary>
    [NonSerialized]
    private long m_lBackUpExp = 0;

    /// <summary>
    /// Cached enhance tables, each looked up on first access of its property from the table ID held
    /// by the character template.
    /// </summary>
    [NonSerialized]
    private CharacterEnhanceTemplate m_enhanceTemplate = null;

    [NonSerialized]
    private CharacterEnhanceTemplate m_ex_enhanceTemplate = null;

    [NonSerialized]
    private CharacterEnhanceTemplate m_AwakeningEnhanceTemplate = null;

    /// <summary>
    /// Reusable result lists for UnEquipCostumeItem and UnEquipItemRuneAll; like the scratch lists
    /// they are cleared at the start of each call, so callers should copy them if they keep them.
    /// </summary>
    private List<ItemInstanceInfo> ListUnEquipItem = new List<ItemInstanceInfo>();

    private List<ItemInstanceInfo> ListUnEquipRuneItem = new List<ItemInstanceInfo>();
    
    /// <summary>
    /// Single level-up callback taking (level before, level after, this); SetOnLevelUpAction
    /// replaces any earlier one instead of adding to it.
    /// </summary>
    private System.Action<int, int, CharacterInstanceData> m_OnLevelUp;

    public CharacterInstanceData()
    {
    }

    /// <summary>
    /// Looks up the enhance table named by the character template on first use and caches it; a
    /// null lookup result is retried on the next access, and CharacterTemplate must already be set.
    /// </summary>
    public CharacterEnhanceTemplate ENHANCE_TEMPLATE
    {
        get
        {
            if (m_enhanceTemplate == null)
            {
                m_enhanceTemplate = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(CharacterTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID));
            }

            return m_enhanceTemplate;
        }
    }

    /// <summary>
    /// Releases the lists and the factor table. Afterwards the item, auto-equip and destiny lists
    /// are null; ENHANCE_GROUP, EX_ENHANCE_GROUP and ListDeleteItemInfo recreate theirs lazily, but
    /// the item queries iterate m_ListItemInfo directly.
    /// </summary>
    public override void ClearData()
    {
        m_enhanceTemplate = null;

        if (m_ListGroupEnhance != null)
        {
            m_ListGroupEnhance.Clear();
            m_ListGroupEnhance = null;
        }

        if (m_ListGroupExEnhance != null)
        {
            m_ListGroupExEnhance.Clear();
            m_ListGroupExEnhance = null;
        }

        // Each item is asked to release its own data before the list is dropped; the same is done
        // for the auto-equip items below.
        if (m_ListItemInfo != null)
        {
            for (int i = 0; i < m_ListItemInfo.Count; ++i)
            {
                m_ListItemInfo[i].ClearData();
            }

            m_ListItemInfo.Clear();
            m_ListItemInfo = null;
        }

        // The factor table is cleared and dropped here, so RefreshFactor does nothing until a new
        // table is assigned.
        if (m_CharacterFactorTable != null)
        {
            m_CharacterFactorTable.ClearData();
            m_CharacterFactorTable = null;
        }

        if (m_listDeleteItemInfo != null)
        {
            m_listDeleteItemInfo.Clear();
            m_listDeleteItemInfo = null;
        }

        if (m_listDestinyInstanceData != null)
        {
            m_listDestinyInstanceData.Clear();
            m_listDestinyInstanceData = null;
        }

        if (m_ListAutoEquipItemInfo != null)
        {
            for (int i = 0; i < m_ListAutoEquipItemInfo.Count; ++i)
            {
                m_ListAutoEquipItemInfo[i].ClearData();
            }

            m_ListAutoEquipItemInfo.Clear();
            m_ListAutoEquipItemInfo = null;
        }
    }

    /// <summary>
    /// Returns the level of the first entry whose group number matches. A null list or no match
    /// gives false with level 0, so a caller cannot tell an unset group from level 0 without the
    /// return value.
    /// </summary>
    public bool TryGetGroupLevel(int nGroup, out int outLevel)
    {
        if (m_ListGroupEnhance == null)
        {
            outLevel = 0;
            return false;
        }

        for (int i = 0; i < m_ListGroupEnhance.Count; ++i)
        {
            if (m_ListGroupEnhance[i].nGroupNumber == nGroup)
            {
                outLevel = m_ListGroupEnhance[i].nLevel;
                return true;
            }
        }

        outLevel = 0;
        return false;
    }

    /// <summary>
    /// Highest level the enhance table defines for this group at the current Rank, or 0 when there
    /// is no table or no node; SetGroupLevel uses it as the upper bound.
    /// </summary>
    public int GetGroupLastLevel(int nGroup)
    {
        if (ENHANCE_TEMPLATE == null)
            return 0;

        CharacterEnhanceTemplate.stReinforceRequire? EnhanceLast = ENHANCE_TEMPLATE.GetLastNode(Rank, nGroup);

        if (EnhanceLast == null)
            return 0;

        return EnhanceLast.Value.Level;
    }

    /// <summary>
    /// Sets one group's level and returns true only when something changed. Example: with a last
    /// level of 5 for group 2, SetGroupLevel(2, 6) is rejected, SetGroupLevel(2, 3) updates or adds
    /// the entry, and repeating SetGroupLevel(2, 3) returns false.
    /// </summary>
    public bool SetGroupLevel(int nGroup, int nLevel)
    {
        if (m_ListGroupEnhance == null)
        {
            m_ListGroupEnhance = new List<stEnhanceLevelGroup>();
        }

        // With no enhance table the bound is 0, so every level above 0 is rejected.
        if (GetGroupLastLevel(nGroup) < nLevel)
            return false;

        for (int i = 0; i < m_ListGroupEnhance.Count; ++i)
        {
            if (m_ListGroupEnhance[i].nGroupNumber == nGroup)
            {
                // An unchanged level returns early, skipping the factor refresh and the change
                // flag.
                if (m_ListGroupEnhance[i].nLevel == nLevel)
                    return false;

                ChangeEnhanceGroup(i, new stEnhanceLevelGroup(nGroup, nLevel));
                RefreshFactor();
                SetModifier(true);
                return true;
            }
        }

        // No entry for the group yet, so it is appended; ChangeEnhanceGroup and AddEnhanceGroup
        // also mirror the change into the factor table.
        AddEnhanceGroup(new stEnhanceLevelGroup(nGroup, nLevel));
        RefreshFactor();
        SetModifier(true);
        return true;
    }

    /// <summary>
    /// True when the enhance table lists this group for the current Rank; a missing table gives
    /// false.
    /// </summary>
    public bool ContainsGroup(int nGroup)
    {
        if (ENHANCE_TEMPLATE == null)
            return false;

        List<int> listGroup = ENHANCE_TEMPLATE.GetGroupsAtRank(Rank);

        return listGroup.Contains(nGroup);
    }

    /// <summary>
    /// Lazily cached extra enhance table, resolved from EX_ENHANCE_TABLE_ID in the same way as
    /// ENHANCE_TEMPLATE.
    /// </summary>
    public CharacterEnhanceTemplate EX_ENHANCE_TEMPLATE
    {
        get
        {
            if (m_ex_enhanceTemplate == null)
            {
                m_ex_enhanceTemplate = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(CharacterTemplate.GetString(eCharacterTemplateDataType.EX_ENHANCE_TABLE_ID));
            }

            return m_ex_enhanceTemplate;
        }
    }

    /// <summary>
    /// Extra-enhance counterpart of TryGetGroupLevel: the first matching group wins, and a null
    /// list or no match gives false with level 0.
    /// </summary>
    public bool TryGetExGroupLevel(int nGroup, out int outLevel)
    {
        if (m_ListGroupExEnhance == null)
        {
            outLevel = 0;
            return false;
        }

        for (int i = 0; i < m_ListGroupExEnhance.Count; ++i)
        {
            if (m_ListGroupExEnhance[i].nGroupNumber == nGroup)
            {
                outLevel = m_ListGroupExEnhance[i].nLevel;
                return true;
            }
        }

        outLevel = 0;
        return false;
    }

    /// <summary>
    /// Last defined level for the group in the extra enhance table at the current Rank, or 0 when
    /// the table or the node is missing.
    /// </summary>
    public int GetExGroupLastLevel(int nGroup)
    {
        if (EX_ENHANCE_TEMPLATE == null)
            return 0;

        CharacterEnhanceTemplate.stReinforceRequire? EnhanceLast = EX_ENHANCE_TEMPLATE.GetLastNode(Rank, nGroup);

        if (EnhanceLast == null)
            return 0;

        return EnhanceLast.Value.Level;
    }

    /// <summary>
    /// Updates or appends the extra-enhance entry and returns false only when the level is
    /// unchanged; unlike SetGroupLevel, it does not compare the level against GetExGroupLastLevel.
    /// </summary>
    public bool SetExGroupLevel(int nGroup, int nLevel)
    {
        if (m_ListGroupExEnhance == null)
        {
            m_ListGroupExEnhance = new List<stEnhanceLevelGroup>();
        }

        for (int i = 0; i < m_ListGroupExEnhance.Count; ++i)
        {
            if (m_ListGroupExEnhance[i].nGroupNumber == nGroup)
            {
                if (m_ListGroupExEnhance[i].nLevel == nLevel)
                    return false;

                ChangeEx_EnhanceGroup(i, new stEnhanceLevelGroup(nGroup, nLevel));
                RefreshFactor();
                SetModifier(true);
                return true;
            }
        }

        AddEx_EnhanceGroup(new stEnhanceLevelGroup(nGroup, nLevel));
        RefreshFactor();
        SetModifier(true);
        return true;
    }

    /// <summary>
    /// True when the extra enhance table lists the group at the current Rank; false when no table
    /// is found.
    /// </summary>
    public bool ContainsExGroup(int nGroup)
    {
        if (EX_ENHANCE_TEMPLATE == null)
            return false;

        List<int> listGroup = EX_ENHANCE_TEMPLATE.GetGroupsAtRank(Rank);

        return listGroup.Contains(nGroup);
    }

    /// <summary>
    /// Awakening enhance table, looked up once from AWAKENING_ENHANCE_TABLE_ID and cached.
    /// </summary>
    public CharacterEnhanceTemplate AWAKENING_ENHANCE_TEMPLATE
    {
        get
        {
            if (m_AwakeningEnhanceTemplate == null)
            {
                m_AwakeningEnhanceTemplate = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(CharacterTemplate.GetString(eCharacterTemplateDataType.AWAKENING_ENHANCE_TABLE_ID));
            }

            return m_AwakeningEnhanceTemplate;
        }
    }

    /// <summary>
    /// Derived from EXP through the level table; it falls back to 1 when no level table can be
    /// found.
    /// </summary>
    public int LEVEL
    {
        get
        {
            if (LEVEL_DATA == null)
            {
                return 1;
            }

            return LEVEL_DATA.GetLevel(EXP);
        }
    }

    public bool IsMain
    {
        set
        {
            m_bMainCharacter = value;
        }

        get 
        { 
            return m_bMainCharacter;
        }
    }

    public List<ItemInstanceInfo> ListAutoEquipItemInfo
    {
        get
        {
            return m_ListAutoEquipItemInfo;
        }
    }

    public List<ItemInstanceInfo> ListItemInfo
    {
        get
        {
            return m_ListItemInfo;
        }
    }

    public List<DestinyInstanceData> ListDestinyInstanceData
    {
        get
        {
            return m_listDestinyInstanceData;
        }
    }

    /// <summary>
    /// Created on demand because ClearData leaves the field null; the unequip methods add to it and
    /// the equip methods remove from it.
    /// </summary>
    public List<string> ListDeleteItemInfo
    {
        get
        {
            if (m_listDeleteItemInfo == null)
            {
                m_listDeleteItemInfo = new List<string>();
            }

            return m_listDeleteItemInfo;
        }
    }

    /// <summary>
    /// Clears the pending UUIDs recorded by the unequip methods.
    /// </summary>
    public void CompleteDeleteItem()
    {
        this.ListDeleteItemInfo.Clear();
    }

    /// <summary>
    /// Passing false resets only the local flag; FreshData is raised on true and is never lowered
    /// here.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;

        if (bModifier == true)
        {
            this.FreshData = true;
        }
    }

    public bool IsModifier()
    {
        return m_bModifier;
    }

    public bool DummyData { get; set; } = false;
    
    /// <summary>
    /// Tells whether experience can still be added under a level limit. Example: if
    /// GetExp(limitLevel + 1) is 5000, the cap is 4999, so exp 4800 gives true and exp 4999 gives
    /// false. A character already at max level always gives false.
    /// </summary>
    public bool CanGetMoreExpDrink(int limitLevel)
    {
        int currLevel = this.LEVEL_DATA.GetLevel(this.m_lExp);

        // 최대 레벨이면 경험치 더 못먹음
        if (this.LEVEL_DATA.IsMaxLevel(currLevel))
            return false;

        // The cap is the experience just below the next level after the limit; the -1 keeps the
        // character inside limitLevel.
        long finalExp = LEVEL_DATA.GetExp(limitLevel + 1) - 1;

        // A negative cap means the level table returned no threshold for limitLevel + 1, and that
        // case is treated as having no limit.
        if (finalExp < 0)
            return true;

        if (finalExp > this.m_lExp)
            return true;

        return false;
    }
    
    /// <summary>
    /// Adds experience and reports whether the level changed; the level-up callback fires only on a
    /// change, and the character is marked modified in every case.
    /// </summary>
    public bool AddExp(long lExp, int? limitLevel = null)
    {
        int lastLevel = this.LEVEL_DATA.GetLevel(m_lExp);
        m_lExp += lExp;
        int afterLevel = this.LEVEL_DATA.GetLevel(m_lExp);

        // 레벨 제한 보정 작업
        if (limitLevel != null)
        {
            // 플레이어 캐릭터는 풀 경험치를 먹고 레벨은 자동으로 제한 레벨까지만 돕니다.
            if (this.IsMain)
            {
                // The main character keeps the full amount up to the experience of max level; the
                // limit level does not cap its experience here.
                if(this.m_lExp > LEVEL_DATA.GetMaxLevelExp())
                {
                    m_lExp = LEVEL_DATA.GetMaxLevelExp();
                }
            }
            else
            {
                // Other characters are clamped only when this gain crossed a level. Example: limit
                // 10 with GetExp(11) = 5000 turns a result of level 12 into exp 4999 and level 10.
                if (afterLevel != lastLevel)
                {
                    // The clamp moves exp to one below the threshold of the level after the limit,
                    // and afterLevel is corrected to match.
                    if (afterLevel > limitLevel.Value)
                    {
                        // 제한 레벨에 도달되었다면 다음 레벨에 도달되기 직전 경험치 값으로 바꿔줍니다.
                        this.m_lExp = LEVEL_DATA.GetExp(limitLevel.Value + 1) - 1;
                        afterLevel = limitLevel.Value;
                    }
                }
            }
        }
        
        // Comparing before and after levels means a gain that stays within one level returns
        // false, even though experience changed.
        bool bLevelUp = false;
        if (afterLevel != lastLevel)
        {
            bLevelUp = true;
            // 레벨업 처리
            RefreshFactor();
            // The callback receives the clamped level, so listeners see the level that was
            // actually reached.
            DoOnLevelUpAction(lastLevel, afterLevel);
        }

        // Marked modified even without a level-up, because the experience value itself has
        // changed.
        SetModifier(true);
        return bLevelUp;
    }

    public void SetOnLevelUpAction(System.Action<int, int, CharacterInstanceData> methodOnLevelUp)
    {
        m_OnLevelUp = methodOnLevelUp;
    }

    /// <summary>
    /// Passes the previous level, the new level and this instance to the registered callback, if
    /// any.
    /// </summary>
    public void DoOnLevelUpAction(int prselnoVex, int afterLevel)
    {
        if (m_OnLevelUp != null)
        {
            m_OnLevelUp(prselnoVex, afterLevel, this);
        }
    }

    /// <summary>
    /// Raises the character to exactly nLevelUpValue by adding the missing experience. It returns
    /// false when the target is not above the current level, is at or above the max level, or has
    /// no threshold.
    /// </summary>
    public bool AddLevel(int nLevelUpValue)
    {
        int nBeforeLevel = this.LEVEL_DATA.GetLevel(m_lExp);

        if (nBeforeLevel >= nLevelUpValue)
        {
            return false;
        }

        // The target has to stay below the max level, so this method never reaches the max level
        // itself.
        if (nLevelUpValue >= LEVEL_DATA.GetMaxLavel())
        {
            return false;
        }

        // A threshold of -1 means the table has no entry for that level.
        long lExp = this.LEVEL_DATA.GetExp(nLevelUpValue);
        if (lExp == -1)
        {
            return false;
        }

        // Adds only the difference with no limit. Example: exp 1200 with GetExp(5) = 3000 adds
        // 1800, and the result is whatever AddExp reports.
        return AddExp(lExp - m_lExp);
    }

    /// <summary>
    /// Matches by reference, so a separate instance with the same UUID is not counted as equipped.
    /// </summary>
    public bool IsValidItem(ItemInstanceInfo itemInstance)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == itemInstance)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches by UUID string, so a copy of an equipped item counts as equipped; null entries are
    /// skipped.
    /// </summary>
    public bool IsValidItem(string strUUID)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem.UUID == strUUID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any equipped entry has this sub-type; entries are assumed to have a non-null
    /// Template.
    /// </summary>
    public bool IsValidPart(eItemSubTypeData subTypeData)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem.Template.ItemSubType == subTypeData)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 코스튬이 장착중인지 확인합니다.
    /// </summary>
    /// <param name="itemInstance">코스튬 아이템</param>
    public bool IsValidCostume(ItemInstanceInfo itemInstance)
    {
        // Only costume items can be checked; every other sub-type gives false.
        if (itemInstance.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
        {
            return false;
        }

        // A costume whose template is not a CostumeItemTemplate, or that lists no replaced
        // sub-types, cannot collide with anything.
        CostumeItemTemplate costume = itemInstance.Template as CostumeItemTemplate;

        if (costume == null || costume.LIST_REPLACE_SUB_TYPE == null)
            return false;

        // Example: a new costume that replaces the head and body sub-types is reported as
        // colliding if any equipped costume covers either one.
        for (int i = 0; i < costume.LIST_REPLACE_SUB_TYPE.Count; ++i)
        {
            if (IsValidCostume(costume.LIST_REPLACE_SUB_TYPE[i]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// 코스튬이 장착중인지 확인합니다.
    /// </summary>
    /// <param name="itemSubType">코스튬 썹타입</param>
    public bool IsValidCostume(eItemSubTypeData itemSubType)
    {
        // Looks through the equipped costumes only and asks each one whether it covers the given
        // sub-type.
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
            {
                CostumeItemTemplate costumeItem = eachItem.Template as CostumeItemTemplate;

                if (costumeItem == null)
                    continue;

                if (costumeItem.IsIncludeSubType(itemSubType))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 코스튬 보이기 여부 컨트롤
    /// </summary>
    public void SetCostumeView(string eViewType, bool bView, bool bRefreshModifier = true)
    {
        // Inserts the key or overwrites its value; bRefreshModifier = false lets a caller update
        // visibility without marking the character changed.
        if (m_dicCostumeView == null)
            m_dicCostumeView = new Dictionary<string, bool>();

        // Parse calls this with the default argument, so loading costume view data also marks the
        // character modified.
        if (m_dicCostumeView.ContainsKey(eViewType) == true)
        {
            if (m_dicCostumeView[eViewType] != bView)
                m_dicCostumeView[eViewType] = bView;
        }
        else
        {
            m_dicCostumeView.Add(eViewType, bView);
        }

        if(bRefreshModifier == true)
            SetModifier(true);
    }

    /// <summary>
    /// 해당 part에 보여질 코스튬이 존재하는지 확인합니다
    /// </summary>
    public bool IsCostumeView(eItemSubTypeData itemSubType)
    {
        // A part is hidden as soon as any view type configured for it is stored as false; keys
        // that are not stored, and a null dictionary, count as visible.
        if (m_dicCostumeView != null)
        {
            // GameSetting supplies the view types that control this sub-type; when it returns
            // none, the part is visible.
            List<stMainCostumeViewInfo> listCVInfo = BaseManager<GameSetting>.Instance.GetMainCostumeViewInfoList(itemSubType);

            if (listCVInfo != null && listCVInfo.Count > 0)
            {
                for (int i = 0; i < listCVInfo.Count; i++)
                {
                    if (m_dicCostumeView.ContainsKey(listCVInfo[i].Key))
                    {
                        if (!m_dicCostumeView[listCVInfo[i].Key])
                        {
                            return false;
                        }
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 해당 part에 보여질 코스튬이 존재하는지 확인합니다.
    /// </summary>
    public bool IsCostumeView(eMainCharacterCostumeViewType eViewType)
    {
        // Looks up the stored flag under the enum name; an unknown key or a null dictionary gives
        // true.
        if (m_dicCostumeView != null)
        {
            if (m_dicCostumeView.ContainsKey(eViewType.ToString("F")) == false)
                return true;

            return m_dicCostumeView[eViewType.ToString("F")];
        }

        return true;
    }


    /// <summary>
    /// 코스튬을 착용하고 있고 보여지는지 체크
    /// </summary>
    public bool IsWearCostumeAtParts(eItemSubTypeData itemSubType)
    {
        // view가 false 이면 착용여부와 상관없이 false 리턴
        if(IsCostumeView(itemSubType) == false)
        {
            return false;
        }

        // Only reached when the part is visible, so the result reflects both visibility and
        // whether a costume covering the sub-type is worn.
        return IsValidCostume(itemSubType);
    }

    /// <summary>
    /// Returns the first equipped item with this sub-type, or null when there is none.
    /// </summary>
    public ItemInstanceInfo GetPartItem(eItemSubTypeData subTypeData)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem.Template.ItemSubType == subTypeData)
            {
                return eachItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds an equipped item by UUID; ParseEquipItem uses this overload on the source character to
    /// locate items to copy.
    /// </summary>
    public ItemInstanceInfo GetPartItem(string strUUID)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem.UUID == strUUID)
            {
                return eachItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Equip-type items that are not costumes; items of other item types and entries without a
    /// template are left out.
    /// </summary>
    public List<ItemInstanceInfo> GetUnCostumeItems()
    {
        if (this.tempUnCostumeItemList == null)
        {
            this.tempUnCostumeItemList = new List<ItemInstanceInfo>();
        }

        this.tempUnCostumeItemList.Clear();
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null || eachItem.Template == null)
                continue;

            if (eachItem.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
                continue;

            if (eachItem.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
                continue;

            this.tempUnCostumeItemList.Add(eachItem);
        }

        return this.tempUnCostumeItemList;
    }

    /// <summary>
    /// Equipped items whose sub-type ItemManager classifies as a rune, written into the shared
    /// scratch list.
    /// </summary>
    public List<ItemInstanceInfo> GetRuneItems()
    {
        if (this.tempRuneItemList == null)
        {
            this.tempRuneItemList = new List<ItemInstanceInfo>();
        }

        this.tempRuneItemList.Clear();
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null || eachItem.Template == null)
                continue;

          
            // The rune test is delegated to ItemManager, so which sub-types count as runes is
            // decided there.
            if(BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType) == false)
                continue;

            this.tempRuneItemList.Add(eachItem);
        }

        return this.tempRuneItemList;
    }

    /// <summary>
    /// Equip-type items whose sub-type is costume, collected into the shared scratch list.
    /// </summary>
    public List<ItemInstanceInfo> GetCostumeItems()
    {
        if (this.tempCostumeItemList == null)
        {
            this.tempCostumeItemList = new List<ItemInstanceInfo>();
        }

        this.tempCostumeItemList.Clear();
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null || eachItem.Template == null)
                continue;

            if (eachItem.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
                continue;

            if (eachItem.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
                continue;

            this.tempCostumeItemList.Add(eachItem);
        }

        return this.tempCostumeItemList;
    }

    /// <summary>
    /// Returns the first equipped costume that covers eReplaceSubType, or null when there is none.
    /// </summary>
    public ItemInstanceInfo GetCostumeItem(eItemSubTypeData eReplaceSubType)
    {
        List<ItemInstanceInfo> costumeItemList = this.GetCostumeItems();

        if (costumeItemList == null || costumeItemList.Count == 0)
            return null;

        foreach (ItemInstanceInfo Item in costumeItemList)
        {
            if (Item == null || Item.Template == null)
                continue;

            CostumeItemTemplate itemTemplate = Item.Template as CostumeItemTemplate;

            if (itemTemplate == null || itemTemplate.LIST_REPLACE_SUB_TYPE == null)
                continue;

            if (itemTemplate.IsIncludeSubType(eReplaceSubType))
            {
                return Item;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the live equipped list itself; changes made by the caller bypass the change flag and
    /// the factor refresh.
    /// </summary>
    public List<ItemInstanceInfo> GetPartItems()
    {
        return this.m_ListItemInfo;
    }

    /// <summary>
    /// Appends without checking for duplicates, marking the character modified or refreshing
    /// factors; callers that need stats updated must call RefreshFactor.
    /// </summary>
    public void AddPartItem(ItemInstanceInfo itemInfo)
    {
        this.m_ListItemInfo.Add(itemInfo);
    }

    /// <summary>
    /// Reference check keeps each instance in the list at most once.
    /// </summary>
    public void AddAutoEquipItem(ItemInstanceInfo iteminfo)
    {
        if (m_ListAutoEquipItemInfo.Contains(iteminfo) == false)
        {
            m_ListAutoEquipItemInfo.Add(iteminfo);
        }
    }

    /// <summary>
    /// Empties the auto-equip candidates without releasing them; ClearData is the method that calls
    /// ClearData on each one.
    /// </summary>
    public void ClearListAutoEquipItem()
    {
        m_ListAutoEquipItemInfo.Clear();
    }

    /// <summary>
    /// 아이템을 장착시킵니다.
    /// 동일 Part가 있을 경우는 메모리상에서 교환합니다. DB에서 지우는 것은 차후 처리합니다.
    /// </summary>
    public bool EquipItem(ItemInstanceInfo itemInstance, out List<ItemInstanceInfo> ListPrevItemInstance)
    {
        // ListPrevItemInstance stays null on invalid input, on the already-equipped path and on
        // the costume path when nothing collides.
        ListPrevItemInstance = null;
        if (itemInstance == null || itemInstance.Template == null)
        {
            return false;
        }

        // 이미 invenItem이 포함되어있다면 true 리턴
        if (IsValidItem(itemInstance))
        {
            // Already equipped by reference: nothing changes and no previous items are reported.
            return true;
        }

        // costume 이라면
        if (itemInstance.IS_COSTUME)
        {
            // For a costume, every equipped costume overlapping a replaced sub-type is taken off,
            // and the list returned is the reusable ListUnEquipItem.
            if (IsValidCostume(itemInstance))
            {
                // The cast can give null for a template that is not a CostumeItemTemplate, in
                // which case UnEquipCostumeItem returns null.
                ListPrevItemInstance = UnEquipCostumeItem(itemInstance.Template as CostumeItemTemplate);
            }
        }

        // costume이 아니라면
        else
        {
            // 이미 장착 중이면 unEquip
            if (IsValidPart(itemInstance.Template.ItemSubType) == true)
            {
                // 빈 리턴값을 넣어줍니다.
                if (ListPrevItemInstance == null)
                {
                    ListPrevItemInstance = new List<ItemInstanceInfo>();
                }

                // Only one item of this sub-type is taken off, the first found by UnEquipItem.
                ItemInstanceInfo prevItem = UnEquipItem(itemInstance.Template.ItemSubType);
                if (prevItem != null)
                {
                    ListPrevItemInstance.Add(prevItem);
                }
            }
        }
        
        // The new item is flagged as changed before it joins the list so it is picked up together
        // with the character.
        itemInstance.SetModifier(true);

        this.m_ListItemInfo.Add(itemInstance);

        itemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;
        // Re-equipping an item that was taken off earlier cancels its pending removal entry.
        this.ListDeleteItemInfo.Remove(itemInstance.UUID);

        this.SetModifier(true);
        // Rebuilds item, set and rune bonuses so the factor table includes the new item.
        _RefreshItemFactor();

        return true;
    }

    /// <summary>
    /// Takes off every equipped costume that covers a sub-type the given costume replaces and
    /// returns them in the reusable ListUnEquipItem; LIST_REPLACE_SUB_TYPE must not be null.
    /// </summary>
    public List<ItemInstanceInfo> UnEquipCostumeItem(CostumeItemTemplate costumeTemplate)
    {
        if (costumeTemplate == null) return null;
        if (this.ListUnEquipItem == null) { this.ListUnEquipItem = new List<ItemInstanceInfo>(); }
        this.ListUnEquipItem.Clear();

        int i = 0;
        // Iterates the scratch costume list instead of m_ListItemInfo, so removing from
        // m_ListItemInfo inside the loop does not disturb the enumeration.
        List<ItemInstanceInfo> costumeItemList = this.GetCostumeItems();
        if (costumeItemList != null)
        {
            for (i = 0; i < costumeItemList.Count; ++i)
            {
                ItemInstanceInfo eachItem = costumeItemList[i];
                CostumeItemTemplate eachTemplate = eachItem.Template as CostumeItemTemplate;

                if (eachTemplate == null)
                    continue;

                // Example: a new costume replacing head and body removes an equipped costume
                // covering body; the break makes sure it is removed and listed only once.
                for (int j = 0; j < costumeTemplate.LIST_REPLACE_SUB_TYPE.Count; ++j)
                {
                    if (eachTemplate.IsIncludeSubType(costumeTemplate.LIST_REPLACE_SUB_TYPE[j]))
                    {
                        // Each removal is recorded for deletion, the item state is reset, and
                        // factors are rebuilt at once.
                        this.m_ListItemInfo.Remove(eachItem);
                        ListDeleteItemInfo.Add(eachItem.UUID);

                        eachItem.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

                        // temp 가 생성되지 않으면 지워지지 않기 때문에 강제로 modifier를 true 해준다.
                        this.SetModifier(true);
                        eachItem.SetModifier(true);
                        _RefreshItemFactor();

                        ListUnEquipItem.Add(eachItem);

                        // Stops checking the remaining replaced sub-types for this costume,
                        // because it is already removed.
                        break;
                    }
                }
            }
        }

        // The returned instance is reused by the next call, so callers that keep the result must
        // copy it.
        return ListUnEquipItem;
    }

    /// <summary>
    /// Takes off the first equipped item with this sub-type and returns it, or null when none is
    /// equipped.
    /// </summary>
    public ItemInstanceInfo UnEquipItem(eItemSubTypeData equipSubType)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem.Template.ItemSubType == equipSubType)
            {
                // Removing from the list being enumerated is allowed here only because the method
                // returns right after, before the enumerator advances again.
                this.m_ListItemInfo.Remove(eachItem);
                this.ListDeleteItemInfo.Add(eachItem.UUID);

                eachItem.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

                // temp 가 생성되지 않으면 지워지지 않기 때문에 강제로 modifier를 true 해준다.
                this.SetModifier(true);
                eachItem.SetModifier(true);
                _RefreshItemFactor();

                // The item is returned with state NONE and its change flag set, so the caller can
                // move it back into the inventory.
                return eachItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Takes off this exact instance (by reference) and returns it; a null argument or an instance
    /// that is not equipped gives null.
    /// </summary>
    public ItemInstanceInfo UnEquipItem(ItemInstanceInfo instanceInfo)
    {
        if (instanceInfo == null)
            return null;

        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (eachItem == instanceInfo)
            {
                // The immediate return below is what makes removing inside the foreach valid.
                this.m_ListItemInfo.Remove(eachItem);
                this.ListDeleteItemInfo.Add(eachItem.UUID);

                eachItem.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

                // temp 가 생성되지 않으면 지워지지 않기 때문에 강제로 modifier를 true 해준다.
                this.SetModifier(true);
                eachItem.SetModifier(true);
                _RefreshItemFactor();

                return eachItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Puts a rune into the given slot, first taking off whatever rune occupies it. The slot number
    /// is used as given; it is not checked against the open slots or the rune's sub-type.
    /// </summary>
    public bool EquipItemRune(ItemInstanceInfo itemInstance, int nSlot)
    {
        if (itemInstance == null)
        {
            return false;
        }

        // If the slot is reported as occupied but no rune instance is found for it, nothing is
        // changed and false is returned.
        if (IsEquipedRune(nSlot))
        {
            ItemInstanceInfo prev = this.GetEquipedRuneItemInstanceInfo(nSlot);
            if (prev == null)
                return false;

            this.UnEquipItemRune(prev);
        }


        // The slot is stored on the rune itself; IsEquipedRune and GetEmptyRuneSlotList read it
        // back from there.
        itemInstance.RUNE_SLOT = nSlot;
        itemInstance.SetModifier(true);

        this.m_ListItemInfo.Add(itemInstance);

        itemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;
        this.ListDeleteItemInfo.Remove(itemInstance.UUID);

        this.SetModifier(true);
        _RefreshItemFactor();



        return true;
    }



    /// <summary>
    /// Same as the two-argument overload, but it also returns the rune that was in the slot, or
    /// null when the slot was free.
    /// </summary>
    public bool EquipItemRune(ItemInstanceInfo itemInstance, int nSlot, out ItemInstanceInfo _prevItemInfo)
    {
        _prevItemInfo = null;
        if (itemInstance == null)
        {
            return false;
        }

        if (IsEquipedRune(nSlot))
        {
            ItemInstanceInfo prev = this.GetEquipedRuneItemInstanceInfo(nSlot);
            if (prev == null)
                return false;

            this.UnEquipItemRune(prev);

            // Reported only after UnEquipItemRune has cleared its RUNE_SLOT and recorded its UUID
            // for deletion.
            _prevItemInfo = prev;

        }


        itemInstance.RUNE_SLOT = nSlot;
        itemInstance.SetModifier(true);

        this.m_ListItemInfo.Add(itemInstance);

        itemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;
        this.ListDeleteItemInfo.Remove(itemInstance.UUID);

        this.SetModifier(true);
        _RefreshItemFactor();



        return true;
    }


    /// <summary>
    /// Picks a free slot that suits the rune's colour and equips it there; false means there is no
    /// rune to place or no suitable slot is open and free.
    /// </summary>
    public bool EquipItemRune(ItemInstanceInfo itemInstance)
    {
        // 인자 체크.
        if (itemInstance == null)
            return false;

        // 이미 invenItem이 포함되어있다면 true 리턴
        if (IsValidItem(itemInstance))
        {
            // A rune that is already equipped keeps its place in the list and its RUNE_SLOT.
            // Only a missing slot (0) is taken from the currently free slots.
            if (itemInstance.RUNE_SLOT == 0)
                itemInstance.RUNE_SLOT = GetEquipItemRuneSlot(itemInstance);
            // No slot change and no refresh on this path, so the factor table is left as it was.
            return true;
        }

        // 해당되는 슬롯이 없네요
        if (IsEquipItemRuneSlot(itemInstance) == false)
        {
            return false;
        }


        // IsEquipItemRuneSlot has just confirmed a slot, so this returns a non-zero slot from the
        // same pair.
        itemInstance.RUNE_SLOT = GetEquipItemRuneSlot(itemInstance);

        // 변경사항이 있었다고 기록합니다.
        itemInstance.SetModifier(true);
        
        // 우선 무조건 장착 합니다.
        this.m_ListItemInfo.Add(itemInstance);

        itemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;
        this.ListDeleteItemInfo.Remove(itemInstance.UUID);

        this.SetModifier(true);
        _RefreshItemFactor();

        // 장착시키도록 합니다.
        return true;
    }

    /// <summary>
    /// Rune colours map to fixed slot pairs: R to 1 and 2, G to 3 and 4, B to 5 and 6, and L and D
    /// share 7 and 8. The rune fits when either slot of its pair is open and free; non-rune
    /// sub-types give false.
    /// </summary>
    public bool IsEquipItemRuneSlot(ItemInstanceInfo itemInstance)
    {
        List<int> emptySlot = GetEmptyRuneSlotList();

        switch (itemInstance.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
                // True when slot 1 or slot 2 is in the empty list; the same test is repeated for
                // the other pairs below.
                if (emptySlot.Contains(1) == false) { if (emptySlot.Contains(2) == false) return false; }
                return true;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
                if (emptySlot.Contains(3) == false) { if (emptySlot.Contains(4) == false) return false; }
                return true;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
                if (emptySlot.Contains(5) == false) { if (emptySlot.Contains(6) == false) return false; }
                return true;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
                if (emptySlot.Contains(7) == false) { if (emptySlot.Contains(8) == false) return false; }
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Returns the lower free slot of the rune's pair first, then the higher, and 0 when both are
    /// taken or the sub-type is not a rune. Example: with slot 1 occupied and slot 2 open, an R
    /// rune gets 2.
    /// </summary>
    public int GetEquipItemRuneSlot(ItemInstanceInfo itemInstance)
    {
        List<int> emptySlot = GetEmptyRuneSlotList();

        switch (itemInstance.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
                if (emptySlot.Contains(1)) return 1;
                if (emptySlot.Contains(2)) return 2;
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
                if (emptySlot.Contains(3)) return 3;
                if (emptySlot.Contains(4)) return 4;
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
                if (emptySlot.Contains(5)) return 5;
                if (emptySlot.Contains(6)) return 6;
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
                if (emptySlot.Contains(7)) return 7;
                if (emptySlot.Contains(8)) return 8;
                break;
        }

        return 0;
    }

    /// <summary>
    /// Open slots for the current level minus those held by equipped runes. Example: open {1, 2, 3}
    /// with an R rune in slot 1 gives {2, 3}.
    /// </summary>
    public List<int> GetEmptyRuneSlotList()
    {
        List<int> emptySlot = BaseManager<ItemManager>.Instance.GetOpenRuneSlotList(this.LEVEL);

        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
            {
                // Removing a slot number that is not in the list has no effect, so a rune holding
                // slot 0 or a closed slot changes nothing.
                emptySlot.Remove(eachItem.RUNE_SLOT);
            }
        }

        return emptySlot;
    }

    public List<int> GetOpenRuneSlotList()
    {
        return BaseManager<ItemManager>.Instance.GetOpenRuneSlotList(this.LEVEL);
    }

    /// <summary>
    /// True when some equipped rune records this slot number.
    /// </summary>
    public bool IsEquipedRune(int runeSlot)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
            {
                if (runeSlot == eachItem.RUNE_SLOT)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the equipped rune recorded in this slot, or null when the slot is empty.
    /// </summary>
    public ItemInstanceInfo GetEquipedRuneItemInstanceInfo(int runeSlot)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
            {
                if (runeSlot == eachItem.RUNE_SLOT)
                {
                    return eachItem;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Takes off this exact rune instance; non-rune entries are skipped even if they are the same
    /// reference.
    /// </summary>
    public ItemInstanceInfo UnEquipItemRune(ItemInstanceInfo instanceInfo)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
            {
                if (eachItem == instanceInfo)
                {
                    // Resetting the slot to 0 keeps a rune that has been taken off from matching
                    // any slot query later.
                    eachItem.RUNE_SLOT = 0;
                    this.m_ListItemInfo.Remove(eachItem);
                    this.ListDeleteItemInfo.Add(eachItem.UUID);

                    eachItem.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

                    // temp 가 생성되지 않으면 지워지지 않기 때문에 강제로 modifier를 true 해준다.
                    this.SetModifier(true);
                    _RefreshItemFactor();

                    return eachItem;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Like the one-argument overload, but it also requires the rune to still sit in nSlot; on a
    /// mismatch nothing changes and null is returned.
    /// </summary>
    public ItemInstanceInfo UnEquipItemRune(ItemInstanceInfo instanceInfo, int nSlot)
    {
        foreach (ItemInstanceInfo eachItem in this.m_ListItemInfo)
        {
            if (eachItem == null)
                continue;

            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
            {
                if (eachItem == instanceInfo && eachItem.RUNE_SLOT == nSlot)
                {
                    eachItem.RUNE_SLOT = 0;
                    this.m_ListItemInfo.Remove(eachItem);
                    this.ListDeleteItemInfo.Add(eachItem.UUID);

                    eachItem.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

                    // temp 가 생성되지 않으면 지워지지 않기 때문에 강제로 modifier를 true 해줍니다.
                    this.SetModifier(true);
                    _RefreshItemFactor();

                    return eachItem;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Counts the runes currently in the equipped list; GetRuneItems already filters to runes, so
    /// the inner test does not lower the count. It also overwrites the shared rune scratch list.
    /// </summary>
    public int GetUnEquipItemRuneCount()
    {
        List<ItemInstanceInfo> runeItemNotInven = this.GetRuneItems();
        int iItemCount = 0;

        if (runeItemNotInven != null)
        {
            foreach (ItemInstanceInfo eachItem in runeItemNotInven)
            {
                if (eachItem == null)
                    continue;

                if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
                {
                    iItemCount++; ;
                }
            }
        }

        return iItemCount;
    }

    /// <summary>
    /// Takes off every equipped rune and returns them in the reusable ListUnEquipRuneItem; factors
    /// are rebuilt after each removal.
    /// </summary>
    public List<ItemInstanceInfo> UnEquipItemRuneAll()
    {
        if (this.ListUnEquipRuneItem == null) { this.ListUnEquipRuneItem = new List<ItemInstanceInfo>(); }
        this.ListUnEquipRuneItem.Clear();

        // Iterating the rune scratch list instead of m_ListItemInfo allows removing from
        // m_ListItemInfo inside the loop.
        List<ItemInstanceInfo> runeItemNotInven = this.GetRuneItems();

        if (runeItemNotInven != null)
        {
            foreach (ItemInstanceInfo eachItem in runeItemNotInven)
            {
                if (eachItem == null)
                    continue;

                if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(eachItem.Template.ItemSubType))
                {
                    eachItem.RUNE_SLOT = 0;
                    this.m_ListItemInfo.Remove(eachItem);
                    this.ListDeleteItemInfo.Add(eachItem.UUID);

                    eachItem.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;

                    // temp 가 생성되지 않으면 지워지지 않기 때문에 강제로 modifier를 true 해준다.
                    this.SetModifier(true);
                    _RefreshItemFactor();

                    this.ListUnEquipRuneItem.Add(eachItem);
                }
            }
        }

        return ListUnEquipRuneItem;
    }

    public int TreeIndex { get { return this.m_nTreeIndex; } set { this.m_nTreeIndex = value; } }

    /// <summary>
    /// Assigning the same value is ignored; any other value refreshes factors and marks the
    /// character changed.
    /// </summary>
    public int Reinforce
    {
        get
        {
            return m_nReinforce;
        }
        set
        {
            if (m_nReinforce != value)
            {
                m_nReinforce = value;
                RefreshFactor();
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// Changing rank resets enhancement progress, because the group nodes that GetLastNode and
    /// GetGroupsAtRank return depend on Rank.
    /// </summary>
    public int Rank
    {
        get
        {
            return m_nRank;
        }
        set
        {
            if (m_nRank != value)
            {
                m_nRank = value;
                // Only the normal enhance groups are cleared; the extra-enhance groups are kept
                // across a rank change.
                ClearEnhanceGroup();
                RefreshFactor();
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// Like Reinforce, only a real change triggers the factor refresh and the change flag.
    /// </summary>
    public int AwakeningRank
    {
        get
        {
            return m_nAwakeningRank;
        }
        set
        {
            if (m_nAwakeningRank != value)
            {
                m_nAwakeningRank = value;
                RefreshFactor();
                SetModifier(true);
            }
        }
    }
   
    /// <summary>
    /// Assigning a template marks the data changed but does not reset the cached level table or the
    /// enhance tables loaded from an earlier template.
    /// </summary>
    public CharacterTemplateData CharacterTemplate { get { return this.m_CharacterTemplate; } set { this.m_CharacterTemplate = value; SetModifier(true); } }

    /// <summary>
    /// Assigning a UUID marks the character changed, so Parse always leaves the change flag set.
    /// </summary>
    public override string UUID
    {
        set
        {
            this.m_UUID = value;
            SetModifier(true);
        }
        get
        {
            return m_UUID;
        }
    }

    /// <summary>
    /// Every assignment stores the previous value in m_lBackUpExp first; the level is not
    /// recalculated and no level-up callback fires.
    /// </summary>
    public long EXP
    {
        get
        {
            return this.m_lExp;
        }
        set
        {
            m_lBackUpExp = m_lExp;

            this.m_lExp = value;
            SetModifier(true);
        }
    }

    /// <summary>
    /// Clears the local groups and the factor table's copy together so both stay aligned by index.
    /// </summary>
    public void ClearEnhanceGroup()
    {
        if (this.m_ListGroupEnhance == null)
        {
            this.m_ListGroupEnhance = new List<stEnhanceLevelGroup>();
        }

        this.m_ListGroupEnhance.Clear();

        if (this.FACTOR_TABLE != null)
        {
            this.FACTOR_TABLE.ClearEnhanceGroup();
        }

        SetModifier(true);
    }

    /// <summary>
    /// Out-of-range indexes are ignored; the factor table is updated at the same index, so the two
    /// lists must keep the same order.
    /// </summary>
    public void ChangeEnhanceGroup(int index, stEnhanceLevelGroup newData)
    {
        if (this.m_ListGroupEnhance == null || this.m_ListGroupEnhance.Count <= index)
        {
            return;
        }

        this.m_ListGroupEnhance[index] = newData;

        if (this.FACTOR_TABLE != null)
        {
            this.FACTOR_TABLE.ChangeEnhanceGroup(index, newData);
        }

        SetModifier(true);
    }

    /// <summary>
    /// Requires the list to exist; callers such as Parse run ClearEnhanceGroup first, which creates
    /// it.
    /// </summary>
    public void AddEnhanceGroup(stEnhanceLevelGroup groupData)
    {
        this.m_ListGroupEnhance.Add(groupData);

        if (this.FACTOR_TABLE != null)
        {
            this.FACTOR_TABLE.AddEnhanceGroup(groupData);
        }

        SetModifier(true);
    }

    /// <summary>
    /// The getter creates the list on demand and counts that as a change.
    /// </summary>
    public List<stEnhanceLevelGroup> ENHANCE_GROUP
    {
        get
        {
            if (this.m_ListGroupEnhance == null)
            {
                this.m_ListGroupEnhance = new List<stEnhanceLevelGroup>();
                SetModifier(true);
            }

            return this.m_ListGroupEnhance;
        }
        
        // A null assignment is replaced by an empty list, and factors are rebuilt from the new
        // groups.
        set
        {
            this.m_ListGroupEnhance = value;
            if (this.m_ListGroupEnhance == null)
            {
                this.m_ListGroupEnhance = new List<stEnhanceLevelGroup>();
            }

            RefreshFactor();
            SetModifier(true);
        }
    }

    /// <summary>
    /// Extra-enhance counterpart of ClearEnhanceGroup, clearing both the local list and the factor
    /// table's copy.
    /// </summary>
    public void ClearEx_EnhanceGroup()
    {
        if (this.m_ListGroupExEnhance == null)
        {
            this.m_ListGroupExEnhance = new List<stEnhanceLevelGroup>();
        }

        this.m_ListGroupExEnhance.Clear();

        if (this.FACTOR_TABLE != null)
        {
            this.FACTOR_TABLE.ClearExEnhanceGroup();
        }

        SetModifier(true);
    }

    /// <summary>
    /// Replaces one extra-enhance entry by index here and in the factor table; an index beyond the
    /// list is ignored.
    /// </summary>
    public void ChangeEx_EnhanceGroup(int index, stEnhanceLevelGroup newData)
    {
        if (this.m_ListGroupExEnhance == null || this.m_ListGroupExEnhance.Count <= index)
        {
            return;
        }

        this.m_ListGroupExEnhance[index] = newData;

        if (this.FACTOR_TABLE != null)
        {
            this.FACTOR_TABLE.ChangeExEnhanceGroup(index, newData);
        }

        SetModifier(true);
    }

    /// <summary>
    /// Appends to both lists; requires m_ListGroupExEnhance to exist, which ClearEx_EnhanceGroup
    /// makes sure of in Parse.
    /// </summary>
    public void AddEx_EnhanceGroup(stEnhanceLevelGroup groupData)
    {
        this.m_ListGroupExEnhance.Add(groupData);

        if (this.FACTOR_TABLE != null)
        {
            this.FACTOR_TABLE.AddExEnhanceGroup(groupData);
        }

        SetModifier(true);
    }

    /// <summary>
    /// Same on-demand creation and null handling as ENHANCE_GROUP, for the extra-enhance list.
    /// </summary>
    public List<stEnhanceLevelGroup> EX_ENHANCE_GROUP
    {
        get
        {
            if (this.m_ListGroupExEnhance == null)
            {
                this.m_ListGroupExEnhance = new List<stEnhanceLevelGroup>();
                SetModifier(true);
            }

            return this.m_ListGroupExEnhance;
        }

        set
        {
            this.m_ListGroupExEnhance = value;
            if (this.m_ListGroupExEnhance == null)
            {
                this.m_ListGroupExEnhance = new List<stEnhanceLevelGroup>();
            }

            RefreshFactor();
            SetModifier(true);
        }
    }

    /// <summary>
    /// Takes a snapshot of the current experience without changing it, so GET_BACK_UP_EXP can later
    /// be compared with EXP.
    /// </summary>
    public void BackUpExp()
    {
        this.m_lBackUpExp = this.m_lExp;
    }
    public long GET_BACK_UP_EXP
    {
        get
        {
            return this.m_lBackUpExp;
        }
    }
   
    /// <summary>
    /// Loads the level table named by the character template on first access; requires
    /// CharacterTemplate to be set.
    /// </summary>
    public LevelData LEVEL_DATA
    {
        get
        {
            if (this.m_LevelData == null)
            {
                this.m_LevelData = BaseManager<LevelupTable>.Instance.GetLevelData(this.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_LEVELUP_TABLE_ID));
            }

            return this.m_LevelData;
        }

        set
        {
            this.m_LevelData = value;

            // When a factor table already exists, it is moved to the level computed from the new
            // table; the assigned value must then be non-null.
            if (this.FACTOR_TABLE != null)
            {
                this.FACTOR_TABLE.ChangeLevel(this.m_LevelData.GetLevel(m_lExp), Reinforce, Rank, ENHANCE_GROUP, EX_ENHANCE_GROUP, true, AwakeningRank);
            }
        }
    }

    //------장비아이템 계산들-------

    public CharacterFactorTable FACTOR_TABLE
    {
        get
        {
            return m_CharacterFactorTable;
        }
        // Assigning a table immediately rebuilds all factors into it.
        set
        {
            m_CharacterFactorTable = value;
            RefreshFactor();
        }
    }

    /// <summary>
    /// Single entry point for rebuilding the factor table; it delegates the whole rebuild to
    /// _RefreshItemFactor.
    /// </summary>
    public void RefreshFactor()
    {

        _RefreshItemFactor();
    }

    /// <summary>
    /// Rebuilds the factor table in a fixed order: base level and ranks, then per-sub-type item
    /// growth, then set bonuses, then runes. Clearing comes first so items that were taken off
    /// leave no stats behind.
    /// </summary>
    private void _RefreshItemFactor()
    {
        if (FACTOR_TABLE == null)
        {
            return;
        }

        // Level, reinforce, rank, both enhance lists and awakening rank are pushed before any item
        // data is added.
        FACTOR_TABLE.ChangeLevel(LEVEL, Reinforce, Rank, ENHANCE_GROUP, EX_ENHANCE_GROUP, true, AwakeningRank);

        // 기존에 셋팅된 아이템 팩터 정보를 클리어한다.
        FACTOR_TABLE.ClearSetItemData();

        // Growth data is removed under every sub-type name, whether or not an item of that
        // sub-type was equipped before.
        string[] strSubTypeNames = Enum.GetNames(typeof(eItemSubTypeData));
        if (strSubTypeNames != null)
        {
            for (int i = 0; i < strSubTypeNames.Length; i++)
            {
                // 기존에 셋팅된 아이템 팩터 정보를 클리어한다.
                FACTOR_TABLE.RemoveGrowTemplateData(strSubTypeNames[i]);
            }
        }


        // 세츠 아이템 획득개수 정보
        Dictionary<string, List<int>> dicSetItemSuccessInfo = new Dictionary<string, List<int>>();


        // Entries must be non-null and have a Template, because this loop reads them without
        // checks.
        foreach (ItemInstanceInfo invenItem in ListItemInfo)
        {
            // Flags and runes contribute no per-sub-type growth here; runes are handled by
            // _RefreshRuneItemFactor.
            if (invenItem.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_FLAG
                || BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(invenItem.Template.ItemSubType) == true)
            {
                continue;
            }

            // Growth data is keyed by the sub-type enum name, the same names cleared above.
            FACTOR_TABLE.AddGrowTemplateData(((eItemSubTypeData)invenItem.Template.ItemSubType).ToString("F"), invenItem.ITEM_GROWTEMPLATE);

           
            // 세트 아이템이나??
            string strSetID = invenItem.Template.SetID;

            // 세트 아이템ID이 번호가 있나요??
            if (string.IsNullOrEmpty(strSetID) == false)
            {
                // Groups the template IDs of equipped items by set ID. Example: two items from one
                // set give that key a list of two IDs.
                List<int> list;

                // 저장되있는지 살펴보는 것!!
                if (dicSetItemSuccessInfo.ContainsKey(strSetID) == false)
                {
                    list = new List<int>();
                    dicSetItemSuccessInfo.Add(strSetID, list);
                }
                else
                {
                    // TryGetValue(key, out value)는 key가 object의 key 컬렉션에 들어 있으면 true를 반환합니다. 그렇지 않으면 false를 반환합니다.
                    dicSetItemSuccessInfo.TryGetValue(strSetID, out list);
                }

                // 리스트에 추가해라!
                list.Add(invenItem.Template.ItemTemplateID);
            }
        }

        //==========================
        // 세트아이템 효과 적용
        //==========================
        foreach (var item in dicSetItemSuccessInfo)
        {
            // key에 해당하는 set아이템을 찾아서...
            SetItemTemplate setItemTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(item.Key);
            if (setItemTemplate == null)
            {
                // 새로운 세트 아이템인데 아직 매니저에 정의가 안되었다면...
                continue;
            }

            // The set template turns the collected template IDs into a bonus; a null result means
            // the items present give no bonus.
            GrowTemplateData growTemplateData = setItemTemplate.CreateGrowTemplateData(item.Value);
            if (growTemplateData == null)
            {
                // 세트 효과가 적용되지 않은 셋트 아이템일 경우
                continue;
            }

            FACTOR_TABLE.AddSetItemData(item.Key, growTemplateData);
        }

        // Runs last because set data was cleared above and the rune pass adds its set bonuses on
        // top of the gear set bonuses.
        _RefreshRuneItemFactor();
    }

    /// <summary>
    /// Rebuilds only rune growth and rune set bonuses. Called on its own it expects FACTOR_TABLE to
    /// be non-null, and it does not clear set data from earlier calls.
    /// </summary>
    public void _RefreshRuneItemFactor()
    {
        Dictionary<string, List<int>> dicSetItemSuccessInfo = new Dictionary<string, List<int>>();
        // Only rune growth is cleared here; gear set bonuses added by _RefreshItemFactor are kept.
        FACTOR_TABLE.ClearRuneGrowTemplateData();


        // Each rune's growth data is added without a sub-type key, so several runes of the same
        // colour all contribute.
        foreach (ItemInstanceInfo invenItem in ListItemInfo)
        {
           
            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(invenItem.Template.ItemSubType) == false)
            {
                continue;
            }

            FACTOR_TABLE.AddRuneGrowTemplateData(invenItem.ITEM_GROWTEMPLATE);


            // 세트 아이템이나??
            string strSetID = invenItem.Template.SetID;

            // 세트 아이템ID이 번호가 있나요??
            if (string.IsNullOrEmpty(strSetID) == false)
            {
                List<int> list;

                // 저장되있는지 살펴보는 것!!
                if (dicSetItemSuccessInfo.ContainsKey(strSetID) == false)
                {
                    list = new List<int>();
                    dicSetItemSuccessInfo.Add(strSetID, list);
                }
                else
                {
                    // TryGetValue(key, out value)는 key가 object의 key 컬렉션에 들어 있으면 true를 반환합니다. 그렇지 않으면 false를 반환합니다.
                    dicSetItemSuccessInfo.TryGetValue(strSetID, out list);
                }

                // 리스트에 추가해라!
                list.Add(invenItem.Template.ItemTemplateID);
            }
        }

        //==========================
        // 세트아이템 효과 적용
        //==========================
        foreach (var item in dicSetItemSuccessInfo)
        {
            // key에 해당하는 set아이템을 찾아서...
            SetItemTemplate setItemTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(item.Key);
            if (setItemTemplate == null)
            {
                // 새로운 세트 아이템인데 아직 매니저에 정의가 안되었다면...
                continue;
            }

            GrowTemplateData growTemplateData = setItemTemplate.CreateGrowTemplateData(item.Value);
            if (growTemplateData == null)
            {
                // 세트 효과가 적용되지 않은 셋트 아이템일 경우
                continue;
            }

            FACTOR_TABLE.AddSetItemData(item.Key, growTemplateData);
        }
    }
    /// <summary>
    /// Packs a group and a level into one int, with the group in the high 16 bits. Example: group
    /// 3, level 7 gives (3 &lt;&lt; 16) + 7 = 196615.
    /// </summary>
    private int _GetEnhanceIntForm(int nGroup, int nLevel)
    {
        // A value above 0xffff would overflow its 16-bit field, so the pair is stored as 0
        // instead, which reads back as group 0, level 0.
        if (nGroup > 0xffff || nLevel > 0xffff)
            return 0;

        return (nGroup << 16) + nLevel;
    }

    /// <summary>
    /// One packed int per enhance entry, in list order, for the ENHANCE_LIST key.
    /// </summary>
    public JSONArray GetEnhanceGroupIntForm()
    {
        JSONArray arr = JSONDataStruct.MakeArray();

        for (int i = 0; i < ENHANCE_GROUP.Count; ++i)
        {
            arr.Add(_GetEnhanceIntForm(ENHANCE_GROUP[i].nGroupNumber, ENHANCE_GROUP[i].nLevel));
        }

        return arr;
    }

    /// <summary>
    /// Packed extra-enhance entries, in list order, for the EX_ENHANCE_LIST key.
    /// </summary>
    public JSONArray GetExEnhanceGroupIntForm()
    {
        JSONArray arr = JSONDataStruct.MakeArray();

        for (int i = 0; i < EX_ENHANCE_GROUP.Count; ++i)
        {
            arr.Add(_GetEnhanceIntForm(EX_ENHANCE_GROUP[i].nGroupNumber, EX_ENHANCE_GROUP[i].nLevel));
        }

        return arr;
    }

    /// <summary>
    /// Reverses _GetEnhanceIntForm. Example: 196615 &gt;&gt; 16 gives group 3 and 196615 % 65536
    /// gives level 7.
    /// </summary>
    public static stEnhanceLevelGroup ParseEnhance_IntFormed(int intForm)
    {
        int group = intForm >> 16;
        int level = intForm % 65536;

        return new stEnhanceLevelGroup(group, level);
    }

    /// <summary>
    /// Makes sure the view types with values 1 to 5 exist, adding the missing ones as visible;
    /// values already stored are kept.
    /// </summary>
    public void InitCostumeView()
    {
        int Index = 1;

        if (this.m_dicCostumeView == null)
            this.m_dicCostumeView = new Dictionary<string, bool>();

        // The loop casts the integers 1 to 5 to the view enum and uses their names as keys,
        // matching the key format used elsewhere.
        for (Index = 1; Index <= 5; ++Index)
        {
            if (this.m_dicCostumeView.ContainsKey(((eMainCharacterCostumeViewType)Index).ToString("F")) == false)
            {
                this.m_dicCostumeView.Add(((eMainCharacterCostumeViewType)Index).ToString("F"), true);
            }
        }
    }

    /// <summary>
    /// Rebuilds the destiny list from the template's destiny data: the main entry first, then the
    /// first-tier and second-tier sub entries in table order, all new and not complete. Missing
    /// template or data leaves the list untouched.
    /// </summary>
    public void InitDestinyData()
    {
        if (m_CharacterTemplate == null)
            return;

        string strDestinyData = m_CharacterTemplate.GetString(eCharacterTemplateDataType.DESTINY_DATA_ID);

        if (string.IsNullOrEmpty(strDestinyData))
            return;

        DestinyData destinyData = BaseManager<DestinyDataManager>.Instance.GetDestinyData(strDestinyData);
        if (destinyData == null)
            return;

        // 딸려있던 데이터들은 초기화 해준다
        m_listDestinyInstanceData.Clear();

        // 메인 데스티니 넣고요
        DestinyInstanceData instance = new DestinyInstanceData();
        // Each entry remembers the destiny data ID it came from through PARENT_DATA_ID.
        instance.TEMPLATE_ID = destinyData.MAIN_DESTINY_TID;
        instance.PARENT_DATA_ID = strDestinyData;
        m_listDestinyInstanceData.Add(instance);

        // 1차 서브 데스티니
        if (destinyData.LIST_FIRST_SUB_DESTINY_TID != null)
        {
            for (int i = 0; i < destinyData.LIST_FIRST_SUB_DESTINY_TID.Count; i++)
            {
                instance = new DestinyInstanceData();
                instance.TEMPLATE_ID = destinyData.LIST_FIRST_SUB_DESTINY_TID[i];
                instance.PARENT_DATA_ID = strDestinyData;
                m_listDestinyInstanceData.Add(instance);
            }
        }

        // 2차 서브 데스티니
        if (destinyData.LIST_SECOND_SUB_DESTINY_TID != null)
        {
            for (int i = 0; i < destinyData.LIST_SECOND_SUB_DESTINY_TID.Count; i++)
            {
                instance = new DestinyInstanceData();
                instance.TEMPLATE_ID = destinyData.LIST_SECOND_SUB_DESTINY_TID[i];
                instance.PARENT_DATA_ID = strDestinyData;
                m_listDestinyInstanceData.Add(instance);
            }
        }
    }

    /// <summary>
    /// Replaces every entry with the same TEMPLATE_ID and appends only when none matched, so
    /// loading saved entries updates the ones InitDestinyData created.
    /// </summary>
    public void AddDestinyInstanceData(DestinyInstanceData instanceData)
    {
        if (m_listDestinyInstanceData == null)
            m_listDestinyInstanceData = new List<DestinyInstanceData>();

        bool bFind = false;
        // The loop does not stop at the first match, so duplicate template IDs are all
        // overwritten.
        for (int i = 0; i < m_listDestinyInstanceData.Count; i++)
        {
            if (m_listDestinyInstanceData[i].TEMPLATE_ID == instanceData.TEMPLATE_ID)
            {
                m_listDestinyInstanceData[i] = instanceData;

                bFind = true;
            }
        }

        if (bFind == false)
            m_listDestinyInstanceData.Add(instanceData);
    }

    /// <summary>
    /// Returns the first entry with this template ID, skipping null entries; a null list gives
    /// null.
    /// </summary>
    public DestinyInstanceData GetDestinyInstanceData(string strTemplateID)
    {
        if (m_listDestinyInstanceData == null)
            return null;

        for (int i = 0; i < m_listDestinyInstanceData.Count; i++)
        {
            if (m_listDestinyInstanceData[i] == null)
                continue;

            if (m_listDestinyInstanceData[i].TEMPLATE_ID == strTemplateID)
            {
                return m_listDestinyInstanceData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Serializes through ToDictionary and disposes the temporary JSON object once the string has
    /// been produced.
    /// </summary>
    public override string ToString()
    {
        JSONObject _Object = this.ToDictionary();
        string strData = _Object.ToString();
        _Object.Dispose();

        return strData;
    }

    /// <summary>
    /// Same layout as ToDictionary, except that EQUIP_ITEM_LIST holds each item's full dictionary
    /// instead of its UUID.
    /// </summary>
    public JSONObject ToDictionaryToClient()
    {
        JSONObject _Object = JSONDataStruct.MakeDictionary();
        _Object["UUID"] = UUID;
        _Object["TREE_INDEX"] = TreeIndex;
        _Object["RANK"] = Rank;
        _Object["AWAKENING_RANK"] = AwakeningRank;
        _Object["EXP"] = EXP;

        if (0 < this.ENHANCE_GROUP.Count)
        {
            JSONArray dicEnhanceListData = this.GetEnhanceGroupIntForm();
            _Object.Add("ENHANCE_LIST", dicEnhanceListData);
        }

        if (0 < this.EX_ENHANCE_GROUP.Count)
        {
            JSONArray dicExEnhanceListData = this.GetExEnhanceGroupIntForm();
            _Object.Add("EX_ENHANCE_LIST", dicExEnhanceListData);
        }

        if (0 < this.ListItemInfo.Count)
        {
            JSONArray dicArray = JSONDataStruct.MakeArray();

            // Each equipped item is written through its own ToDictionary.
            foreach (ItemInstanceInfo itemInstance in this.ListItemInfo)
            {
                dicArray.Add(itemInstance.ToDictionary());
            }
            _Object.Add("EQUIP_ITEM_LIST", dicArray);
        }

        if (this.m_listDestinyInstanceData != null && m_listDestinyInstanceData.Count > 0)
        {
            JSONArray dicArray = JSONDataStruct.MakeArray();
            for (int i = 0; i < m_listDestinyInstanceData.Count; i++)
            {
                if (m_listDestinyInstanceData[i] == null)
                    continue;

                JSONObject jsonDic = JSONDataStruct.MakeDictionary();
                jsonDic.Add("TEMPLATE_ID", m_listDestinyInstanceData[i].TEMPLATE_ID);
                jsonDic.Add("PARENT_DATA_ID", m_listDestinyInstanceData[i].PARENT_DATA_ID);
                jsonDic.Add("COMPATE", m_listDestinyInstanceData[i].COMPLETE);

                dicArray.Add(jsonDic);
            }

            _Object.Add("DESTINY_INSTANCE_DATA", dicArray);
        }

        // Costume view flags are written only for the main character; other characters leave out
        // the key.
        if (m_dicCostumeView != null && this.IsMain == true)
        {
            JSONArray dicArray = JSONDataStruct.MakeArray();
            foreach (var data in m_dicCostumeView)
            {
                JSONObject jsonDic = JSONDataStruct.MakeDictionary();

                jsonDic.Add("ENUM_TYPE", data.Key);
                jsonDic.Add("VIEW", data.Value);

                dicArray.Add(jsonDic);
            }

            _Object.Add("COSTUME_VIEW", dicArray);
        }

        return _Object;
    }
    
    /// <summary>
    /// Persistent form: equipped items are stored as UUIDs only, and ParseEquipItem later resolves
    /// them against a source character.
    /// </summary>
    public override JSONObject ToDictionary()
    {
        JSONObject _Object = JSONDataStruct.MakeDictionary();
        _Object["UUID"] = UUID;
        _Object["TREE_INDEX"] = TreeIndex;
        _Object["RANK"] = Rank;
        _Object["AWAKENING_RANK"] = AwakeningRank;
        _Object["EXP"] = EXP;

        if (0 < this.ENHANCE_GROUP.Count)
        {
            JSONArray dicEnhanceListData = this.GetEnhanceGroupIntForm();
            _Object.Add("ENHANCE_LIST", dicEnhanceListData);
        }

        if (0 < this.EX_ENHANCE_GROUP.Count)
        {
            JSONArray dicExEnhanceListData = this.GetExEnhanceGroupIntForm();
            _Object.Add("EX_ENHANCE_LIST", dicExEnhanceListData);
        }

        if (0 < this.ListItemInfo.Count)
        {
            JSONArray dicArray = JSONDataStruct.MakeArray();

            // Only UUIDs are written, so reading this back requires the item instances to exist
            // elsewhere.
            foreach (ItemInstanceInfo itemInstance in this.ListItemInfo)
            {                
                dicArray.Add(itemInstance.UUID);
            }
            _Object.Add("EQUIP_ITEM_LIST", dicArray);
        }

        if (this.m_listDestinyInstanceData != null && m_listDestinyInstanceData.Count > 0)
        {
            JSONArray dicArray = JSONDataStruct.MakeArray();
            for (int i = 0; i < m_listDestinyInstanceData.Count; i++)
            {
                if (m_listDestinyInstanceData[i] == null)
                    continue;

                JSONObject jsonDic = JSONDataStruct.MakeDictionary();
                jsonDic.Add("TEMPLATE_ID", m_listDestinyInstanceData[i].TEMPLATE_ID);
                jsonDic.Add("PARENT_DATA_ID", m_listDestinyInstanceData[i].PARENT_DATA_ID);
                jsonDic.Add("COMPATE", m_listDestinyInstanceData[i].COMPLETE);

                dicArray.Add(jsonDic);
            }

            _Object.Add("DESTINY_INSTANCE_DATA", dicArray);
        }

        if (m_dicCostumeView != null && this.IsMain == true)
        {
            JSONArray dicArray = JSONDataStruct.MakeArray();
            foreach (var data in m_dicCostumeView)
            {
                JSONObject jsonDic = JSONDataStruct.MakeDictionary();

                jsonDic.Add("ENUM_TYPE", data.Key);
                jsonDic.Add("VIEW", data.Value);

                dicArray.Add(jsonDic);
            }

            _Object.Add("COSTUME_VIEW", dicArray);
        } 

        return _Object;
    }
    
    /// <summary>
    /// Input that does not parse to a JSON object gives a null object, which Parse(JSONObject)
    /// rejects with false.
    /// </summary>
    public override bool Parse(string jsonData)
    {
        JSONObject _Object = SimpleJSON.JSON.Parse(jsonData) as JSONObject;
        bool result = Parse(_Object);

        if (_Object != null)
            _Object.Dispose();

        return result;
    }

    /// <summary>
    /// Restores the fields, then builds templates and the factor table through
    /// SetCharacterTemplate; items are not restored here and are handled by ParseEquipItem.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        TreeIndex = JSONDataStruct.GetDataInt(dicData, "TREE_INDEX");
        // The Rank setter clears enhance groups and refreshes factors, which does nothing while no
        // factor table exists yet.
        Rank = JSONDataStruct.GetDataInt(dicData, "RANK");
        AwakeningRank = JSONDataStruct.GetDataInt(dicData, "AWAKENING_RANK");
        // Assigning through EXP also stores the old value as the backup experience.
        EXP = JSONDataStruct.GetDataLong(dicData, "EXP");
        // Clearing again makes sure the list exists and is empty before the saved entries are
        // appended.
        ClearEnhanceGroup();

        if (JSONDataStruct.ContainsKey(dicData, "ENHANCE_LIST"))
        {
            // Each element is a packed group and level pair, unpacked by ParseEnhance_IntFormed.
            JSONArray arrEnhance = JSONDataStruct.GetDataObject(dicData, "ENHANCE_LIST") as JSONArray;
            if (arrEnhance != null)
            {
                for (int i = 0; i < arrEnhance.Count; ++i)
                {
                    int tmpIntForm = arrEnhance[i].AsInt;
                    AddEnhanceGroup(ParseEnhance_IntFormed(tmpIntForm));
                }
            }
        }

        // Extra-enhance entries are restored in the same way, into a freshly cleared list.
        ClearEx_EnhanceGroup();

        if (JSONDataStruct.ContainsKey(dicData, "EX_ENHANCE_LIST"))
        {
            JSONArray arrExEnhance = JSONDataStruct.GetDataObject(dicData, "EX_ENHANCE_LIST") as JSONArray;
            if (arrExEnhance != null)
            {
                for (int i = 0; i < arrExEnhance.Count; ++i)
                {
                    int tmpIntForm = arrExEnhance[i].AsInt;
                    AddEx_EnhanceGroup(ParseEnhance_IntFormed(tmpIntForm));
                }
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "DESTINY_INSTANCE_DATA") == true)
        {
            JSONArray valueList = JSONDataStruct.GetDataObject(dicData, "DESTINY_INSTANCE_DATA") as JSONArray;
            if (valueList != null)
            {
                for (int i = 0; i < valueList.Count; i++)
                {
                    JSONObject _value = valueList[i].AsObject;

                    if (_value == null)
                        continue;

                    DestinyInstanceData datas = new DestinyInstanceData();
                    datas.TEMPLATE_ID = JSONDataStruct.GetDataString(_value, "TEMPLATE_ID");
                    datas.PARENT_DATA_ID = JSONDataStruct.GetDataString(_value, "PARENT_DATA_ID");
                    // The key COMPATE matches the one written by ToDictionary and
                    // ToDictionaryToClient.
                    datas.COMPLETE = JSONDataStruct.GetDataBool(_value, "COMPATE");

                    AddDestinyInstanceData(datas);
                }
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "COSTUME_VIEW") == true)
        {
            if (this.m_dicCostumeView == null)
                this.m_dicCostumeView = new Dictionary<string, bool>();

            JSONArray dicViewTypeValue = JSONDataStruct.GetDataObject(dicData, "COSTUME_VIEW") as JSONArray;
            if (dicViewTypeValue != null)
            {
                for (int i = 0; i < dicViewTypeValue.Count; ++i)
                {
                    JSONObject dicValue = dicViewTypeValue[i].AsObject;

                    if (dicValue == null)
                        continue;

                    string strEnumType = JSONDataStruct.GetDataString(dicValue, "ENUM_TYPE");
                    bool bView = JSONDataStruct.GetDataBool(dicValue, "VIEW");

                    // Goes through SetCostumeView so existing keys are overwritten and new ones
                    // added.
                    this.SetCostumeView(strEnumType, bView);
                }
            }
        }

        // Runs last so the factor table is built from the rank, experience and enhance groups
        // parsed above.
        SetCharacterTemplate();
        return true;
    }

    /// <summary>
    /// Copies equipped items for a duplicate: each UUID is looked up on _CopyData, a new instance
    /// is created and filled from the original, and it is added unless that UUID is already
    /// equipped. Factors are not refreshed here.
    /// </summary>
    public bool ParseEquipItem(JSONObject dicData, CharacterInstanceData _CopyData)
    {
        JSONArray dicArray = dicData["EQUIP_ITEM_LIST"] as JSONArray;

        if (dicArray != null)
        {
            for (int i = 0; i < dicArray.Count; ++i)
            {
                // uuid로부터 아이템 찾기
                ItemInstanceInfo itemInfo = _CopyData.GetPartItem(dicArray[i]);

                if (itemInfo != null)
                {
                    // Creating a separate instance means later changes to the copy's items do not
                    // touch the source character's items.
                    ItemInstanceInfo instance = BaseManager<ItemManager>.Instance.CreateItem(itemInfo.TemplateID, true);

                    if (instance != null)
                    {
                        // The new instance takes over the original's serialized state, UUID
                        // included, so the duplicate check below compares against the source
                        // UUIDs.
                        instance.Parse(itemInfo.ToDictionary());

                        // 장착
                        if (IsValidItem(instance.UUID) == false)
                        {
                            // Added straight to the list, so the change flag, item state and
                            // factor refresh are left to the caller.
                            ListItemInfo.Add(instance);
                        }
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Derives the template from TreeIndex, sets IsMain from the template category, loads the level
    /// table, and builds the factor table from the current values. The tree node and the template
    /// must both be found.
    /// </summary>
    private void SetCharacterTemplate()
    {
        CharTreeNode charTreeData = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(TreeIndex);

        // Assigning the template through the property also marks the character modified.
        CharacterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(charTreeData.m_nCharacterTemplate);

        eCharacterCategory eCategory = (eCharacterCategory)CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);

        // 주인공 캐릭터인지 설정
        if (eCategory == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            IsMain = true;
        }
        else
        {
            IsMain = false;
        }

        string strLevelupID = CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_LEVELUP_TABLE_ID);

        // Assigned before FACTOR_TABLE, so on a first parse the setter finds no factor table and
        // skips its level update.
        LEVEL_DATA = BaseManager<LevelupTable>.Instance.GetLevelData(strLevelupID);
        // Assigning the factor table runs RefreshFactor immediately, before PARENT and the enhance
        // tables below are attached to it.
        FACTOR_TABLE = BaseManager<CharacterManager>.Instance.GetGrowFactor(CharacterTemplate, this.LEVEL, this.Reinforce, this.Rank, ENHANCE_GROUP, EX_ENHANCE_GROUP, 0, this.AwakeningRank);
        // Gives the factor table a reference back to this character.
        FACTOR_TABLE.PARENT = this;
        FACTOR_TABLE.ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(CharacterTemplate);
        FACTOR_TABLE.EX_ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterExEnhance(CharacterTemplate);
        FACTOR_TABLE.AWAKENING_ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterAwakeningEnhance(CharacterTemplate);
    }

    /// <summary>
    /// Ability IDs of completed destiny entries that have template data, in list order; a null list
    /// gives null and no completed entries give an empty list.
    /// </summary>
    public List<int> GetDestinyAbillity()
    {
        if (m_listDestinyInstanceData == null)
            return null;

        List<int> ret = new List<int>();

        for (int i = 0; i < m_listDestinyInstanceData.Count; i++)
        {
            if (m_listDestinyInstanceData[i].COMPLETE && m_listDestinyInstanceData[i].TEMPLATE_DATA != null)
                ret.Add(m_listDestinyInstanceData[i].TEMPLATE_DATA.ABILITY_ID);
        }

        return ret;
    }

    /// <summary>
    /// Always returns a new instance, even when Parse failed, so a caller cannot tell a failed
    /// parse from the returned object alone.
    /// </summary>
    public static CharacterInstanceData ParseToInstance(string strData)
    {
        CharacterInstanceData ret = new CharacterInstanceData();
        ret.Parse(strData);

        return ret;
    }

    /// <summary>
    /// Same as the string overload but starts from an already parsed JSON object; the Parse result
    /// is not returned either.
    /// </summary>
    public static CharacterInstanceData ParseToInstance(JSONObject dicData)
    {
        CharacterInstanceData ret = new CharacterInstanceData();
        ret.Parse(dicData);

        return ret;
    }

    /// <summary>
    /// Compares the level with a fixed 50 rather than with the level table's max; it reads
    /// m_LevelData directly, so the level table must already be loaded.
    /// </summary>
    public bool IsMaxLvl()
    {
        if (m_LevelData.GetLevel(m_lExp) >= 50)
            return true;

        return false;
    }

    /// <summary>
    /// True from Rank 6 upward.
    /// </summary>
    public bool DoesCharAnnounceRank()
    {
        if (Rank >= 6)
            return true;

        return false;

    }
    /// <summary>
    /// True from AwakeningRank 6 upward.
    /// </summary>
    public bool DoesCharAnnounceAwaken()
    {
        if (AwakeningRank >= 6)
            return true;

        return false;
    }

    /// <summary>
    /// Builds an independent duplicate: plain fields through Parse, then copies of the equipped
    /// items, then passive stats, then one final refresh.
    /// </summary>
    public CharacterInstanceData CopyCharacter()
    {
        CharacterInstanceData ret = new CharacterInstanceData();
        if (ret != null)
        {
            // Parse builds the copy's own template, level table and factor table from this
            // character's values.
            ret.Parse(ToDictionary());
            // Items are copied into new instances from this character's equipped list rather than
            // shared.
            ret.ParseEquipItem(this.ToDictionary(), this);
            // Passive stats are copied separately, so the copy keeps what this character's factor
            // table already holds for them.
            ret.FACTOR_TABLE.CopyPassiveStat(this.FACTOR_TABLE);
            // The copied items were added without a refresh, so the factor table is rebuilt once
            // they are all in place.
            ret.RefreshFactor();
        }

        return ret;
    }
}
