/*
 * Keeps the player's owned character records in one list, which Unity serializes, and offers
 * lookups by UUID, tree index or template index along with filtered views by category, main flag,
 * dummy flag and modifier flag. AddCharacterData builds a record from the tree node, character
 * template, level table, grow factors and enhance templates, then may append it. Additions and
 * deletions set CHANGE_DATA, and deletions also pass the UUID to _AddDeleteData. The last appended
 * record is kept for GetNewCharacter, and filtered lists are new lists holding the same record
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CharacterInstance : BaseInstanceManager
{
    /// <summary>
    /// Every lookup and filter below walks this list in order, so when two records share a tree
    /// index or template index the earlier one wins.
    /// </summary>
    [SerializeField] List<CharacterInstanceData> m_listCharacterData = new List<CharacterInstanceData>();

    /// <summary>
    /// Set only by AddCharacterData when bAddCharacter is true and not reset anywhere in this
    /// class, so it can still point at a record that was later deleted.
    /// </summary>
    CharacterInstanceData m_NewCharacterData = null;

    enum eMainCharacterTreeIndex
    {
        Kei = 1,
        Irene = 101,
        Leah = 201
    }

    public CharacterInstance() { }

    public override eInstanceManagerType MANAGER_TYPE { get { return eInstanceManagerType.CHARACTER; } }

    /// <summary>
    /// Calls ClearData on each record and empties the list, then drops the list reference itself.
    /// </summary>
    public override void ClearData()
    {
        if (m_listCharacterData != null)
        {
            for (int a=0; a< m_listCharacterData.Count; a++)
            {
                m_listCharacterData[a].ClearData();
            }
            m_listCharacterData.Clear();
            m_listCharacterData = null;
        }
    }

    public List<CharacterInstanceData> CharacterData
    {
        get { return m_listCharacterData; }
    }

    public void AddData(CharacterInstanceData characterInstanceData)
    {
        m_listCharacterData.Add(characterInstanceData);
    }

    eMainCharacterTreeIndex m_eMaincharacterTreeIndex = eMainCharacterTreeIndex.Kei;

    /// <summary>
    /// With bModifierCheck false this returns every non-null record; with true, only those whose
    /// IsModifier is true.
    /// </summary>
    public List<CharacterInstanceData> GetModifierCharacter(bool bModifierCheck = true)
    {
        List<CharacterInstanceData> listCharacterModifier = new List<CharacterInstanceData>();

        CharacterInstanceData characterInstanceData = null;
        for (int i = 0; i < m_listCharacterData.Count; i++)
        {
            characterInstanceData = m_listCharacterData[i];

            if (characterInstanceData == null)
                continue;

            if (bModifierCheck == true)
            {
                if (characterInstanceData.IsModifier() == false)
                    continue;
            }

            listCharacterModifier.Add(characterInstanceData);
        }

        return listCharacterModifier;
    }

    /// <summary>
    /// Resets the modifier flag on every non-null record, so a following GetModifierCharacter()
    /// with the default check returns an empty list.
    /// </summary>
    public void CompleteModifierCharacter()
    {
        CharacterInstanceData characterInstanceData = null;
        for (int i = 0; i < m_listCharacterData.Count; i++)
        {
            characterInstanceData = m_listCharacterData[i];

            if (characterInstanceData == null)
                continue;

            characterInstanceData.SetModifier(false);
        }
    }

    /// <summary>
    /// Returns null with no changes when a record with this UUID already exists; a null or empty
    /// UUID never counts as existing, because GetCharacterData(string) returns null for it.
    /// </summary>
    public CharacterInstanceData AddCharacterData(string strUUID, int nTreeIndex, int nLevel = 1, int nReinforce = 0, int nRank = 1,
                                                    List<stEnhanceLevelGroup> groupList = null, bool bAddCharacter = true, int nAwakeningRank = 0)
    {
        CharacterInstanceData CData = GetCharacterData(strUUID);
        if (CData != null)
        {
            return null;
        }

        CharTreeNode charTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(nTreeIndex);
        CData = new CharacterInstanceData();

        CData.UUID = strUUID;
        CData.TreeIndex = nTreeIndex;

        // The prefab name is picked by reinforce step, so nReinforce must be a valid index into
        // the node's prefab list; for example, nReinforce 2 picks the third name.
        CData.CharacterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(charTreeNode.m_listPrefabName[nReinforce]);

        // 데이터를 받기전에 테이블 데이터를 모두 넣어준 후 레벨과 경험치를 세팅한다. //

        CData.InitDestinyData();

        string strLevelupTableID = CData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_LEVELUP_TABLE_ID);
        CData.LEVEL_DATA = BaseManager<LevelupTable>.Instance.GetLevelData(strLevelupTableID);
        // The starting level is stored as experience, looked up in the level table named by the
        // template.
        CData.EXP = CData.LEVEL_DATA.GetExpByLevel(nLevel);
        
        CData.Reinforce = nReinforce;
        CData.Rank = nRank;
        CData.AwakeningRank = nAwakeningRank;

        // A null group list becomes an empty one, so the grow factor call below always receives a
        // list; a passed list is kept by reference, not copied.
        if (groupList == null)
        {
            CData.ENHANCE_GROUP = new List<stEnhanceLevelGroup>();
        }
        else
        {
            CData.ENHANCE_GROUP = groupList;
        }

        // Grow factors combine level, reinforce, rank, both enhance groups and awakening rank, and
        // the PARENT link set right after ties the table to this record.
        CData.FACTOR_TABLE = BaseManager<CharacterManager>.Instance.GetGrowFactor(CData.CharacterTemplate, nLevel, nReinforce, nRank, CData.ENHANCE_GROUP, CData.EX_ENHANCE_GROUP, 0, nAwakeningRank);
        CData.FACTOR_TABLE.PARENT = CData;

        CData.FACTOR_TABLE.ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(CData.CharacterTemplate);
        CData.FACTOR_TABLE.EX_ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterExEnhance(CData.CharacterTemplate);
        CData.FACTOR_TABLE.AWAKENING_ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterAwakeningEnhance(CData.CharacterTemplate);

        eCharacterCategory eCharCategory = (eCharacterCategory)CData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
        // Only main-category characters are flagged IsMain and get their costume view initialized;
        // every other category leaves IsMain false.
        if (eCharCategory == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            CData.IsMain = true;
            CData.InitCostumeView();
        }
        else
        {
            CData.IsMain = false;
        }

        // With bAddCharacter false, the fully built record is returned without being stored,
        // marked as changed or remembered as the new character.
        if (bAddCharacter)
        {
            CHANGE_DATA = true;
            m_listCharacterData.Add(CData);
            m_NewCharacterData = CData;
        }

        return CData;
    }

    #region sort
    /// <summary>
    /// Orders records by ascending TreeIndex, so 1 sorts before 101, which sorts before 201.
    /// </summary>
    public static int SortChar(CharacterInstanceData a, CharacterInstanceData b)
    {
        return a.TreeIndex.CompareTo(b.TreeIndex);
    }
    #endregion

    /// <summary>
    /// Collects records flagged IsMain, drops dummy records only when bIncludeDummyData is false,
    /// then sorts the new list by tree index.
    /// </summary>
    public List<CharacterInstanceData> GetMainCharacterList(bool bIncludeDummyData = true)
    {
        List<CharacterInstanceData> tempListCharacter = new List<CharacterInstanceData>();

        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (bIncludeDummyData == false)
                if (cData.DummyData == true)
                    continue;

            if (cData.IsMain)
                tempListCharacter.Add(cData);
        }

        tempListCharacter.Sort(SortChar);
        return tempListCharacter;
    }

    /// <summary>
    /// Does nothing when no record has this UUID.
    /// </summary>
    public void DelCharacterData(string strUUID)
    {
        CharacterInstanceData instanceData = GetCharacterData(strUUID);
        if (instanceData != null)
        {
            DelCharacterData(instanceData);
        }
    }

    /// <summary>
    /// Marks the data changed, removes the first matching reference from the list, and passes the
    /// UUID with true to _AddDeleteData.
    /// </summary>
    public void DelCharacterData(CharacterInstanceData instanceData)
    {
        if (instanceData == null)
            return;
        
        CHANGE_DATA = true;
        m_listCharacterData.Remove(instanceData);
        _AddDeleteData(instanceData.UUID, true);
    }

    public bool IsCharacterData(int nTreeIndex)
    {
        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (cData.TreeIndex == nTreeIndex)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsCharacterData(string strUUID)
    {
        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (cData.UUID == strUUID)
            {
                return true;
            }
        }
        return false;
    }

    public CharacterInstanceData GetNewCharacter()
    {
        return m_NewCharacterData;
    }

    /// <summary>
    /// The category is read from each record's template rather than from IsMain.
    /// </summary>
    public List<CharacterInstanceData> GetTowerCharacterList(bool bIncludeDummy = true)
    {
        List<CharacterInstanceData> listCharacter = new List<CharacterInstanceData>();
        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (cData == null)
                continue;
            if (bIncludeDummy == false)
                if (cData.DummyData == true)
                    continue;

            eCharacterCategory eCharacterCategoryType = (eCharacterCategory)cData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
            if (eCharacterCategoryType != eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
                continue;

            listCharacter.Add(cData);
        }
        return listCharacter;
    }

    /// <summary>
    /// Requires both the sub category and IsMain false, so a sub-category record flagged as main is
    /// left out.
    /// </summary>
    public List<CharacterInstanceData> GetSubCharacterList(bool bIncludeDummy = true)
    {
        List<CharacterInstanceData> listCharacter = new List<CharacterInstanceData>();
        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (cData == null)
                continue;
            if (bIncludeDummy == false)
                if (cData.DummyData == true)
                    continue;
            
            eCharacterCategory eCharacterCategoryType = (eCharacterCategory)cData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
            if (eCharacterCategoryType != eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
                continue;

            if(cData.IsMain == false)
                listCharacter.Add(cData);
        }
        return listCharacter;
    }

    /// <summary>
    /// Linear search that returns the first record with this tree index, or null.
    /// </summary>
    public CharacterInstanceData GetCharacterData(int nTreeIndex)
    {
        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (cData.TreeIndex == nTreeIndex)
            {
                return cData;
            }
        }
        return null;
    }

    /// <summary>
    /// Null or empty UUIDs return null before any scan.
    /// </summary>
    public CharacterInstanceData GetCharacterData(string strUUID)
    {
        if (string.IsNullOrEmpty(strUUID))
            return null;

        for (int i = 0; i < m_listCharacterData.Count; ++i)
        {
            if (m_listCharacterData[i].UUID == strUUID)
            {
                return m_listCharacterData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the template's TEMPLATE_INDEX string and returns the first record in list order,
    /// or null.
    /// </summary>
    public CharacterInstanceData GetCharacterDataByTemplateIndex(string strTID)
    {
        foreach (CharacterInstanceData cData in m_listCharacterData)
        {
            if (cData.CharacterTemplate.TEMPLATE_INDEX == strTID)
            {
                return cData;
            }
        }
        return null;
    }

    /// <summary>
    /// Always returns an empty string rather than describing the records.
    /// </summary>
    public override string ToString() { return string.Empty; }
}
