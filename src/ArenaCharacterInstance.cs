/*
 * Holds arena character data in two shapes and moves it to and from SimpleJSON objects. The first
 * is a flat summary of tree index, level, ranks and combat power. The second is a full record of
 * one character with its equipped items and skill data. Every property setter compares against the
 * stored value and calls SetModifier(true) only on a real change; the full record also raises
 * FreshData there. Both modified flags start true, so a new instance reads as modified. Parse
 * fills an existing instance, ParseToInstance wraps it in a new one and returns null on failure,
 * and ToDictionary writes the same top-level keys that Parse reads back.
 */
using System.Collections.Generic;

using UnityEngine;

using SimpleJSON;

[System.Serializable]
public class ArenaCharacterSimpleInfo
{
    [SerializeField]
    int m_treeIndex = 0;
    [SerializeField]
    int m_level = 0;
    [SerializeField]
    int m_rank = 0;
    [SerializeField]
    int m_awakeningRank = 0;
    [SerializeField]
    float m_combatPower = 0.0f;

    /// <summary> 수정 여부 </summary>
    bool m_bModifier = true;

    #region Base
    /// <summary> 생성자 </summary>
    public ArenaCharacterSimpleInfo() { }
    #endregion Base


    #region Member variable
    /// <summary> 트리 인덱스 </summary>
    public int TreeIndex {
        get { return m_treeIndex; }
        // Assigning the current value again does nothing, so re-parsing identical data leaves the
        // modified flag as it was. The other setters in this class follow the same pattern.
        set { if (value != m_treeIndex) { m_treeIndex = value; this.SetModifier(true); } }
    }

    /// <summary> 레벨 </summary>
    public int Level {
        get { return m_level; }
        set { if (value != m_level) { m_level = value; this.SetModifier(true); } }
    }

    /// <summary> rank </summary>
    public int Rank {
        get { return m_rank; }
        set { if (value != m_rank) { m_rank = value; this.SetModifier(true); } }
    }

    /// <summary> 각성 rank </summary>
    public int AwakeningRank {
        get { return m_awakeningRank; }
        set { if (value != m_awakeningRank) { m_awakeningRank = value; this.SetModifier(true); } }
    }

    /// <summary> 전투력 </summary>
    public float CombatPower {
        get { return m_combatPower; }
        // Combat power is compared as an exact float, so a value such as 1.5 against 1.50001
        // counts as a change and marks the object modified.
        set { if (value != m_combatPower) { m_combatPower = value; this.SetModifier(true); } }
    }
    #endregion Member variable


    #region Function
    /// <summary> 수정여부를 체크하여 수정뒀는지 확인한다. </summary>
    public bool IsModifier()
    {
        // Reports only this object's own flag. It stays true from construction until someone calls
        // SetModifier(false).
        return m_bModifier;
    }

    /// <summary> 수정 여부 강제 수정 </summary>
    public void SetModifier(bool bModifier)
    {
        // Unlike the full character record below, this version has no side effect besides storing
        // the flag.
        m_bModifier = bModifier;
    }

    /// <summary> Json 파싱 </summary>
    public bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        // Values are assigned through the setters, so the modified flag rises only for fields
        // whose parsed value differs from the current one.
        this.TreeIndex = JSONDataStruct.GetDataInt(dicData, "TREE_INDEX");
        this.Level = JSONDataStruct.GetDataInt(dicData, "LEVEL");
        this.Rank = JSONDataStruct.GetDataInt(dicData, "RANK");
        this.AwakeningRank = JSONDataStruct.GetDataInt(dicData, "AWAKENINGRANK");
        this.CombatPower = JSONDataStruct.GetDataFloat(dicData, "COMBAT_POWER");

        // Any non-null object counts as success, even when none of the five keys is present.
        return true;
    }

    /// <summary> Json 파싱 인스턴스 생성 </summary>
    public static ArenaCharacterSimpleInfo ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        // A new instance starts with its modified flag set, so a freshly parsed summary always
        // reads as modified regardless of its content.
        ArenaCharacterSimpleInfo instance = new ArenaCharacterSimpleInfo();
        if (false == instance.Parse(dicData))
            return null;

        return instance;
    }

    /// <summary> Json data </summary>
    public JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();


        // These keys are the ones Parse reads, so ToDictionary followed by Parse reproduces all
        // five values.
        dicData["TREE_INDEX"] = TreeIndex;
        dicData["LEVEL"] = Level;
        dicData["RANK"] = Rank;
        dicData["AWAKENINGRANK"] = AwakeningRank;
        dicData["COMBAT_POWER"] = CombatPower;

        return dicData;
    }
    #endregion Function   
}


/// <summary> 아레나 정보 </summary>
[System.Serializable]
public class ArenaCharacterInstance : BaseData
{
    /// <summary>
    /// Decides which skill list the getters expose: a main character shows the skill-tree list, any
    /// other character shows the plain skill list.
    /// </summary>
    [SerializeField]
    CharacterInstanceData m_characterInstance = null;       // 캐릭터 정보
    /// <summary>
    /// ToDictionary writes both lists from these fields, whichever one the getters currently
    /// expose.
    /// </summary>
    [SerializeField]
    List<SkillTreeInstance> m_listSkillTreeInstance = new List<SkillTreeInstance>();   // 메인 캐릭터 스킬트리 정보
    [SerializeField]
    List<SkillInstanceData> m_listSkillInstance = new List<SkillInstanceData>();       // 서브 캐릭터 스킬 정보

    /// <summary> 수정 여부 </summary>
    bool m_bModifier = true;

    #region Base
    /// <summary> 생성자 </summary>
    public ArenaCharacterInstance() { }

    /// <summary> 데이터 정리 </summary>
    public override void ClearData()
    {
        // 캐릭터
        if (null != m_characterInstance) {
            // Children are cleared before their references are released. Afterwards the character
            // and both list fields are null.
            m_characterInstance.ClearData();
            m_characterInstance = null;
        }

        // 메인 캐릭터 스킬트리
        if (null != m_listSkillTreeInstance) {
            for (int i = 0; i < m_listSkillTreeInstance.Count; ++i)
                m_listSkillTreeInstance[i].ClearData();

            m_listSkillTreeInstance.Clear();
            m_listSkillTreeInstance = null;
        }

        // 서브 캐릭터 스킬
        if (null != m_listSkillInstance) {
            for (int i = 0; i < m_listSkillInstance.Count; ++i)
                m_listSkillInstance[i].ClearData();

            m_listSkillInstance.Clear();
            m_listSkillInstance = null;
        }
    }
    #endregion Base    


    #region Member variable
    /// <summary> 캐릭터 정보 </summary>
    public CharacterInstanceData CharacterInfo {
        get { return m_characterInstance; }
        // Swapping in a different character marks this record modified but leaves both skill lists
        // untouched.
        set { if (value != m_characterInstance) { m_characterInstance = value; this.SetModifier(true); } }
    }

    /// <summary> 메인 캐릭터 스킬 트리 정보 </summary>
    public List<SkillTreeInstance> ListSkillTreeInfo { 
        get
        {
            // Returns null both when no character is set and when the character is not a main one.
            // Callers must handle null even while the backing list exists.
            if (null == CharacterInfo || false == CharacterInfo.IsMain)
                return null;

            return m_listSkillTreeInstance;
        }
        set
        {
            // Null empties the list in place instead of dropping it, so the field keeps pointing
            // at a usable list.
            if (null == value) // 삭제 요청
            {
                m_listSkillTreeInstance.Clear();
                this.SetModifier(true);
            }
            else if (value != m_listSkillTreeInstance)
            {
                m_listSkillTreeInstance.Clear();
                m_listSkillTreeInstance.AddRange(value);
                this.SetModifier(true);
            }
        }
    }

    /// <summary> 서브 캐릭터 스킬 정보 </summary>
    public List<SkillInstanceData> ListSkillInfo 
    { 
        get
        {
            // This is the mirror of ListSkillTreeInfo: only a non-main character exposes this
            // list, and no character means null.
            if (null == CharacterInfo || CharacterInfo.IsMain)
                return null;

            return m_listSkillInstance;
        }
        set
        {
            if (null == value) // 삭제 요청
            {
                m_listSkillInstance.Clear();
                this.SetModifier(true);
            }
            else if (value != m_listSkillInstance)
            {
                m_listSkillInstance.Clear();
                m_listSkillInstance.AddRange(value);
                this.SetModifier(true);
            }
        }
    }
    #endregion Member variable


    #region Function    
    /// <summary> 수정여부를 체크하여 수정뒀는지 확인한다. </summary>
    public bool IsModifier()
    {
        bool bModifier = true;

        // Reports modified when this record's own flag or the character's IsModifier is true; with
        // no character, only the local flag counts. bModifier is a constant true used only for the
        // comparison.
        return m_bModifier || (null != CharacterInfo && bModifier == CharacterInfo.IsModifier());
    }

    /// <summary> 수정 여부 강제 수정 </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;

        // Setting the flag to true also raises FreshData from BaseData. Setting it to false leaves
        // FreshData as it is.
        if (true == bModifier) {
            this.FreshData = true;
        }
    }


    #region Override function
    /// <summary> Json 문자열 얻어오기 </summary>
    public override string ToString()
    {
        JSONObject dicData = this.ToDictionary();

        // The JSON text is taken before Dispose, so the returned string outlives the dictionary.
        string stData = dicData.ToString();
        dicData.Dispose();

        return stData;
    }

    /// <summary> Json data </summary>
    public override JSONObject ToDictionary()
    {		
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        JSONObject dicEquipItemData = JSONDataStruct.MakeDictionary();
        JSONArray listSkillTreeData = JSONDataStruct.MakeArray();
        JSONArray listSkillData = JSONDataStruct.MakeArray();

        dicData["UUID"] = UUID;
        // CharacterInfo must be set before this call; both it and its ListItemInfo are used
        // without a null check.
        dicData["CHARACTER_INFO"] = CharacterInfo.ToDictionary();
        // Equipped items are written as a map keyed by item UUID, and null entries are skipped.
        // Parse finds them again through the UUID list it reads from EQUIP_ITEM_LIST inside
        // CHARACTER_INFO.
        foreach (ItemInstanceInfo itemInstance in CharacterInfo.ListItemInfo)
        {
            if (null != itemInstance)
                dicEquipItemData.Add(itemInstance.UUID, itemInstance.ToDictionary());
        }
        dicData["EQUIP_ITEM_DIC"] = dicEquipItemData;
        // Both skill collections are written straight from the fields, whether the character is a
        // main one or not.
        foreach (SkillTreeInstance treeInstance in m_listSkillTreeInstance)
        {
            listSkillTreeData.Add(treeInstance.ToDictionary());
        }
        dicData["SKILL_TREE_LIST"] = listSkillTreeData;
        foreach (SkillInstanceData skillInstance in m_listSkillInstance)
        {
            listSkillData.Add(skillInstance.ToDictionary());
        }
        dicData["SKILL_LIST"] = listSkillData;

        return dicData;
    }

    /// <summary> Json 정보 파싱 </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        object infoData = JSONDataStruct.GetDataObject(dicData, "CHARACTER_INFO");
        object treeData = JSONDataStruct.GetDataObject(dicData, "SKILL_TREE_LIST");
        object skillData = JSONDataStruct.GetDataObject(dicData, "SKILL_LIST");

        JSONObject infoDic = infoData as JSONObject;
        JSONArray treeList = treeData as JSONArray;
        JSONArray skillList = skillData as JSONArray;

        // All three sections must be present with the right JSON type. An empty array is accepted,
        // but a missing or mistyped one fails the parse before anything on this object changes.
        if (null == infoDic || null == treeList || null == skillList)
            return false;

        // If the character fails to parse, the method returns before UUID, equipment or the lists
        // are touched.
        CharacterInstanceData characterInstanceData = CharacterInstanceData.ParseToInstance(infoDic);
        if (null == characterInstanceData)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");

        // 아이템 정보 파싱
        object dicEquipItemData = JSONDataStruct.GetDataObject(dicData, "EQUIP_ITEM_DIC");
        object listItemRawData = JSONDataStruct.GetDataObject(infoDic, "EQUIP_ITEM_LIST");
        JSONArray listItems = listItemRawData as JSONArray;
        JSONObject dicItemData = dicEquipItemData as JSONObject;
        // The equipment section is optional: unless both the UUID list and the item map are
        // present, the character keeps whatever CharacterInstanceData.ParseToInstance gave it.
        if (null != listItems && null != dicItemData)
        {
            for (int i = 0; i < listItems.Count; ++i)
            {
                // Each entry is cast to a UUID string, and empty entries or UUIDs with no object
                // in the map are skipped. For example, the list ["a", "", "b"] with a map holding
                // only "a" equips just item a.
                string strEquipUUID = (string)listItems[i];

                if (string.IsNullOrEmpty(strEquipUUID))
                    continue;

                object itemInstanceData = JSONDataStruct.GetDataObject(dicItemData, strEquipUUID);
                JSONObject itemInstanceInfo = itemInstanceData as JSONObject;
                if (null == itemInstanceInfo)
                    continue;

                ItemInstanceInfo equipItem = ItemInstanceInfo.ParseToInstance(itemInstanceInfo);

                List<ItemInstanceInfo> listDisasterItem;
                // Items are equipped on the new character before it is assigned. The list that
                // EquipItem hands back through its out parameter is not used.
                characterInstanceData.EquipItem(equipItem, out listDisasterItem);
            }
        }

        // CharacterInfo is assigned only after equipping, so the property never holds the
        // character while its items are still being added.
        CharacterInfo = characterInstanceData;

        // Both lists are rebuilt from scratch. Entries that are not objects, or that fail to
        // parse, are dropped, so a list can end up shorter than its JSON array.
        m_listSkillTreeInstance.Clear();
        for (int i = 0; i < treeList.Count; ++i)
        {
            JSONObject dicInfo = treeList[i].AsObject;
            if (null == dicInfo)
                continue;

            SkillTreeInstance treeInstance = SkillTreeInstance.ParseToInstance(dicInfo);
            if (null != treeInstance)
                m_listSkillTreeInstance.Add(treeInstance);
        }

        m_listSkillInstance.Clear();
        for (int i = 0; i < skillList.Count; ++i)
        {
            JSONObject dicInfo = skillList[i].AsObject;
            if (null == dicInfo)
                continue;

            SkillInstanceData skillInstance = SkillInstanceData.ParseToInstance(dicInfo);
            if (null != skillInstance)
                m_listSkillInstance.Add(skillInstance);
        }

        return true;
    }

    /// <summary> Json 파싱 인스턴스 생성 </summary>
    public static ArenaCharacterInstance ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData))
            return null;

        ArenaCharacterInstance instance = new ArenaCharacterInstance();
        // Uses the string overload of Parse that this class inherits from BaseData and does not
        // override.
        if (false == instance.Parse(strData))
            return null;

        return instance;
    }

    /// <summary> Json 파싱 인스턴스 생성 </summary>
    public static ArenaCharacterInstance ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        ArenaCharacterInstance instance = new ArenaCharacterInstance();
        if (false == instance.Parse(dicData))
            return null;

        return instance;
    }
    #endregion Override function
    #endregion Function
}
