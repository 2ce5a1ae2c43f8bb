/*
 * Loads the item data tables, keeps them as in-memory lookups, and builds item instances from
 * them. Init registers one parse callback per table. The template callback sends four named sheets
 * to their own parsers and turns every other row into a typed template through _MakeTemplateData,
 * then indexes it by ID, group, wealth sub type and member card. CreateItem combines a template
 * with the level and enhance tables, rolls ability values through GetCalcAbility and adds skills.
 * Many getters return the stored objects themselves, and two list queries share one reusable list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Text;
using System.Linq;


/// <summary>
/// Every table lives in a dictionary or list filled by the Init callbacks. Lookup methods mostly
/// answer an unknown key with null, zero or the value type's default instead of throwing, so
/// callers must check what comes back.
/// </summary>
public class ItemManager : BaseManager<ItemManager>
{
    //---------------------------------------------------------------------------------------------
    // 데이터 파일 로딩
    //---------------------------------------------------------------------------------------------
    private JSONDataStruct m_jsonPrefabInfo = new JSONDataStruct();
    /// <summary>
    /// Template ID to template. When two rows share an ID, only the first one parsed is stored
    /// here.
    /// </summary>
    private Dictionary<int, BaseItemTemplate> m_dicItemTemplate = new Dictionary<int, BaseItemTemplate>();
    /// <summary>
    /// The first wealth template seen for each sub type. CreateWealth and TryGetWealthTemplate
    /// resolve a currency sub type to a concrete template through this map.
    /// </summary>
    private Dictionary<eItemSubTypeData, BaseItemTemplate> m_dicItemWelathTemplateBySubType = new Dictionary<eItemSubTypeData, BaseItemTemplate>();

    /// <summary>
    /// Ability ID to its stat type and MIN_VALUE/MAX_VALUE range. GetCalcAbility and the min/max
    /// getters read it, and it is cleared each time the ability file is parsed.
    /// </summary>
    private Dictionary<int, ItemAbilityData> m_dicItemAbility = new Dictionary<int, ItemAbilityData>();
    /// <summary>
    /// Info key string to ItemInfoData, filled from every ITEM_INFO_TABLE sheet except the five
    /// that LoadItemInfo routes to the UI map.
    /// </summary>
    private Dictionary<string, ItemInfoData> m_dicItemInfoData = new Dictionary<string, ItemInfoData>();

    /// <summary>
    /// The key packs grade and priority as (grade &lt;&lt; 8) | priority, so both loader and lookup
    /// must build it the same way.
    /// </summary>
    private Dictionary<int, stOptionChangeRequire> m_dicOptionChange = new Dictionary<int, stOptionChangeRequire>();

    /// <summary>
    /// Group ID to member templates. A template with several group IDs appears in several lists,
    /// and each list holds a template at most once.
    /// </summary>
    private Dictionary<string, List<BaseItemTemplate>> m_dicItemGroup = new Dictionary<string, List<BaseItemTemplate>>();

    /// <summary>
    /// Level-up table ID to its per-level data. CreateItem looks it up by the template's
    /// LevelUpTableID.
    /// </summary>
    private Dictionary<string, ItemLevelData> m_dicItemLevelData = new Dictionary<string, ItemLevelData>();

    /// <summary>
    /// Enhance table ID to its per-grade data. CreateItem looks it up by the template's
    /// ItemEnhanceID.
    /// </summary>
    private Dictionary<string, ItemEnhanceData> m_dicItemEnhanceData = new Dictionary<string, ItemEnhanceData>();

    /// <summary>
    /// Keyed by the row's GRADE value. A second row with the same grade makes Dictionary.Add throw
    /// during loading.
    /// </summary>
    private Dictionary<int, stItemEnhanceProbabilityInfo> m_dicItemEnhanceProbabilityData = new Dictionary<int, stItemEnhanceProbabilityInfo>();
    /// <summary>
    /// Keyed by category, one row per category. SLOT_SHARING_GROUP and INVENTORY_SLOT_INIT in these
    /// rows also feed the two collections below.
    /// </summary>
    private Dictionary<eItemRestrictCategory, stItemRestrictInfo> m_dicItemRestrictSetting = new Dictionary<eItemRestrictCategory, stItemRestrictInfo>();

    /// <summary>
    /// Sheets inside ITEM_TEMPLATE with these names hold settings rows, not item templates.
    /// LoadItemTemplateFile diverts them to their own parsers.
    /// </summary>
    private readonly string ItemTemplateSheetName1 = "ITEM_OPTION_CHANGE";
    private readonly string ItemTemplateSheetName2 = "EQUIP_ITEM_WEAPON_REINFORCE_TABLE";
    private readonly string ItemTemplateSheetName3 = "RESTRICT_CATEGORY_SETTING";
    private readonly string ItemTemplateSheetName4 = "EQUIP_ITEM_RUNE_SLOT_SETTING";
    /// <summary>
    /// Categories whose INVENTORY_SLOT_INIT is negative, in load order.
    /// </summary>
    private List<eItemRestrictCategory> m_InfiniteSlotCategories = new List<eItemRestrictCategory>();
    /// <summary>
    /// Sharing group number to the categories in that group, in load order. Group 0 is never stored
    /// here because zero means the category shares with no other.
    /// </summary>
    private Dictionary<int, List<eItemRestrictCategory>> m_SlotSharingDict = new Dictionary<int, List<eItemRestrictCategory>>();

    /// <summary>
    /// Only the member card sub type is ever used as a key. Its list collects the template ID of
    /// every member card row, including rows whose ID was already taken.
    /// </summary>
    private Dictionary<eItemSubTypeData, List<int>> m_dicItemMembercardItemID = new Dictionary<eItemSubTypeData, List<int>>();

    /// <summary>
    /// Keyed by the GRID_UI_TYPE string that item info returns. The GetUIData overloads resolve a
    /// template or info key to this entry in two steps.
    /// </summary>
    private Dictionary<string, ItemUIData> m_DictItemUI = new Dictionary<string, ItemUIData>();

    /// <summary>
    /// Rune slot rows in load order. The rune slot queries scan it linearly, so row order decides
    /// which setting is found first.
    /// </summary>
    List<RuneSlotSetting> m_ItemRuneSlotSettingList = new List<RuneSlotSetting>();

    /// <summary>
    /// Scratch list reused by GetItemTemplateList and GetEquipItemTemplateList. A list returned by
    /// one call is cleared and refilled by the next call to either method.
    /// </summary>
    List<BaseItemTemplate> tempList = new List<BaseItemTemplate>();
    #region <<< Load And Parser

    /// <summary>
    /// Drop table key to the per-level probabilities read by GetMaxLevel and
    /// GetDropItemProbability.
    /// </summary>
    private Dictionary<string, DropItemLevelData> m_dicDropItemLevelProbabilityData = new Dictionary<string, DropItemLevelData>();

    /// <summary>
    /// Registers each table with its parse callback. ITEM_TEMPLATE is requested with HIGH priority
    /// and the rest with NORMAL. Every lookup below stays empty until the matching callback has
    /// run.
    /// </summary>
    public override void Init()
    {
        //+ 아이템 템플릿 파일
        LoadDataFile("ITEM_TEMPLATE", LoadItemTemplateFile, eLoadDataPriority.HIGH);
        LoadDataFile("ITEM_INFO_TABLE", LoadItemInfo, eLoadDataPriority.NORMAL);

        //+ 아이템 프리팹데이터 파일
        LoadDataFile("ITEM_PREFAB_INFO", LoadItemClientTemplateFile, eLoadDataPriority.NORMAL);

        //+ 아이템 어빌리티 파일
        LoadDataFile("ITEM_ABILITY_DATA", LoadItemAbilityTemplateFile, eLoadDataPriority.NORMAL);
        LoadDataFile("ITEM_LEVELUP_TABLE", LoadItemLevelDataFile, eLoadDataPriority.NORMAL);
        LoadDataFile("ITEM_REINFORCE_TABLE", LoadItemEnhanceTableFile, eLoadDataPriority.NORMAL);
        LoadDataFile("ITEM_DROP_LEVEL_DATA", LoadItemDropLevelDataFile, eLoadDataPriority.NORMAL);
    }



    private void LoadItemClientTemplateFile(JSONNode root)
    {
        // The root is kept whole and unparsed. The prefab getters read entries from it on demand.
        m_jsonPrefabInfo.SetJSONData(root);
    }

    private void LoadItemTemplateFile(JSONNode root)
    {
        if (root == null)
            return;

        JSONObject jsonObj = root as JSONObject;
        if (jsonObj == null)
            return;

        // Each top-level key names a sheet. The four settings sheets are handled and skipped with
        // continue; every other sheet is treated as an array of template rows.
        foreach (var keyPack in jsonObj)
        {
            if (keyPack.Value == null) continue;

            if (keyPack.Key.Equals(ItemTemplateSheetName1))
            {
                _LoadOptionChange(keyPack.Value);
                continue;
            }
            else if (keyPack.Key.Equals(ItemTemplateSheetName2))
            {
                _LoadItemEnhanceProbability(keyPack.Value);
                continue;
            }
            else if (keyPack.Key.Equals(ItemTemplateSheetName3))
            {
                _LoadRestrictSetting(keyPack.Value);
                continue;
            }
            else if (keyPack.Key.Equals(ItemTemplateSheetName4))
            {
                _LoadRuneSlotSetting(keyPack.Value);
                continue;
            }

            // A sheet that reaches this point must be a JSON array, because its Count is read
            // without a null check.
            JSONArray jsonPack = keyPack.Value as JSONArray;
            JSONNode tempNode = null;

            for (int i = 0; i < jsonPack.Count; i++)
            {
                tempNode = jsonPack[i];
                if (tempNode == null) continue;

                // The row's INDEX becomes the template ID passed to _MakeTemplateData.
                int index = JSONDataStruct.GetDataInt(tempNode, "INDEX");

                BaseItemTemplate itemTemplate = _MakeTemplateData(index, tempNode);

                // _MakeTemplateData returns null for a TYPE it has no case for, so such rows are
                // dropped from every index.
                if (itemTemplate == null) continue;

                // A duplicate ID keeps the first template in the ID map. The later duplicate is
                // still added to groups and may still be recorded as a member card.
                if ((!m_dicItemTemplate.ContainsKey(itemTemplate.ItemTemplateID)))
                {
                    m_dicItemTemplate.Add(itemTemplate.ItemTemplateID, itemTemplate);
                }

                // Groups are registered for every parsed template, including duplicates, so group
                // lookups can reach templates that GetItemTemplate cannot.
                _AddGroup(itemTemplate);

                if (itemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_WEALTH)
                {
                    // Only the first wealth template of each sub type is kept. If two currency
                    // rows share a sub type, CreateWealth uses the earlier one.
                    if (!m_dicItemWelathTemplateBySubType.ContainsKey(itemTemplate.ItemSubType))
                    {
                        m_dicItemWelathTemplateBySubType.Add(itemTemplate.ItemSubType, itemTemplate);
                    }
                }

                if (itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD)
                {
                    // The member card list is created on the first member card row and appended to
                    // afterwards, so it keeps sheet order.
                    if (!m_dicItemMembercardItemID.ContainsKey(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD))
                    {
                        List<int> memberCardTemplateList = new List<int>();
                        memberCardTemplateList.Add(itemTemplate.ItemTemplateID);
                        m_dicItemMembercardItemID.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD, memberCardTemplateList);
                    }
                    else
                    {
                        m_dicItemMembercardItemID[eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD].Add(itemTemplate.ItemTemplateID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the template to each list named in ITEM_GROUP_ID, creating the list on first use. Null
    /// or empty group strings are skipped. The Contains check stops a template from entering the
    /// same group twice, for example when its group array names one group twice.
    /// </summary>
    private void _AddGroup(BaseItemTemplate itemTemplate)
    {
        if (itemTemplate == null) return;

        if (itemTemplate.ITEM_GROUP_ID == null) return;

        for (int i = 0; i < itemTemplate.ITEM_GROUP_ID.Count; i++)
        {
            string group = itemTemplate.ITEM_GROUP_ID[i];
            if (string.IsNullOrEmpty(group)) continue;

            List<BaseItemTemplate> groupList = null;
            // ContainsKey is followed by TryGetValue, so groupList is the stored list itself, and
            // adding to it updates the dictionary entry.
            if (m_dicItemGroup.ContainsKey(group))
            {
                m_dicItemGroup.TryGetValue(group, out groupList);
            }
            else
            {
                groupList = new List<BaseItemTemplate>();
                m_dicItemGroup.Add(group, groupList);
            }

            if (groupList.Contains(itemTemplate))
                continue;

            groupList.Add(itemTemplate);
        }
    }

    /// <summary>
    /// Parses one row per grade, holding the four stone-rank success chances and the level-decrease
    /// chance. Missing fields come back as whatever GetDataInt returns for an absent key.
    /// </summary>
    private void _LoadItemEnhanceProbability(JSONNode nodeData)
    {
        JSONArray arrayData = nodeData as JSONArray;
        foreach (JSONNode childData in arrayData)
        {
            stItemEnhanceProbabilityInfo enhanceProbability = new stItemEnhanceProbabilityInfo();
            enhanceProbability.m_Grade = JSONDataStruct.GetDataInt(childData, "GRADE");
            enhanceProbability.m_StoneRank_1_Enhance_Probability = JSONDataStruct.GetDataInt(childData, "STONE_RANK_1_ENHANCE_PROBABILITY");
            enhanceProbability.m_StoneRank_2_Enhance_Probability = JSONDataStruct.GetDataInt(childData, "STONE_RANK_2_ENHANCE_PROBABILITY");
            enhanceProbability.m_StoneRank_3_Enhance_Probability = JSONDataStruct.GetDataInt(childData, "STONE_RANK_3_ENHANCE_PROBABILITY");
            enhanceProbability.m_StoneRank_4_Enhance_Probability = JSONDataStruct.GetDataInt(childData, "STONE_RANK_4_ENHANCE_PROBABILITY");
            enhanceProbability.m_Level_Decrease_Probability = JSONDataStruct.GetDataInt(childData, "REINFORCE_LEVEL_DECREASE_PROBABILITY");

            int gradekey = enhanceProbability.m_Grade;

            m_dicItemEnhanceProbabilityData.Add(gradekey, enhanceProbability);
        }
    }

    /// <summary>
    /// Each top-level key is a level-up table ID whose value is an array of level rows. Field names
    /// come from eItemLevelProperty member names via ToString("F"), so the enum names must match
    /// the JSON keys exactly.
    /// </summary>
    private void LoadItemLevelDataFile(JSONNode root)
    {
        JSONObject jsonObj = root as JSONObject;
        if (jsonObj == null)
            return;

        foreach (var keyPack in jsonObj)
        {
            JSONArray jsonPack = keyPack.Value as JSONArray;

            ItemLevelData levelData = new ItemLevelData();
            foreach (JSONNode data in jsonPack)
            {
                // stItemLevelInfo can be filled field by field without new, so it is a struct, and
                // each row gets a fresh copy.
                stItemLevelInfo info;

                info.m_Level = data[eItemLevelProperty.LEVEL.ToString("F")].AsInt;
                info.m_Require_Gold_Cost = data[eItemLevelProperty.REQUIRE_GOLD_COST.ToString("F")].AsInt;
                info.m_Require_Exp = data[eItemLevelProperty.REQUIRE_EXP.ToString("F")].AsInt;

                // ABILITY is read as an array of strings. Each element is stored as text; turning
                // it into ability IDs is left to whoever reads the level data.
                JSONArray abilityData = data[eItemLevelProperty.ABILITY.ToString("F")].AsArray;
                info.m_listAbility = new List<string>();
                for (int i = 0; i < abilityData.Count; i++)
                {
                    info.m_listAbility.Add((string)abilityData[i]);
                }

                // The row's LEVEL value is the key inside ItemLevelData.
                levelData.AddLevel(info.m_Level, info);
            }

            // A duplicate table ID makes Dictionary.Add throw and stops the rest of this file.
            m_dicItemLevelData.Add(keyPack.Key, levelData);
        }
    }

    /// <summary>
    /// Each non-empty key is a drop table whose rows pair a LEVEL with a PROBABILITY. Both are
    /// handed to DropItemLevelData.AddData in row order.
    /// </summary>
    private void LoadItemDropLevelDataFile(JSONNode root)
    {
        if (root == null)
            return;

        JSONObject jsonObj = root as JSONObject;
        if (jsonObj == null)
            return;
        foreach (var keyPack in jsonObj)
        {
            if (string.IsNullOrEmpty(keyPack.Key)) continue;

            var _dropData = new DropItemLevelData();
            foreach (JSONNode childData in keyPack.Value as JSONArray)
            {
                stDropItemLevelProbabilityInfo levelProbability;

                levelProbability = new stDropItemLevelProbabilityInfo();
                levelProbability.m_Level = JSONDataStruct.GetDataInt(childData, "LEVEL");
                levelProbability.Probability = JSONDataStruct.GetDataInt(childData, "PROBABILITY");

                _dropData.AddData(levelProbability.m_Level, levelProbability.Probability);
            }
            m_dicDropItemLevelProbabilityData.Add(keyPack.Key, _dropData);
        }
    }

    /// <summary>
    /// Returns 0 for an unknown table key. Otherwise the answer comes from that table's
    /// GetMaxLevelCount.
    /// </summary>
    public int GetMaxLevel(string strKey)
    {
        if(!m_dicDropItemLevelProbabilityData.ContainsKey(strKey))
        {
            return 0;
        }
        return m_dicDropItemLevelProbabilityData[strKey].GetMaxLevelCount();
    }

    /// <summary>
    /// Returns 0 for an unknown table key, the same value a known table may give for a level it
    /// does not list.
    /// </summary>
    public int GetDropItemProbability(string strKey, int nLevel)
    {
        if(!m_dicDropItemLevelProbabilityData.ContainsKey(strKey))
        {

            return 0;
        }
        return m_dicDropItemLevelProbabilityData[strKey].GetProbability(nLevel);
    }

    /// <summary>
    /// Returns the stored object or null. Callers share one instance per table ID, so changing it
    /// affects every item holding it.
    /// </summary>
    public ItemLevelData GetItemLevelData(string strKey)
    {
        ItemLevelData outData = null;
        
        m_dicItemLevelData.TryGetValue(strKey, out outData);

        return outData;
    }

    /// <summary>
    /// Returns the stored object or null. CreateItem assigns this same shared object to
    /// ENHANCE_DATA.
    /// </summary>
    public ItemEnhanceData GetItemEnhanceData(string strKey)
    {
        ItemEnhanceData outData = null;

        m_dicItemEnhanceData.TryGetValue(strKey, out outData);

        return outData;
    }

    /// <summary>
    /// Each key is an enhance table ID holding per-grade rows. ABILITY_TYPE and INCREASE_FACTOR are
    /// parallel string arrays copied in order, so their entries pair up by index for whoever reads
    /// them.
    /// </summary>
    private void LoadItemEnhanceTableFile(JSONNode root)
    {
        JSONObject jsonObj = root as JSONObject;
        if (jsonObj == null)
            return;
        foreach (var keyPack in jsonObj)
        {
            JSONArray jsonPack = keyPack.Value as JSONArray;

            ItemEnhanceData enhanceData = new ItemEnhanceData();
            foreach (JSONNode data in jsonPack)
            {
                stItemEnhanceInfo info = default(stItemEnhanceInfo);

                info.m_Grade = data[eItemEnhanceProperty.GRADE.ToString("F")].AsInt;
                
                JSONArray abilityData = data[eItemEnhanceProperty.ABILITY_TYPE.ToString("F")].AsArray;
                
                info.m_listAbilityType = new List<string>();
                for(int i = 0; i < abilityData.Count; i++)
                {
                    info.m_listAbilityType.Add((string)abilityData[i]);
                }

                JSONArray factorData = data[eItemEnhanceProperty.INCREASE_FACTOR.ToString("F")].AsArray;
                
                info.m_listIncreaseFactor = new List<string>();
                for(int i = 0; i < factorData.Count; i++)
                {
                    info.m_listIncreaseFactor.Add((string)factorData[i]);
                }
                
                info.m_Require_Gold = data[eItemEnhanceProperty.REQUIRE_GOLD.ToString("F")].AsInt;
                
                enhanceData.AddEnhance(info.m_Grade, info);
            }

            // A duplicate table ID makes Dictionary.Add throw.
            m_dicItemEnhanceData.Add(keyPack.Key, enhanceData);
        }
    }

    /// <summary>
    /// A grade with no row yields the default value of stItemEnhanceProbabilityInfo, so callers
    /// cannot tell a missing grade from one loaded with default values.
    /// </summary>
    public stItemEnhanceProbabilityInfo GetEnhanceProbability(int nGrade)
    {
        int gradeKey = nGrade;

        stItemEnhanceProbabilityInfo enhaceProbability;
        m_dicItemEnhanceProbabilityData.TryGetValue(gradeKey, out enhaceProbability);

        return enhaceProbability;
    }



    /// <summary>
    /// Exposes the stored list itself, so callers must not modify it.
    /// </summary>
    public List<eItemRestrictCategory> InfiniteSlotCategories
    {
        get { return m_InfiniteSlotCategories; }
    }

    /// <summary>
    /// Returns the categories that share slots with eCategory. A category with no restrict row, or
    /// with sharing group 0, gets a new one-element list of itself. For a loaded nonzero group, the
    /// lookup finds the list built during loading and returns that stored list itself, which also
    /// contains eCategory.
    /// </summary>
    public List<eItemRestrictCategory> GetSlotShareList(eItemRestrictCategory eCategory)
    {
        List<eItemRestrictCategory> list = new List<eItemRestrictCategory>();
        stItemRestrictInfo outInfo;
        if (!TryGetRestrictInfo(eCategory, out outInfo))
        {
            list.Add(eCategory);
            return list;
        }
        if (outInfo.IncreaseSharing == 0)
        {
            list.Add(eCategory);
            return list;
        }
        if(m_SlotSharingDict.TryGetValue(outInfo.IncreaseSharing, out list))
        {
            return list;
        }
        list.Add(eCategory);
        return list;
    }

    /// <summary>
    /// Parses one row per category. A duplicate CATEGORY makes Dictionary.Add throw. Example: rows
    /// A and B with SLOT_SHARING_GROUP 2 give m_SlotSharingDict[2] = [A, B], and a row with
    /// INVENTORY_SLOT_INIT -1 is listed as infinite.
    /// </summary>
    private void _LoadRestrictSetting(JSONNode nodeData)
    {
        JSONArray arrayData = nodeData as JSONArray;
        foreach (JSONNode childData in arrayData)
        {
            stItemRestrictInfo restrictInfo = new stItemRestrictInfo();
            restrictInfo.Category = (eItemRestrictCategory)JSONDataStruct.GetDataInt(childData, "CATEGORY");
            restrictInfo.InitialSlot = JSONDataStruct.GetDataInt(childData, "INVENTORY_SLOT_INIT");
            restrictInfo.MaximumSlot = JSONDataStruct.GetDataInt(childData, "INVENTORY_SLOT_MAX");
            restrictInfo.ExpandCostID = JSONDataStruct.GetDataInt(childData, "INVENTORY_EXPAND_COST_ID");
            restrictInfo.ExpandCostCount = JSONDataStruct.GetDataInt(childData, "INVENTORY_EXPAND_COST_ID_COUNT");
            restrictInfo.IncreaseSharing = JSONDataStruct.GetDataInt(childData, "SLOT_SHARING_GROUP");

            eItemRestrictCategory key = restrictInfo.Category;
            m_dicItemRestrictSetting.Add(key, restrictInfo);

            if (restrictInfo.InitialSlot < 0)
            {
                m_InfiniteSlotCategories.Add(restrictInfo.Category);
            }

            if (restrictInfo.IncreaseSharing != 0)
            {
                if (!m_SlotSharingDict.ContainsKey(restrictInfo.IncreaseSharing))
                {
                    List<eItemRestrictCategory> setInfos = new List<eItemRestrictCategory>();
                    setInfos.Add(restrictInfo.Category);
                    m_SlotSharingDict.Add(restrictInfo.IncreaseSharing, setInfos);
                }
                else
                {
                    // A null list for an existing group is replaced before the append, so the
                    // group still collects its categories.
                    if (m_SlotSharingDict[restrictInfo.IncreaseSharing] == null)
                        m_SlotSharingDict[restrictInfo.IncreaseSharing] = new List<eItemRestrictCategory>();

                    m_SlotSharingDict[restrictInfo.IncreaseSharing].Add(restrictInfo.Category);
                }
            }
                
        }
    }

    /// <summary>
    /// The RuneSlotSetting constructor parses each row. Rows are appended in sheet order and never
    /// deduplicated.
    /// </summary>
    private void _LoadRuneSlotSetting(JSONNode nodeData)
    {
        JSONArray arrayData = nodeData as JSONArray;
        foreach (JSONNode childData in arrayData)
        {
            RuneSlotSetting newSet = new RuneSlotSetting(childData);
            m_ItemRuneSlotSettingList.Add(newSet);
        }
    }

    /// <summary>
    /// Returns false with outInfo at its default when the category has no row.
    /// </summary>
    public bool TryGetRestrictInfo(eItemRestrictCategory eCategory, out stItemRestrictInfo outInfo)
    {
        if (!m_dicItemRestrictSetting.TryGetValue(eCategory, out outInfo))
            return false;

        return true;
    }

    /// <summary>
    /// Parses the ITEM_OPTION_CHANGE sheet into one requirement per grade and priority pair. A
    /// repeated pair makes Dictionary.Add throw.
    /// </summary>
    private void _LoadOptionChange(JSONNode nodeData)
    {
        JSONArray arrayData = nodeData as JSONArray;
        foreach (JSONNode childData in arrayData)
        {
            stOptionChangeRequire optionChange = new stOptionChangeRequire();
            optionChange.nGrade = JSONDataStruct.GetDataInt(childData, "ITEM_GRADE");// item grade
            optionChange.nPriority = JSONDataStruct.GetDataInt(childData, "PRIORITY");
            optionChange.nItemID = JSONDataStruct.GetDataInt(childData, "REQUIRE_ITEM_ID");// require item id
            optionChange.nItemCount = JSONDataStruct.GetDataInt(childData, "REQUIRE_ITEM_COUNT");// require item id count

            // Example: grade 3, priority 2 gives (3 << 8) | 2 = 768 | 2 = 770. Keys stay distinct
            // only while priority fits in the low eight bits, 0 to 255.
            int key = (optionChange.nGrade << 0x08) | optionChange.nPriority;
            m_dicOptionChange.Add(key, optionChange);
        }
    }
    /// <summary>
    /// Builds the key the same way as the loader. A missing pair yields the default
    /// stOptionChangeRequire.
    /// </summary>
    public stOptionChangeRequire GetOptionChange(int nGrade, int nPriority)
    {
        int key = (nGrade << 0x08) | nPriority;
        stOptionChangeRequire optionChange;
        m_dicOptionChange.TryGetValue(key, out optionChange);

        return optionChange;
    }

    /// <summary>
    /// Returns the stored group list itself, or null for an unknown group. Editing the result
    /// changes the group.
    /// </summary>
    public List<BaseItemTemplate> GetGroupItemTemplate(string strGroupID)
    {
        List<BaseItemTemplate> outItem = null;
        m_dicItemGroup.TryGetValue(strGroupID, out outItem);
        return outItem;
    }

    /// <summary>
    /// Builds a new filtered list. A null or empty class array keeps every member. Otherwise a
    /// template is kept if any listed class passes ClassCheck with bExclusive, and the inner break
    /// adds it only once. The result is empty, never null, for an unknown group.
    /// </summary>
    public List<BaseItemTemplate> GetGroupItemTemplate(string strGroupID, int[] arrCharacterClass, bool bExclusive = false)
    {
        List<BaseItemTemplate> outItem = null;
        m_dicItemGroup.TryGetValue(strGroupID, out outItem);

        List<BaseItemTemplate> list = new List<BaseItemTemplate>();

        if (outItem != null)
        {
            for (int i = 0; i < outItem.Count; i++)
            {
                if (arrCharacterClass == null || arrCharacterClass.Length == 0)
                {
                    list.Add(outItem[i]);
                    continue;
                }

                for (int j = 0; j< arrCharacterClass.Length;j++)
                {
                    if (outItem[i].ClassCheck((eCharacterClass)arrCharacterClass[j], bExclusive))
                    {
                        list.Add(outItem[i]);
                        break;
                    }
                }


            }
        }

        return list;
    }

    /// <summary>
    /// Uniform pick: the integer Random.Range excludes its upper bound, so the index runs from 0 to
    /// Count - 1. Returns null for an unknown or empty group.
    /// </summary>
    public BaseItemTemplate GetGroupRandomItemTemplate(string strGroupID)
    {
        List<BaseItemTemplate> list = GetGroupItemTemplate(strGroupID);
        BaseItemTemplate itemTmplate = null;
        if (list != null && list.Count > 0)
        {
            int randomVal = UnityEngine.Random.Range(0, list.Count);

            itemTmplate = list[randomVal];
        }

        return itemTmplate;
    }

    /// <summary>
    /// 계정 레벨등급 5자리 페스 구매 확률 절반
    /// </summary>
    /// <param name="strGroupID"></param>
    /// <param name="nAccountLevel"></param>
    /// <returns></returns>
    public BaseItemTemplate GetGroupRandomItemTemplate(string strGroupID, int nAccountLevel)
    {
        // Picks between group members at the two levels around the account level that are
        // multiples of five. The remainder of the account level divided by five sets the chance of
        // the higher one.
        List<BaseItemTemplate> list = GetGroupItemTemplate(strGroupID);
        BaseItemTemplate itemTmplate = null;

        // Example 297: 297 % 5 = 2, so Min = 295 and Max = 300.
        int t_ErrorCheck = nAccountLevel % 5; // 계정 레벨 끝 3xx Level 에서 계정 레벨에서 - (3-1) 0 ~ 4 ex) 297 301 297 - 1   301 - 2
        int MinAccountLevel = nAccountLevel - t_ErrorCheck; //0, 300, 400, 100 etc...
        int MaxAccountLevel = MinAccountLevel + 5;
        // Only account levels 0 to 4 reach this. Max was already computed as 5, so, for example,
        // level 3 compares against template levels 1 and 5.
        if (MinAccountLevel == 0) // 못 받을 경우 방어 코드
            MinAccountLevel = 1; 
        // Integer Random.Range(0, 100) returns 0 to 99, and the higher level is chosen when the
        // roll is at least FinalPercent. Remainder 0 gives 25, so 75 of 100 rolls pick the higher
        // level. Remainder 2 gives 75, so 25 of 100 do. Remainders 3 and 4 give 100 and 125, so
        // the lower level is kept.
        int FinalPercent = ((t_ErrorCheck + 1) * 25);
        int selectedAccountLevel = MinAccountLevel;
        if (UnityEngine.Random.Range(0, 100) >= FinalPercent) // 25 % 에 대한 검증 범위 하드 코딩은 불안하여 계산식으로 돌림 AccountLevel % 5 값 + 1을 25와 곱하여 퍼센트 검증
        {
            selectedAccountLevel = MaxAccountLevel;
        }

        if (list != null && list.Count > 0)
        {
            BaseItemTemplate selectTempMinLevel = null; // 선택되는 게 없을 시 최소 등급 킵
            BaseItemTemplate selectTempMaxLevel = null; // 확률에 의해 고른 Level 저장

            BaseItemTemplate tempCurItemTemplate = null;
            // Scans the whole group. If several templates share the lower or the higher level, the
            // last one in group order is kept.
            for (int i = 0; i < list.Count; i++)
            {
                tempCurItemTemplate = list[i];
                if(tempCurItemTemplate.ItemLevel  == MinAccountLevel) // 탐색 하면서 최소는 저장
                {
                    selectTempMinLevel = tempCurItemTemplate;
                }
                else if(tempCurItemTemplate.ItemLevel == MaxAccountLevel) // 탐색 하면서 최대는 저장
                {
                    selectTempMaxLevel = tempCurItemTemplate;
                }
            }

            // The higher template is used only when the roll selected it and it exists. Every
            // other case falls back to the lower template, which is null when the group has no
            // template at that level.
            if (selectTempMaxLevel != null && selectTempMaxLevel.ItemLevel == selectedAccountLevel)
            {
                itemTmplate = selectTempMaxLevel;
            }
            else
            {
                // 둘 다 없으면 안 뜸
                itemTmplate = selectTempMinLevel;
            }
        }

        return itemTmplate;
    }

    /// <summary>
    /// Same uniform pick as the single-argument overload, but over the class-filtered list. The
    /// filtered list is never null, so an empty filter result returns null.
    /// </summary>
    public BaseItemTemplate GetGroupRandomItemTemplate(string strGroupID, int[] charClass, bool bExclusive = false)
    {
        List<BaseItemTemplate> list = GetGroupItemTemplate(strGroupID, charClass, bExclusive);
        BaseItemTemplate itemTmplate = null;
        if (list != null && list.Count > 0)
        {
            int randomVal = UnityEngine.Random.Range(0, list.Count);

            itemTmplate = list[randomVal];
        }

        return itemTmplate;
    }

    /// <summary>
    /// Comparison for List.Sort, ordering by ascending priority.
    /// </summary>
    public static int SortOptionChange(stOptionChangeRequire a, stOptionChangeRequire b)
    {
        return a.nPriority.CompareTo(b.nPriority);
    }

    /// <summary>
    /// Scans every stored requirement, keeps those of the given grade and sorts them by priority.
    /// Grade and priority pairs are unique at load, so no two kept entries share a priority. An
    /// unknown grade gives an empty list.
    /// </summary>
    public List<stOptionChangeRequire> GetOptionChangeList(int nGrade)
    {
        List<stOptionChangeRequire> optionlist = new List<stOptionChangeRequire>();
        Dictionary<int, stOptionChangeRequire>.Enumerator enumerator = m_dicOptionChange.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.nGrade == nGrade)
            {
                optionlist.Add(enumerator.Current.Value);
            }
        }

        optionlist.Sort(SortOptionChange);

        return optionlist;
    }

    /// <summary>
    /// Each key of a UI sheet becomes one ItemUIData. The object is built before the duplicate
    /// check, and a key seen in an earlier sheet keeps its first entry.
    /// </summary>
    private void _LoadItemUIInfo(JSONNode keyPack)
    {
        JSONObject jsonObj = keyPack as JSONObject;
        if (jsonObj == null)
            return;

        foreach (var jsonPack in jsonObj)
        {
            ItemUIData itemUIData = new ItemUIData(jsonPack.Value, jsonPack.Key);

            if (m_DictItemUI.ContainsKey(jsonPack.Key))
            {
                continue;
            }
            m_DictItemUI.Add(jsonPack.Key, itemUIData);
        }
    }

    /// <summary>
    /// Routes five sheets by name to the UI map. Every other sheet is read as an object of info
    /// entries keyed by info ID string, where the first entry for a key wins.
    /// </summary>
    private void LoadItemInfo(JSONNode root)
    {
        JSONObject jsonObj = root as JSONObject;
        if (jsonObj == null)
            return;
        foreach (var keyPack in jsonObj)
        {
            JSONObject jsonPack = keyPack.Value as JSONObject;

            switch (keyPack.Key)
            {
                case "EQUIP_ITEM":
                case "COMMON_ITEM":
                case "WEALTH_ITEM":
                case "ITEM_TYPE_SOULSTONE":
                case "TICKET_ITEM":
                    _LoadItemUIInfo(keyPack.Value);
                    break;
                default:
                    foreach (var jsonInfo in jsonPack)
                    {
                        ItemInfoData infoData = new ItemInfoData(jsonInfo.Value, jsonInfo.Key);

                        if (m_dicItemInfoData.ContainsKey(jsonInfo.Key))
                        {
                            continue;
                        }
                        m_dicItemInfoData.Add(jsonInfo.Key, infoData);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Resolves the template ID first. An unknown ID goes through the template overload and yields
    /// string.Empty.
    /// </summary>
    public string GetItemInfo(int nTemplateID, eItemInfoDataType dataType)
    {
        BaseItemTemplate itemTemplate = GetItemTemplate(nTemplateID);
        return GetItemInfo(itemTemplate, dataType);
    }

    /// <summary>
    /// Returns null when the info key is unknown or stored as null. Otherwise the field comes from
    /// ItemInfoData.GetString.
    /// </summary>
    public string GetItemInfo(string strInfoIndex, eItemInfoDataType dataType)
    {
        ItemInfoData outInfo = null;
        if (m_dicItemInfoData.TryGetValue(strInfoIndex, out outInfo))
        {
            if (outInfo == null) return null;

            return outInfo.GetString(dataType);
        }
        return null;
    }

    /// <summary>
    /// A null template gives string.Empty rather than null. The UI lookup treats both the same
    /// because it checks IsNullOrEmpty. The numeric ItemInfoID is turned into the string key used
    /// by m_dicItemInfoData.
    /// </summary>
    public string GetItemInfo(BaseItemTemplate baseItemTemplate, eItemInfoDataType dataType)
    {
        if (baseItemTemplate == null) return string.Empty;
        string infoidx = baseItemTemplate.ItemInfoID.ToString();

        return GetItemInfo(infoidx, dataType);
    }

    /// <summary>
    /// Clears the map first, so a second load replaces the old abilities instead of merging with
    /// them. Each child of the root that is an array holds ability rows, and children that are not
    /// arrays are skipped.
    /// </summary>
    private void LoadItemAbilityTemplateFile(JSONNode root)
    {
        m_dicItemAbility.Clear();

        if (root == null)
            return;

        foreach (var childArray in root.Children)
        {
            JSONArray jsonPack = childArray as JSONArray;
            if (jsonPack == null)
                continue;
            foreach (JSONNode childData in jsonPack)
            {
                ItemAbilityData abilityData = new ItemAbilityData();

                abilityData.ABILITY_ID = childData[eItemAbilityProperty.INDEX.ToString("F")].AsInt;
                abilityData.TYPE = childData[eItemAbilityProperty.TYPE.ToString("F")].AsInt;
                abilityData.MIN_VALUE = childData[eItemAbilityProperty.MIN_VALUE.ToString("F")].AsFloat;
                abilityData.MAX_VALUE = childData[eItemAbilityProperty.MAX_VALUE.ToString("F")].AsFloat;

                // An ability INDEX repeated across or within sheets keeps its first row.
                if (!m_dicItemAbility.ContainsKey(abilityData.ABILITY_ID))
                {
                    m_dicItemAbility.Add(abilityData.ABILITY_ID, abilityData);
                }
            }
        }
    }

    /// <summary>
    /// Null for an unknown template ID.
    /// </summary>
    public BaseItemTemplate GetItemTemplate(int nItemTemplateID)
    {
        BaseItemTemplate outItem = null;
        m_dicItemTemplate.TryGetValue(nItemTemplateID, out outItem);
        return outItem;
    }

    /// <summary>
    /// Null when no wealth template of that sub type was loaded.
    /// </summary>
    public BaseItemTemplate GetWealthItemTemplateBySubType(eItemSubTypeData eSubType)
    {
        BaseItemTemplate template = null;

        if (m_dicItemWelathTemplateBySubType == null) return template;
        m_dicItemWelathTemplateBySubType.TryGetValue(eSubType, out template);

        return template;
    }

    /// <summary>
    /// Returns the stored ID list itself, or null for any sub type other than the member card.
    /// </summary>
    public List<int> GetMembercardTemplate(eItemSubTypeData esubtype)
    {
        List<int> template = null;

        if (m_dicItemMembercardItemID == null) return template;
        m_dicItemMembercardItemID.TryGetValue(esubtype, out template);

        return template;
    }

    /// <summary>
    /// Linear scan of all templates in dictionary order. The result is the shared tempList, so a
    /// caller that keeps it across another call of this method or GetEquipItemTemplateList sees its
    /// contents replaced.
    /// </summary>
    public List<BaseItemTemplate> GetItemTemplateList(eItemTypeData itemType)
    {
        tempList.Clear();

        foreach (var item in m_dicItemTemplate)
        {
            if (itemType == item.Value.ItemType)
            {
                tempList.Add(item.Value);
            }
        }

        return tempList;
    }

    /// <summary>
    /// Keeps equip templates that match class, sub type and rank and that have at least one group
    /// and a nonzero CATALOGUE_ID. The result is the shared tempList.
    /// </summary>
    public List<BaseItemTemplate> GetEquipItemTemplateList(eCharacterClass _eCharacterClass, eItemSubTypeData _eItemSubTypeData, int itemRank)
    {
        tempList.Clear();

        foreach (var item in m_dicItemTemplate)
        {
            if (_ExceptionEquipItemTemplateList(item.Value, _eCharacterClass, _eItemSubTypeData, itemRank))
                continue;

            tempList.Add(item.Value);
        }

        return tempList;
    }

    /// <summary>
    /// Returns true to exclude a template. The checks run cheapest first, and any single failure
    /// excludes it. ClassCheck is called with bExclusive false.
    /// </summary>
    private bool _ExceptionEquipItemTemplateList(BaseItemTemplate baseItemTemplate, eCharacterClass _eCharacterClass, eItemSubTypeData _eItemSubTypeData, int itemRank)
    {
        if (baseItemTemplate.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
        {
            return true;
        }
        if (!baseItemTemplate.ClassCheck(_eCharacterClass, false))
        {
            return true;
        }
        if (baseItemTemplate.ItemSubType != _eItemSubTypeData)
        {
            return true;
        }
        if (baseItemTemplate.ItemRank != itemRank)
        {
            return true;
        }
        if (baseItemTemplate.ITEM_GROUP_ID == null || baseItemTemplate.ITEM_GROUP_ID.Count == 0)
        {
            return true;
        }
        if (baseItemTemplate.CATALOGUE_ID == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the template subclass chosen by TYPE, then fills the shared base fields. Usable and
    /// equip types also read their own arrays. A TYPE with no case returns null before any field is
    /// read, and the caller skips such rows.
    /// </summary>
    private BaseItemTemplate _MakeTemplateData(int nItemTemplateID, JSONNode nodeData)
    {
        int nItemtypeData = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.TYPE);
        int nItemSubtypeData = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.SUB_TYPE);
        // Factory Pattern
        BaseItemTemplate outTemplate = null;
        switch ((eItemTypeData)nItemtypeData)
        {
            // 화폐
            case eItemTypeData.E_ITEM_TYPE_WEALTH:
                WealthItemTemplate wealthTemp = new WealthItemTemplate();
                outTemplate = wealthTemp;
                break;
            // 소모품
            case eItemTypeData.E_ITEM_TYPE_USABLE:
                UsableItemTemplate usableTemp = new UsableItemTemplate();
                // Each lottery ID is copied in order, and the list is created only when the row
                // has at least one, so LOTTERY_ID stays as constructed for rows without any.
                List<string> usableListLotteryID = JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.LOTTERY_ID.ToString("F"));
                foreach (var item in usableListLotteryID)
                {
                    if (usableTemp.LOTTERY_ID == null)
                    {
                        usableTemp.LOTTERY_ID = new List<string>();
                    }
                    usableTemp.LOTTERY_ID.Add(item);
                }

                List<string> usableList = new List<string>();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.S_ABILITY.ToString("F"), ref usableList, false);
                usableTemp.AddStaticAbility(usableList);
                outTemplate = usableTemp;
                break;

            // 일반 아템
            case eItemTypeData.E_ITEM_TYPE_NORMAL:
                NormalItemTemplate normalTemp = new NormalItemTemplate();
                outTemplate = normalTemp;
                break;
            // 장비
            case eItemTypeData.E_ITEM_TYPE_EQUIP:
                // Equipment is the one type whose concrete class depends on SUB_TYPE. The rune and
                // costume classes take the row in their constructors to read their extra fields.
                EquipItemTemplate equipTemp = null;
                // 장비 아이템은 서브 타입에 따라 템플릿이 차별된다.
                switch ((eItemSubTypeData)nItemSubtypeData)
                {
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
                    {
                        equipTemp = new RuneItemTemplate(nodeData);
                        break;
                    }

                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
                    {
                        equipTemp = new CostumeItemTemplate(nodeData);
                        break;
                    }

                    default:
                    {
                        equipTemp = new EquipItemTemplate();
                        break;
                    }
                }
                    
                
                int nResourceID = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RESOURCE_ID.ToString("F"));
                equipTemp.ItemResourceID = nResourceID;
                equipTemp.AssetBundleName = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.ASSETBUNDLE_NAME.ToString("F"));

                // A single list is reused for every array field and cleared before each read. The
                // Add* methods receive the list before it is cleared again, so they must copy
                // whatever they keep.
                List<string> listData = new List<string>();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.SKILL_LIST.ToString("F"), ref listData, false);
                equipTemp.AddSkillList(listData);

                listData.Clear();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.S_ABILITY.ToString("F"), ref listData, false);
                equipTemp.AddStaticAbility(listData);

                listData.Clear();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.D_ABILITY1.ToString("F"), ref listData, false);
                int nMinCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MIN_COUNT1);
                int nMaxCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MAX_COUNT1);
                // Each of the four dynamic ability slots gets its own ability list with a min and
                // max count. D_ALL_MAX_COUNT is stored separately as the overall cap.
                equipTemp.AddDynamicAbility1(nMinCount, nMaxCount, listData);

                listData.Clear();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.D_ABILITY2.ToString("F"), ref listData, false);
                nMinCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MIN_COUNT2);
                nMaxCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MAX_COUNT2);
                equipTemp.AddDynamicAbility2(nMinCount, nMaxCount, listData);

                listData.Clear();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.D_ABILITY3.ToString("F"), ref listData, false);
                nMinCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MIN_COUNT3);
                nMaxCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MAX_COUNT3);
                equipTemp.AddDynamicAbility3(nMinCount, nMaxCount, listData);

                listData.Clear();
                JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.D_ABILITY4.ToString("F"), ref listData, false);
                nMinCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MIN_COUNT4);
                nMaxCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MAX_COUNT4);
                equipTemp.AddDynamicAbility4(nMinCount, nMaxCount, listData);
                listData.Clear();
                
                equipTemp.MaxDynamicMaxCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_ALL_MAX_COUNT);

                equipTemp.CATALOGUE_ID = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.CATALOGUE_ID);
                
                outTemplate = equipTemp;
                break;
            // 재료
            case eItemTypeData.E_ITEM_TYPE_STONE:
                ReinforceItemTemplate reinforceTemp = new ReinforceItemTemplate();
                outTemplate = reinforceTemp;
                break;
            case eItemTypeData.E_ITEM_TYPE_SOUL:
                NormalItemTemplate soulTemp = new NormalItemTemplate();
                outTemplate = soulTemp;
                break;
            //  강화재료
            case eItemTypeData.E_ITEM_TYPE_POWDER:
                NormalItemTemplate powderTemp = new NormalItemTemplate();
                outTemplate = powderTemp;
                break;

            case eItemTypeData.E_ITEM_TYPE_EXP:
                NormalItemTemplate expTemp = new NormalItemTemplate();
                outTemplate = expTemp;
                break;
            case eItemTypeData.E_ITEM_TYPE_ESSENCE:
                NormalItemTemplate essenceTemp = new NormalItemTemplate();
                outTemplate = essenceTemp;
                break;

        }

        if (outTemplate != null)
        {
            // The base fields are set for every type, after the subclass-specific ones. The
            // subclass constructors therefore cannot rely on these values being set yet.
            outTemplate.ItemType = (eItemTypeData)nItemtypeData;
            outTemplate.ItemSubType = (eItemSubTypeData)nItemSubtypeData;
            outTemplate.ItemDeleteType = (eItemDeleteType)JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.EMPTY_ITEM_DELETE_TYPE);
            outTemplate.ItemTemplateID = Convert.ToInt32(nItemTemplateID);
            outTemplate.ItemRank = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANK);
            outTemplate.ItemLevel = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.LV);
            outTemplate.MaxCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.MAX_COUNT);
            outTemplate.PostType = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.POST_TYPE);
            outTemplate.ResolutionID = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.RESOLUTION_ID.ToString("F"));
            outTemplate.ResolutionCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RESOLUTION_COUNT.ToString("F"));
            outTemplate.ResolutionPriceID = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RESOLUTION_PRICE_ID.ToString("F"));
            outTemplate.ResolutionPriceCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RESOLUTION_PRICE_COUNT);
            outTemplate.SellPrice = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.SELL_PRICE);
            outTemplate.LEVELUP_COST = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.LEVELUP_COST);
            outTemplate.SetID = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.SET_ID.ToString("F"));

            outTemplate.Exp = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.EXP);
            outTemplate.ExpFactor = JSONDataStruct.GetDataFloat(nodeData, eItemTemplateDataType.EXP_FACTOR);
            outTemplate.LevelUpTableID = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.LEVELUP_TABLE_ID.ToString("F"));
            outTemplate.EnhanceID = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.ENHANCE_ID.ToString("F"));
            outTemplate.EnhanceCost = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.ENHANCE_COST.ToString("F"));
            outTemplate.RankupNextItem = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANKUP_NEXT_ITEM);
            outTemplate.RankupRequireWealthID = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANKUP_REQUIRE_WEALTH_ID);
            outTemplate.RankupRequireWealthCost = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANKUP_REQUIRE_WEALTH_COUNT);
            outTemplate.RankupRequireItemType = (eItemSubTypeData)JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANKUP_REQUIRE_ITEM_TYPE);
            outTemplate.RankupRequireItemRank = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANKUP_REQUIRE_ITEM_RANK);
            outTemplate.RankupRequireItemCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RANKUP_REQUIRE_ITEM_COUNT);
            // OptionCount is read from D_MIN_COUNT1 for every type, including ones that have no
            // dynamic abilities.
            outTemplate.OptionCount = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.D_MIN_COUNT1);
            
            outTemplate.ItemEnhanceID = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.REINFORCE_ID);
            outTemplate.MAX_ENHANCE = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.MAX_REINFORCE);
            outTemplate.STACK_TYPE = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.STACK_TYPE);
            outTemplate.ConversionRatio = JSONDataStruct.GetDataFloat(nodeData, eItemTemplateDataType.CONVERSION_RATIO);

            outTemplate.InitialEnhance = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.INITIAL_ENHANCE);
            outTemplate.InitialLevel = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.INITIAL_LEVEL);

            outTemplate.Master_Type = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.MASTER_TYPE);

            outTemplate.ItemDurationType = (eItemDurationType)JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.DURATION_TYPE);
            outTemplate.ItemDurationTime = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.DURATION_TIME);



            // benefitidList is reused for three integer arrays and cleared between them. Each is
            // appended to a list the template already owns, so those lists must be non-null after
            // construction.
            List<int> benefitidList = new List<int>();
            JSONDataStruct.GetDataArrayInt(nodeData, eItemTemplateDataType.BENEFIT_ID.ToString("F"), ref benefitidList, false);
            foreach (var item in benefitidList)
            {
                outTemplate.ItemBenefitList.Add(item);
            }

            benefitidList.Clear();
            JSONDataStruct.GetDataArrayInt(nodeData, eItemTemplateDataType.MASTER_EQUIP_RANKUP_REQUIRE_ITEM_ID.ToString("F"), ref benefitidList, false);
            foreach (var item in benefitidList)
            {
                outTemplate.ListRankupRequireItemID.Add(item);
            }

            benefitidList.Clear();
            JSONDataStruct.GetDataArrayInt(nodeData, eItemTemplateDataType.MASTER_EQUIP_RANKUP_REQUIRE_ITEM_COUNT.ToString("F"), ref benefitidList, false);
            foreach (var item in benefitidList)
            {
                outTemplate.ListRankupRequireItemCount.Add(item);
            }

            List<string> materialidList = new List<string>();
            JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.REINFORCE_REQUIRE_ITEM_ID.ToString("F"), ref materialidList, false);
            foreach (var item in materialidList)
            {
                outTemplate.REINFORCE_REQUIRE_ITEM_ID.Add(item);
            }

            materialidList.Clear();
            // ARRAY_CLASS arrives as strings and each is parsed with Convert.ToInt32, so a
            // non-numeric entry throws FormatException and stops the load.
            JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.ARRAY_CLASS.ToString("F"), ref materialidList, false);
            foreach (var item in materialidList)
            {
                outTemplate.UsableClassList.Add(Convert.ToInt32(item));
            }

            materialidList.Clear();
            // These group IDs are what _AddGroup reads after this method returns.
            JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.GROUP_ID.ToString("F"), ref materialidList, false);
            foreach (var item in materialidList)
            {
                outTemplate.ITEM_GROUP_ID.Add(item);
            }

            materialidList.Clear();
            JSONDataStruct.GetDataArrayString(nodeData, eItemTemplateDataType.SHORTCUT_DATA_ID.ToString("F"), ref materialidList, false);
            foreach (var item in materialidList)
            {
                outTemplate.SHORTCUT_DATA_ID.Add(item);
            }



        }

        if (outTemplate == null)
            return null;

        // ITEM_INFO_ID links the template to item info. GetItemInfo later turns it into a string
        // key.
        int nInfoIndex = JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.ITEM_INFO_ID);
        outTemplate.ItemInfoID = nInfoIndex;

        outTemplate.RestrictCategory = (eItemRestrictCategory)JSONDataStruct.GetDataInt(nodeData, eItemTemplateDataType.RESTRICT_CATEGORY);
        outTemplate.BOOSTER_ID = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.BOOSTER_ID);
        outTemplate.DROP_MAX_LEVEL = JSONDataStruct.GetDataString(nodeData, eItemTemplateDataType.DROP_MAX_LEVEL);

        return outTemplate;
    }
    #endregion

    #region <<< ItemInstanceInfo 관련

    // item instance create
    public ItemInstanceInfo CreateAccountExpItem()
    {
        // Creates an instance with only its state set: no template, stats or skills.
        return new ItemInstanceInfo()
        {
            ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_ACCOUNT_EXP
        };
    }

    public ItemInstanceInfo CreateExpItem()
    {
        return new ItemInstanceInfo()
        {
            ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EXP
        };
    }

    public ItemInstanceInfo CreateCharacterItem()
    {
        return new ItemInstanceInfo()
        {
            ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_CHARACTER
        };
    }

    /// <summary>
    /// Builds a wealth item from the first template loaded for the sub type, with stats calculated,
    /// and overwrites its count. Returns null when that sub type has no template.
    /// </summary>
    public ItemInstanceInfo CreateWealth(eItemSubTypeData subTypeData, int nCount)
    {
        BaseItemTemplate template = null;
        m_dicItemWelathTemplateBySubType.TryGetValue(subTypeData, out template);

        ItemInstanceInfo info = null;

        if (template != null)
        {
            info = CreateItem(template.ItemTemplateID, true);
        }

        if (info != null)
        {
            info.Count = nCount;
        }

        return info;
    }

    /// <summary>
    /// outTemplate is set to null first, so it is null whenever false is returned.
    /// </summary>
    public bool TryGetWealthTemplate(eItemSubTypeData subTypeData, out BaseItemTemplate outTemplate)
    {
        outTemplate = null;

        if (m_dicItemWelathTemplateBySubType == null) return false;

        return m_dicItemWelathTemplateBySubType.TryGetValue(subTypeData, out outTemplate);
    }

    /// <summary>
    /// Adds the template's two skills. The first skill uses the item rank as its level for the
    /// HAVANASTONE sub type and 1 otherwise. The second skill is always level 1. Both calls run
    /// even when GetListSkill leaves an ID empty.
    /// </summary>
    private void _SkillMake(ItemInstanceInfo instanceInfo, EquipItemTemplate equipTemplate)
    {
        if (instanceInfo == null || equipTemplate == null) return;

        string idx1 = string.Empty;
        string idx2 = string.Empty;

        equipTemplate.GetListSkill(ref idx1, ref idx2);
        int nLevel = 1;
        if(equipTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
        {
            nLevel = equipTemplate.ItemRank;
        }
        instanceInfo.AddSkill(idx1, nLevel); // 1번 SKILL
        instanceInfo.AddSkill(idx2, 1); // 2번 SKILL
    }

    /// <summary>
    /// Rolls every static ability into the normal grow type and every dynamic ability into a grow
    /// type chosen by its dynamic key. Abilities missing from the ability table give type 0 and are
    /// skipped.
    /// </summary>
    private void _AbilityModeNormal(ItemInstanceInfo instanceInfo, EquipItemTemplate equipTemplate, eGetAbilityMode getMode)
    {
        List<int> staticAbilityList = equipTemplate.GetStaticAbility();
        for (int i = 0; i < staticAbilityList.Count; i++)
        {
            int nAbilityType = 0;
            float fValue = GetCalcAbility(staticAbilityList[i], out nAbilityType, getMode);
            if (nAbilityType != 0)
            {
                instanceInfo.AddStat(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL, nAbilityType, fValue);
            }
        }

        List<stDynamicAbilityInfo> dynamicList = equipTemplate.GetDynamicAbility();
        for (int i = 0; i < dynamicList.Count; i++)
        {
            stDynamicAbilityInfo dynamicInfo = dynamicList[i];

            int nAbilityType = 0;

            float fValue = GetCalcAbility(dynamicInfo.nAbilityIndex, out nAbilityType, getMode);
            if (nAbilityType != 0)
            {
                // The grow type is the enum value 1 + nDynamicKey. For example, key 0 maps to
                // underlying value 1 and key 1 to value 2.
                eItemGrowType itemGrowType =  (eItemGrowType)(1 + dynamicInfo.nDynamicKey);


                instanceInfo.AddStat(itemGrowType, nAbilityType, fValue);
            }
        }

        
    }

    /// <summary>
    /// Rolls each dynamic ability of a rune template and adds all of them to DYNAMIC_1, whatever
    /// their dynamic key.
    /// </summary>
    private void _AbilityModeRune(ItemInstanceInfo instanceInfo, RuneItemTemplate runeTemplate, eGetAbilityMode getMode)
    {
        List<stDynamicAbilityInfo> dynamicList = runeTemplate.GetDynamicAbility();
        for (int i = 0; i < dynamicList.Count; i++)
        {
            stDynamicAbilityInfo dynamicInfo = dynamicList[i];

            int nAbilityType = 0;

            float fValue = GetCalcAbility(dynamicInfo.nAbilityIndex, out nAbilityType, getMode);
            if (nAbilityType != 0)
            {
                instanceInfo.AddStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, nAbilityType, fValue);
            }
        }
    }

    /// <summary>
    /// Sets expiry to now plus ItemDurationTime minutes, in local-time ticks. A duration of 60 adds
    /// 60 minutes, 36,000,000,000 ticks at 100 ns per tick. A zero duration leaves EXPIRE_TIME
    /// untouched.
    /// </summary>
    private void _SetItemExpireTime(ItemInstanceInfo instanceInfo)
    {
        if (instanceInfo == null) return;

        BaseItemTemplate template = instanceInfo.Template;
        if (template == null) return;
        if (template.ItemDurationTime == 0) return;

        instanceInfo.EXPIRE_TIME = DateTime.Now.Ticks + new TimeSpan(0, template.ItemDurationTime, 0).Ticks;
    }

    /// <summary>
    /// Resets the DYNAMIC_1 values with InitValue, then adds every dynamic option, each under 1 +
    /// its dynamic key. Only DYNAMIC_1 is cleared, so options keyed to other grow types add to
    /// whatever those already hold.
    /// </summary>
    public void _GetAllDynamicAiblity(ItemInstanceInfo instanceInfo, EquipItemTemplate equipTemplate, eGetAbilityMode getMode)
    {
        List<stDynamicAbilityInfo> dynamicList = equipTemplate.GetAllDynamicOption();
        instanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1).InitValue();
        for (int i = 0; i < dynamicList.Count; i++)
        {
            stDynamicAbilityInfo dynamicInfo = dynamicList[i];

            int nAbilityType = 0;
            
            float fValue = GetCalcAbility(dynamicInfo.nAbilityIndex, out nAbilityType, getMode);
            if (nAbilityType != 0)
            {
                eItemGrowType itemGrowType = (eItemGrowType)(1 + dynamicInfo.nDynamicKey);


                instanceInfo.AddStat(itemGrowType, nAbilityType, fValue);
            }
        }
    }

    /// <summary>
    /// Returns null for a null template. Level and enhance data are the shared loaded objects found
    /// by the template's table IDs. When bCalcStat is set, only equipment gets abilities and
    /// skills, but RefreshTotalStat runs for every type. Expiry is set here only for the
    /// IMMEDIATELY duration type.
    /// </summary>
    public ItemInstanceInfo CreateItem(BaseItemTemplate itemTemplate, bool bCalcStat = true, eGetAbilityMode getMode = eGetAbilityMode.RANDOM)
    {
        if (itemTemplate == null) return null;

        ItemInstanceInfo instanceInfo = new ItemInstanceInfo();

        instanceInfo.Template = itemTemplate;

        instanceInfo.LEVEL_DATA = GetItemLevelData(itemTemplate.LevelUpTableID);
        instanceInfo.ENHANCE_DATA = GetItemEnhanceData(itemTemplate.ItemEnhanceID);

        instanceInfo.ITEM_ENHANCE_LEVEL = itemTemplate.InitialEnhance;


        // A non-positive InitialLevel leaves ItemLevel at whatever ItemInstanceInfo starts with.
        if (itemTemplate.InitialLevel > 0)
        {
            instanceInfo.ItemLevel = itemTemplate.InitialLevel;
        }

        // Equip Item 생성과 동시에 능력치 부여
        if (bCalcStat)
        {
            eItemTypeData eType = itemTemplate.ItemType;
            switch (eType)
            {
                case eItemTypeData.E_ITEM_TYPE_EQUIP:
                    {
                        // Rune and costume templates also derive from EquipItemTemplate, so they
                        // take the normal ability path, not _AbilityModeRune.
                        EquipItemTemplate equipTemplate = itemTemplate as EquipItemTemplate;


                        _AbilityModeNormal(instanceInfo, equipTemplate, getMode);
                        _SkillMake(instanceInfo, equipTemplate);

                    }
                    break;
            }

            instanceInfo.RefreshTotalStat();
        }
        if (itemTemplate.ItemDurationTime != 0)
        {
            if (itemTemplate.ItemDurationType == eItemDurationType.ITEM_DURATION_TYPE_IMMEDIATELY)
                _SetItemExpireTime(instanceInfo);
        }

        return instanceInfo;
    }

    /// <summary>
    /// An unknown template ID gives a null template, and the other overload then returns null.
    /// Abilities are rolled in RANDOM mode.
    /// </summary>
    public ItemInstanceInfo CreateItem(int nItemTemplateID, bool bCalcStat = true)
    {
        BaseItemTemplate itemTemplate = GetItemTemplate(nItemTemplateID);
        return CreateItem(itemTemplate, bCalcStat, eGetAbilityMode.RANDOM);
    }

    /// <summary>
    /// Builds a new list of all equip templates that pass ClassCheck with bExclusive, in dictionary
    /// order.
    /// </summary>
    public List<BaseItemTemplate> GetClassEquipItem(eCharacterClass characterClass, bool bExclusive = false)
    {
        List<BaseItemTemplate> outItem = new List<BaseItemTemplate>();

        foreach (var item in m_dicItemTemplate)
        {
            if (item.Value.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP) continue;

            if (item.Value.ClassCheck(characterClass, bExclusive))
            {
                outItem.Add(item.Value);
            }
        }

        return outItem;
    }
    #endregion

    #region <<< JSONDataPrefab

    /// <summary>
    /// Creates the main node if the tree is not valid yet, then copies its top-level entries into a
    /// new dictionary. The JSONNode values are the same objects as in the tree, so editing them
    /// edits what SaveClientTemplate writes.
    /// </summary>
    public Dictionary<string, JSONNode> GetPrefabDataInfoSetAll()
    {
        if (m_jsonPrefabInfo.IsValidRootNode() == false)
        {
            m_jsonPrefabInfo.MakeMainNode("ITEM_PREFAB_INFO");
        }

        Dictionary<string, JSONNode> getDic = new Dictionary<string, JSONNode>();
        JSONObject getNode = m_jsonPrefabInfo.GetMainNode("ITEM_PREFAB_INFO") as JSONObject;
        if (getNode != null)
        {
            foreach (var item in getNode)
            {
                getDic.Add(item.Key, item.Value);
            }
        }
        return getDic;
    }


    /// <summary>
    /// Makes sure the main node exists before asking the prefab tree for this template's data set.
    /// </summary>
    public JSONNode GetPrefabInfoSet(int nTemplateID)
    {
        if (m_jsonPrefabInfo.IsValidRootNode() == false)
        {
            m_jsonPrefabInfo.MakeMainNode("ITEM_PREFAB_INFO");
        }

        JSONNode dataSet = m_jsonPrefabInfo.GetDataSet(nTemplateID, true);

        return dataSet;
    }

    /// <summary>
    /// An empty prefab name returns null before the template's data set is fetched.
    /// </summary>
    public JSONNode GetPrefabInfoNode(int nTemplateID, string strCharacterPrefab)
    {
        if (string.IsNullOrEmpty(strCharacterPrefab))
        {
            return null;
        }

        JSONNode itemNode = GetPrefabInfoSet(nTemplateID);

        JSONNode dataNode = GetPrefabInfoNode(itemNode, strCharacterPrefab);

        return dataNode;
    }

    /// <summary>
    /// Returns the object stored under the prefab name. When there is none, it creates an empty
    /// dictionary node there, so calling this adds entries to itemNode.
    /// </summary>
    public JSONNode GetPrefabInfoNode(JSONNode itemNode, string strCharacterPrefab)
    {
        if (itemNode == null || string.IsNullOrEmpty(strCharacterPrefab)) return null;

        JSONObject CharacterDataSet = itemNode[strCharacterPrefab] as JSONObject;
        if (CharacterDataSet == null)
        {
            CharacterDataSet = JSONDataStruct.MakeDictionary();
            itemNode[strCharacterPrefab] = CharacterDataSet;

        }

        return CharacterDataSet;
    }
    #endregion

    /// <summary>
    /// Returns a value for the ability by mode: RANDOM draws from Unity's float Random.Range
    /// between MIN_VALUE and MAX_VALUE, MAX and MIN return that bound, and other modes give 0.
    /// nType is the ability's stat type, or 0 when the ability ID is unknown, which callers use to
    /// skip it.
    /// </summary>
    public float GetCalcAbility(int nAbility, out int nType, eGetAbilityMode getMode = eGetAbilityMode.RANDOM)
    {
        ItemAbilityData abilityData = null;
        m_dicItemAbility.TryGetValue(nAbility, out abilityData);

        float fValue = 0f;
        nType = 0;

        if (abilityData != null)
        {
            if (getMode == eGetAbilityMode.RANDOM)
            {
                fValue = UnityEngine.Random.Range(abilityData.MIN_VALUE, abilityData.MAX_VALUE);
            }
            else if (getMode == eGetAbilityMode.MAX)
            {
                fValue = abilityData.MAX_VALUE;
            }
            else if (getMode == eGetAbilityMode.MIN)
            {
                fValue = abilityData.MIN_VALUE;
            }

            nType = abilityData.TYPE;
        }

        return fValue;
    }

    /// <summary>
    /// Looks for the stat type among all dynamic options of the template that exist in the ability
    /// table. If several match, the last one wins. The value is then chosen by mode as in
    /// GetCalcAbility. Returns 0 when no option has that type.
    /// </summary>
    public float GetCalcAbilityEquipDynamic1(EquipItemTemplate equipTemplate, int nType, eGetAbilityMode getMode = eGetAbilityMode.RANDOM)
    {
        ItemAbilityData abilityData = null;

        List<ItemAbilityData> tempAbilityList = new List<ItemAbilityData>();

        List<stDynamicAbilityInfo> dynamicList = equipTemplate.GetAllDynamicOption();
        for (int i = 0; i < dynamicList.Count; i++)
        {
            ItemAbilityData tempAbilityData = null;
            if (m_dicItemAbility.TryGetValue(dynamicList[i].nAbilityIndex, out tempAbilityData) == true)
            {
                tempAbilityList.Add(tempAbilityData);
            }
        }

        for(int i = 0; i < tempAbilityList.Count; i++)
        {
            if(tempAbilityList[i].TYPE == nType)
            {
                abilityData = tempAbilityList[i];
            }
        }

        float fValue = 0f;

        if (abilityData != null)
        {
            if (getMode == eGetAbilityMode.RANDOM)
            {
                fValue = UnityEngine.Random.Range(abilityData.MIN_VALUE, abilityData.MAX_VALUE);
            }
            else if (getMode == eGetAbilityMode.MAX)
            {
                fValue = abilityData.MAX_VALUE;
            }
            else if (getMode == eGetAbilityMode.MIN)
            {
                fValue = abilityData.MIN_VALUE;
            }
        }

        return fValue;
    }

    /// <summary>
    /// Writes the in-memory prefab tree, including nodes added by GetPrefabInfoNode, to a fixed
    /// path under Assets.
    /// </summary>
    public void SaveClientTemplate()
    {
        m_jsonPrefabInfo.SaveJSONFile("Assets/GameData/Datas/Templates/ITEM_PREFAB_INFO.json");
    }

    /// <summary>
    /// Returns false with nType 0 for an unknown ability ID.
    /// </summary>
    public bool GetAbilityType(int nAbility, out int nType)
    {
        ItemAbilityData abilityData = null;
        if (m_dicItemAbility.TryGetValue(nAbility, out abilityData))
        {
            nType = abilityData.TYPE;
           
            return true;
        }

        nType = 0;
        return false;
    }

    /// <summary>
    /// Returns false with 0 for an unknown ability ID. The MIN counterpart below works the same
    /// way.
    /// </summary>
    public bool GetMaxValue(int nAbility, out float nMaxValue)
    {
        ItemAbilityData abilityData = null;
        if (m_dicItemAbility.TryGetValue(nAbility, out abilityData))
        {
            nMaxValue = abilityData.MAX_VALUE;
            return true;
        }

        nMaxValue = 0f;
        return false;
    }

    public bool GetMinValue(int nAbility, out float nMinValue)
    {
        ItemAbilityData abilityData = null;
        if (m_dicItemAbility.TryGetValue(nAbility, out abilityData))
        {
            nMinValue = abilityData.MIN_VALUE;
            return true;
        }

        nMinValue = 0f;
        return false;
    }

    /// <summary>
    /// A zero template ID or count returns 0 before any lookup. An unknown ID reaches the template
    /// overload as null and also returns 0.
    /// </summary>
    public int GetConversionRatioCrystal(int nTemplateID, int nCount = 1, eRoundingType roundType = eRoundingType.OFF)
    {
        if (nTemplateID == 0 || nCount == 0)
        {
            return 0;
        }

        BaseItemTemplate inItemTemplate = GetItemTemplate(nTemplateID);

        return GetConversionRatioCrystal(inItemTemplate, nCount, roundType);
    }

    /// <summary>
    /// Multiplies ConversionRatio by the count and rounds with the given mode through
    /// HavanaGlobal.RoundToInt. Example: ratio 0.5 and count 3 give 1.5 before rounding.
    /// </summary>
    public int GetConversionRatioCrystal(BaseItemTemplate itemTemplate, int nCount = 1, eRoundingType roundType = eRoundingType.OFF)
    {
        if (itemTemplate == null || nCount == 0)
        {
            return 0;
        }

        return HavanaGlobal.RoundToInt(itemTemplate.ConversionRatio * nCount, roundType);
    }

    #region Search Dictionary by itemtemplate method
    /// <summary>
    /// Two-step lookup: the template's item info supplies the GRID_UI_TYPE key, and that key
    /// selects the UI entry. Null at either step gives null.
    /// </summary>
    public ItemUIData GetUIData(int nTemplateID)
    {
        string uiDataKey = GetItemInfo(nTemplateID, eItemInfoDataType.GRID_UI_TYPE);
        return _FindUIDict(uiDataKey);
    }

    public ItemUIData GetUIData(string strInfoIndex)
    {
        string uiDataKey = GetItemInfo(strInfoIndex, eItemInfoDataType.GRID_UI_TYPE);
        return _FindUIDict(uiDataKey);
    }

    public ItemUIData GetUIData(BaseItemTemplate baseItemTemplate)
    {
        string uiDataKey = GetItemInfo(baseItemTemplate, eItemInfoDataType.GRID_UI_TYPE);
        return _FindUIDict(uiDataKey);
    }

    /// <summary>
    /// Null or empty keys, which the GetItemInfo overloads give for missing info, return null
    /// without a lookup.
    /// </summary>
    private ItemUIData _FindUIDict(string uiDataKey)
    {
        if (string.IsNullOrEmpty(uiDataKey))
        {
            return null;
        }

        if (!m_DictItemUI.ContainsKey(uiDataKey))
        {
            return null;
        }

        return m_DictItemUI[uiDataKey];
    }


    #endregion

    //룬 슬롯 관련 (m_ItemRuneSlotSettingList, eItemSubTypeData)
    #region "rune slot"

    public List<int> GetOpenRuneSlotList(int characterLevel)
    {
        // Gathers the OpenRuneSlot entries of every setting whose level threshold the character
        // has reached, in setting order. A slot listed by two reached settings appears twice.
        List<int> openrunes = new List<int>();
        for (int idx = 0; idx < m_ItemRuneSlotSettingList.Count; ++idx)
        {
            if (characterLevel >= m_ItemRuneSlotSettingList[idx].OverChracterLevel)
            {
                openrunes.AddRange(m_ItemRuneSlotSettingList[idx].OpenRuneSlot);
            }
        }

        return openrunes;
    }

    /// <summary>
    /// Returns the threshold of the first setting in load order that lists the slot, or 0 when none
    /// does, the same as a slot open from level 0.
    /// </summary>
    public int GetOpenRuneSlotLimitLevel(int runeSlot)
    {
        for(int idx = 0; idx < m_ItemRuneSlotSettingList.Count; ++idx)
        {
            if(m_ItemRuneSlotSettingList[idx].OpenRuneSlot.Contains(runeSlot))
            {
                return m_ItemRuneSlotSettingList[idx].OverChracterLevel;
            }
        }

        return 0;
    }

    /// <summary>
    /// The five rune sub types are the ones _MakeTemplateData builds as RuneItemTemplate.
    /// </summary>
    public bool IsCheckSubTypeRune(eItemSubTypeData subType)
    {
        switch (subType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
                return true;
        }
        return false;
    }

    public bool IsMaxRuneRank(ItemInstanceInfo itemInstanceInfo)
    {
        // Reads the template's rank, so the instance and its Template must be non-null.
        return itemInstanceInfo.Template.ItemRank >= 4;
    }


    #endregion

    /// <summary>
    /// Sums, over the static abilities after the first, the grow data's value for each ability's
    /// stat type divided by that ability's max minus min. Example: min 10, max 30, grow value 5
    /// gives 5 / 20 = 0.25. Abilities with equal bounds, including unknown ones where both read 0,
    /// are skipped, so the division never uses zero.
    /// </summary>
    public float GetSubStatValue(ItemInstanceInfo instanceInfo, GrowTemplateData _ItemGrowTemplateData)
    {
        if(instanceInfo == null)
        {
            return 0f;
        }

        EquipItemTemplate equipTemplate = instanceInfo.Template as EquipItemTemplate;
        if(equipTemplate == null)
        {
            return 0f;
        }

        List<int> staticAbilityList = equipTemplate.GetStaticAbility();

        float fStatValue = 0f;

        for (int i = 1; i < staticAbilityList.Count; i++)
        {
            int nAbilityType = 0;
            float fValue = GetCalcAbility(staticAbilityList[i], out nAbilityType, eGetAbilityMode.MIN);

            float fMaxValue = 0f;
            GetMaxValue(staticAbilityList[i], out fMaxValue);

            if(fValue == fMaxValue)
            {
                continue;
            }

            float fData = _ItemGrowTemplateData.GetValue((eGrowStatusType)nAbilityType);

            fStatValue += (fData / (fMaxValue - fValue));
        }

        return fStatValue;
    }

    /// <summary>
    /// Searches the class's equipment in dictionary order and returns the first template ID whose
    /// resource matches, or 0. In costume mode only costume templates are checked, against their
    /// LIST_RESOURCE_ID.
    /// </summary>
    public int GetItemTemplateIDByResourceID(eCharacterClass _characterClass, int ResourceID, bool bCostume = false)
    {
        List<BaseItemTemplate> characterEquipItemList = GetClassEquipItem(_characterClass);

        int itemTemplateID = 0;

        for (int i = 0; i < characterEquipItemList.Count; i++)
        {
            if (characterEquipItemList[i] == null)
            {
                continue;
            }

            if (!bCostume)
            {
                if (characterEquipItemList[i].ItemResourceID == ResourceID)
                {
                    itemTemplateID = characterEquipItemList[i].ItemTemplateID;
                    break;
                }
            }
            else
            {
                CostumeItemTemplate costumeItem = characterEquipItemList[i] as CostumeItemTemplate;
                if(costumeItem == null)
                {
                    continue;
                }

                if(costumeItem.LIST_RESOURCE_ID.Contains(ResourceID))
                {
                    itemTemplateID = characterEquipItemList[i].ItemTemplateID;
                    break;
                }
            }
        }

        return itemTemplateID;
    }

    /// <summary>
    /// True only when the material's template ID is in the equipment template's list of rank-up
    /// material IDs. Count requirements are not checked here.
    /// </summary>
    public bool IsValidRankUpMaterial(ItemInstanceInfo _EquipItem, ItemInstanceInfo _Material)
    {
        if (_EquipItem == null || _Material == null)
        {
            return false;
        }

        if (_EquipItem.Template == null || _Material.Template == null)
        {
            return false;
        }

        return _EquipItem.Template.ListRankupRequireItemID.Contains(_Material.TemplateID);


    }

    /// <summary>
    /// Uses a pooled dictionary that the using block disposes on exit, including the early return.
    /// The template lookup has no null check, so nItemID must exist.
    /// </summary>
    public bool IsEnoughSlotIn(ItemInstance _itemInstance, int nItemID, int nItemCount)
    {
        using (ContainerObject<Dictionary<eItemRestrictCategory, int>> _containerObject = RecycledObjectPool.GetContainer<Dictionary<eItemRestrictCategory, int>>())
        {
            Dictionary<eItemRestrictCategory, int> checkStatusDic = _containerObject;
            
            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemID);
            int nCount = 0;
            // The count is bumped if the category is already present, otherwise the category is
            // added with a count of one.
            // nItemCount is not read.
            if(checkStatusDic.TryGetValue(itemTemplate.RestrictCategory, out nCount))
            {
                checkStatusDic[itemTemplate.RestrictCategory] = ++nCount;
            }
            else
            {
                checkStatusDic.Add(itemTemplate.RestrictCategory, 1);
            }

            // Each counted category must have at least that many remaining slots in the instance.
            // The first shortfall returns false.
            foreach (var pair in checkStatusDic)
            {
                if (_itemInstance.GetRemainSlot(pair.Key) < pair.Value)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Passes straight through to the GameSetting manager.
    /// </summary>
    public int GetSummonInitRank(int _ItemCount, out int _RequireCount)
    {
        return BaseManager<GameSetting>.Instance.GetSummonInitRank(_ItemCount, out _RequireCount);
    }

    List<stChoiceRewardInfo> m_ChoiceRewardInfo = new List<stChoiceRewardInfo>();
    /// <summary>
    /// Holds a settable list of choice rewards. The setter replaces the list reference rather than
    /// copying.
    /// </summary>
    public List<stChoiceRewardInfo> ChoiceRewardInfo
    {
        get
        {
            return m_ChoiceRewardInfo;
        }
        set
        {
            m_ChoiceRewardInfo = value;
        }
    }


    /// <summary>
    /// Compares enum names, not values: the rune matches when any DYNAMIC_1 stat's status type has
    /// the same name as the sort type. Returns false for a null instance or when no name matches.
    /// </summary>
    public bool IsSortRuneItem(ItemInstanceInfo _instanceinfo, eRuneSortType _sortType)
    {
        if(_instanceinfo == null)
        {
            return false;
        }

        GrowTemplateData runeGrowTemplateData = _instanceinfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
        for (int i = 0; i < runeGrowTemplateData.VALUES.Count; i++)
        {
            var runeInfo = runeGrowTemplateData.VALUES[i];
            string statusStr = runeInfo.statusType.ToString("F");
            if (statusStr.Equals(_sortType.ToString("F")))
            {
                return true;
            }
        }

        return false;
    }
}
