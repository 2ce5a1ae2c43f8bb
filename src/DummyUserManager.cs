/*
 * Builds computer-opponent data at a given level: a full arena user with defence and attack teams,
 * a list of explorer units that avoids given tree indexes, and a defence camp with its unit list.
 * Each builder fills a fresh UserManagerData by adding characters through
 * Character_Instance.AddCharacterData, at rank 1 with no reinforcement or awakening. It then picks
 * units by scanning the CharTreeManager tree for unit or tower types. Display names come from
 * string-table keys DUMMY_NAME_1 to DUMMY_NAME_19. MakeDummyCharacter records the name IDs it uses
 * in m_listUserNameID, so consecutive arena dummies get distinct names until ResetMakeData clears
 * that record; the other builders draw names without checking it.
 */
using System;
using System.Collections.Generic;

public class DummyUserManager : BaseManager<DummyUserManager>
{
    /// <summary>
    /// Shared by all instances and used only by _Shuffle; the name draws and the main-character
    /// choice use UnityEngine.Random instead.
    /// </summary>
    protected static System.Random s_Random = new System.Random();

    public class PVPResultData
    {
        public PVPResultData()
        {
        }
    }

    /// <summary>
    /// Tree indexes of the three main characters. Characters are created under these indexes, and
    /// the same values serve as the parent indexes that group unit entries in MakeDummyExplorers
    /// and MakeDummyCamp.
    /// </summary>
    private const int MAIN_TREE_INDEX_1 = 1;
    private const int MAIN_TREE_INDEX_2 = 101;  
    private const int MAIN_TREE_INDEX_3 = 201;  
    
    /// <summary>
    /// Name IDs already taken by MakeDummyCharacter since the last ResetMakeData; each ID appears
    /// at most once.
    /// </summary>
    private List<int> m_listUserNameID = new List<int>();

    public DummyUserManager()
    {
    }

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Clears the used-name record so later MakeDummyCharacter calls can hand out IDs 1 to 19
    /// again.
    /// </summary>
    public void ResetMakeData()
    {
        m_listUserNameID.Clear();
    }

    /// <summary>
    /// Builds an arena opponent at nUserLevel: three main characters, one of them chosen to lead
    /// both the defence and attack camps, up to three defence units, up to three attack units and
    /// at most one defence tower.
    /// </summary>
    public UserManagerData MakeDummyCharacter(int nUserLevel)
    {
        // userName
        string strUserSid = string.Empty;

		// The upper bound of Range is exclusive, so IDs run from 1 to 19; the loop redraws until
		// it hits one not in m_listUserNameID, which keeps the name distinct from every dummy made
		// since the last reset.
		while (true)
		{
            int nUserNameID = UnityEngine.Random.Range(1, 20);
            if (!m_listUserNameID.Contains(nUserNameID))
            {
                strUserSid = "DUMMY_NAME_" + nUserNameID.ToString();
                m_listUserNameID.Add(nUserNameID);
                break;
            }
		}
        // The localized string, not the key, becomes the login ID, nickname and player ID.
        string strUserName = BaseManager<StringTable>.Instance.GetString(strUserSid);

        UserManagerData userData = new UserManagerData();
        userData.LOGIN_ID = strUserName;
        userData.User_Instance.VIEW_NICKNAME = strUserName;
        userData.User_Instance.PLAYER_ID = strUserName;

        // Tower
        CharacterInstanceData trainerCharData = userData.Character_Instance.AddCharacterData(
            HavanaGlobal.GenerateID(),
            MAIN_TREE_INDEX_1,
            nUserLevel,
            nReinforce: 0,
            nRank: 1,
            groupList: null,
            bAddCharacter: true,
            nAwakeningRank: 0
        );

        // All three main characters are created whichever one is chosen below, so the user always
        // owns all three and each can receive its skill tree.
        CharacterInstanceData blauerCharData = userData.Character_Instance.AddCharacterData(
            HavanaGlobal.GenerateID(),
            MAIN_TREE_INDEX_2,
            nUserLevel,
            nReinforce: 0,
            nRank: 1,
            groupList: null,
            bAddCharacter: true,
            nAwakeningRank: 0
        );

        CharacterInstanceData ventiraCharData = userData.Character_Instance.AddCharacterData(
            HavanaGlobal.GenerateID(),
            MAIN_TREE_INDEX_3,
            nUserLevel,
            nReinforce: 0,
            nRank: 1,
            groupList: null,
            bAddCharacter: true,
            nAwakeningRank: 0
        );

        CampDataInfo CampInfoDefenceMainTower = userData.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true);
        CampDataInfo CampInfoAttackMainTower = userData.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM, true);

        // If either arena camp is missing, the user is returned with only the three main
        // characters and no camp assignments or skills.
        if (CampInfoDefenceMainTower == null || CampInfoAttackMainTower == null)
        {
            return userData;
        }

        // TowerSetting
        int nRandom = UnityEngine.Random.Range(0, 3);
        // nRandom is 0, 1 or 2 with equal chance; the chosen main character leads both camps and
        // its tree index becomes SelectTreeIndex (the literal 1 equals MAIN_TREE_INDEX_1).
        if (nRandom == 0)
        {
            CampInfoDefenceMainTower.AddMainCharacter(trainerCharData.UUID);
            CampInfoAttackMainTower.AddMainCharacter(trainerCharData.UUID);
            userData.User_Instance.SelectTreeIndex = 1;
        }
        else if (nRandom == 1)
        {
            CampInfoDefenceMainTower.AddMainCharacter(blauerCharData.UUID);
            CampInfoAttackMainTower.AddMainCharacter(blauerCharData.UUID);
            userData.User_Instance.SelectTreeIndex = MAIN_TREE_INDEX_2;
        }
        else
        {
            CampInfoDefenceMainTower.AddMainCharacter(ventiraCharData.UUID);
            CampInfoAttackMainTower.AddMainCharacter(ventiraCharData.UUID);
            userData.User_Instance.SelectTreeIndex = MAIN_TREE_INDEX_3;
        }

        Dictionary<int, CharTreeNode> CharTree = BaseManager<CharTreeManager>.Instance.GetCharTree();

        List<int> listDummysNormalTreeIndex = new List<int>();
        List<int> listDummyTowerTreeIndex = new List<int>();
        // Splits every tree entry by character type into unit and tower candidate lists; entries
        // of any other type are skipped.
        foreach (var treeIndexNData in CharTree)
        {
            if (treeIndexNData.Value.m_nCharacterType == (int)eCHARACTER_TYPE.eCHARACTER_TYPE_UNIT)
            {
			    listDummysNormalTreeIndex.Add(treeIndexNData.Key);
            }
            else if (treeIndexNData.Value.m_nCharacterType == (int)eCHARACTER_TYPE.eCHARACTER_TYPE_TOWER)
            {
			    listDummyTowerTreeIndex.Add(treeIndexNData.Key);
            }
            else
            {
                continue;
            }
        }

        // Main 캐릭터 스킬포인트 지급
        stCharacterCreateData createData;
        // Each main character gets a skill-tree point record and its initial skill IDs only when
        // CharacterCreateManager has create data for its tree index; createData is reused across
        // the three lookups and read only after a true result.
        if (BaseManager<CharacterCreateManager>.Instance.GetCreateData(MAIN_TREE_INDEX_1, out createData))
        {
            userData.Skill_Tree_Instance.AddSKillTreePointData(trainerCharData.UUID);

            for (int rd = 0; rd < createData.LIST_INIT_SKILLID.Count; rd++)
            {
                userData.Skill_Tree_Instance.AddSkillTreeData(trainerCharData.UUID, createData.LIST_INIT_SKILLID[rd]);
            }
        }

        if (BaseManager<CharacterCreateManager>.Instance.GetCreateData(MAIN_TREE_INDEX_2, out createData))
        {
            userData.Skill_Tree_Instance.AddSKillTreePointData(blauerCharData.UUID);

            for (int rd = 0; rd < createData.LIST_INIT_SKILLID.Count; rd++)
            {
                userData.Skill_Tree_Instance.AddSkillTreeData(blauerCharData.UUID, createData.LIST_INIT_SKILLID[rd]);
            }
        }

        if (BaseManager<CharacterCreateManager>.Instance.GetCreateData(MAIN_TREE_INDEX_3, out createData))
        {
            userData.Skill_Tree_Instance.AddSKillTreePointData(ventiraCharData.UUID);

            for (int rd = 0; rd < createData.LIST_INIT_SKILLID.Count; rd++)
            {
                userData.Skill_Tree_Instance.AddSkillTreeData(ventiraCharData.UUID, createData.LIST_INIT_SKILLID[rd]);
            }
        }

        // Shuffling before the capped loops below makes the chosen units and tower differ from
        // call to call.
        _Shuffle(listDummysNormalTreeIndex);
        _Shuffle(listDummyTowerTreeIndex);

        // 방위대
        for (int nIndex = 0; nIndex < listDummysNormalTreeIndex.Count && nIndex < 3; ++nIndex)
        {
            // Shuffled entries 0 to 2 fill defence sub slots 0 to 2; with fewer than three unit
            // entries, only that many slots are filled.
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummysNormalTreeIndex[nIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );

            // 일단 스킬은 원캐 파람으로 무조건 넣는다
            string strSkillSlot = charData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            // The skill is found by the CHARACTER_SKILL string of the unit's template; when no
            // skill matches, the unit stays in the camp without an initialized skill.
            CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strSkillSlot);
            if (skillData != null)
            {
                userData.Skill_Instance.InitCharSkill(charData.UUID, skillData);
            }

            CampInfoDefenceMainTower.SetSubSlot(charData.TreeIndex, nIndex);
        }

        // 러닝크루
        int nAttackIndex = 0;
        // Attack units come from shuffled entries 4 to 6, so none repeats a defence pick, and
        // nAttackIndex maps them to attack slots 0 to 2. For example, with 5 unit entries only
        // entry 4 is used, in slot 0; with 4 or fewer entries the attack team gets no sub units.
        for (int nBaseIndex = 4; nBaseIndex < listDummysNormalTreeIndex.Count && nBaseIndex < 7; ++nBaseIndex)
        {
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummysNormalTreeIndex[nBaseIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );

            // 일단 스킬은 원캐 파람으로 무조건 넣는다
            string strSkillSlot = charData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strSkillSlot);
            if (skillData != null)
            {
                userData.Skill_Instance.InitCharSkill(charData.UUID, skillData);
            }

            CampInfoAttackMainTower.SetSubSlot(charData.TreeIndex, nAttackIndex);

            nAttackIndex++;
        }

        // 타워
        for (int nIndex = 0; nIndex < listDummyTowerTreeIndex.Count && nIndex < 1; ++nIndex)
        {
            // At most one tower, the first shuffled tower entry, goes into defence tower slot 0;
            // with no tower entries, none is added.
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummyTowerTreeIndex[nIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );

            // 일단 스킬은 원캐 파람으로 무조건 넣는다
            string strSkillSlot = charData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strSkillSlot);
            if (skillData != null)
            {
                userData.Skill_Instance.InitCharSkill(charData.UUID, skillData);
            }

            CampInfoDefenceMainTower.SetTowerSlot(charData.TreeIndex, nIndex);
        }

        return userData;
    }

    /// <summary>
    /// Returns up to nTroopCount units drawn from the children of the three main characters,
    /// skipping any whose tree index matches a guarding troop; the units belong to a throwaway user
    /// that is not returned.
    /// </summary>
    public List<CharacterInstanceData> MakeDummyExplorers(int nUserLevel, int nTroopCount, List<CharacterInstanceData> listGuardingTroops)
    {
        // userName
        int nUserNameID = UnityEngine.Random.Range(1, 20);
        string strUserSid = "DUMMY_NAME_" + nUserNameID.ToString();
        string strUserName = BaseManager<StringTable>.Instance.GetString(strUserSid);

        UserManagerData userData = new UserManagerData();
        userData.LOGIN_ID = strUserName;

        Dictionary<int, CharTreeNode> CharTree = BaseManager<CharTreeManager>.Instance.GetCharTree();

        List<int> listDummyNormalTreeIndex = new List<int>();
        // Keeps unit entries whose parent is one of the three main tree indexes; the list is not
        // shuffled, so picks follow the dictionary's enumeration order.
        foreach (var treeIndexNData in CharTree)
        {
            if (treeIndexNData.Value.m_nCharacterType != (int)eCHARACTER_TYPE.eCHARACTER_TYPE_UNIT)
            {
                continue;
            }

            if (treeIndexNData.Value.m_nParentTreeIndex == MAIN_TREE_INDEX_1)
            {
                listDummyNormalTreeIndex.Add(treeIndexNData.Key);
            }
            else if (treeIndexNData.Value.m_nParentTreeIndex == MAIN_TREE_INDEX_2)
            {
                listDummyNormalTreeIndex.Add(treeIndexNData.Key);
            }
            else if (treeIndexNData.Value.m_nParentTreeIndex == MAIN_TREE_INDEX_3)
            {
                listDummyNormalTreeIndex.Add(treeIndexNData.Key);
            }
        }

        List<CharacterInstanceData> listReturnValue = new List<CharacterInstanceData>();

        int count = 0;

        for (int nIndex = 0; nIndex < listDummyNormalTreeIndex.Count; ++nIndex)
        {
            // The character is created before the guarding check, so skipped units still exist in
            // the throwaway user.
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummyNormalTreeIndex[nIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );

            if (TroopIsGuarding(listDummyNormalTreeIndex[nIndex], listGuardingTroops))
            {
                continue;
            }

            listReturnValue.Add(charData);
            count++;
            // The count is checked only after an add, so an nTroopCount of 0 or less still returns
            // one unit when any candidate is not guarding. For example, nTroopCount 2 with
            // candidates A, B (guarding) and C returns A and C.
            if (count >= nTroopCount)
            {
                break;
            }
        }

        return listReturnValue;
    }

    /// <summary>
    /// True when any guarding troop has this tree index; this is a linear scan, and an empty list
    /// gives false.
    /// </summary>
    private bool TroopIsGuarding(int nTreeIndex, List<CharacterInstanceData> listGuardingTroops)
    {
        for (int i = 0; i < listGuardingTroops.Count; i++)
        {
            if (listGuardingTroops[i].TreeIndex == nTreeIndex)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a defence camp whose main characters are all three main characters and returns up to
    /// two units from each main character's children, at most six in all. The main characters are
    /// not in the returned list; strEnemyName receives the localized dummy name.
    /// </summary>
    public List<CharacterInstanceData> MakeDummyCamp(int nUserLevel, out string strEnemyName)
    {
        // userName
        int nUserNameID = UnityEngine.Random.Range(1, 20);
        string strUserSid = StringUtils.Append(new string[] { "DUMMY_NAME_", nUserNameID.ToString() });
        string strUserName = BaseManager<StringTable>.Instance.GetString(strUserSid);

        UserManagerData userData = new UserManagerData();
        userData.LOGIN_ID = strUserName;

        // Tower
        CharacterInstanceData trainerCharData = userData.Character_Instance.AddCharacterData(
            HavanaGlobal.GenerateID(),
            MAIN_TREE_INDEX_1,
            nUserLevel,
            nReinforce: 0,
            nRank: 1,
            groupList: null,
            bAddCharacter: true,
            nAwakeningRank: 0
        );

        CharacterInstanceData blauerCharData = userData.Character_Instance.AddCharacterData(
            HavanaGlobal.GenerateID(),
            MAIN_TREE_INDEX_2,
            nUserLevel,
            nReinforce: 0,
            nRank: 1,
            groupList: null,
            bAddCharacter: true,
            nAwakeningRank: 0
        );

        CharacterInstanceData ventiraCharData = userData.Character_Instance.AddCharacterData(
            HavanaGlobal.GenerateID(),
            MAIN_TREE_INDEX_3,
            nUserLevel,
            nReinforce: 0,
            nRank: 1,
            groupList: null,
            bAddCharacter: true,
            nAwakeningRank: 0
        );

        CampDataInfo CampInfoDefenceMainTower = userData.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true);
        // A missing defence camp returns null with an empty name. The out parameter must be
        // assigned on this path, and the change to nUserLevel affects only the local copy.
        if (CampInfoDefenceMainTower == null)
        {
            nUserLevel = 0;
            strEnemyName = string.Empty;
            return null;
        }

        // TowerSetting
        CampInfoDefenceMainTower.AddMainCharacter(trainerCharData.UUID);
        CampInfoDefenceMainTower.AddMainCharacter(blauerCharData.UUID);
        CampInfoDefenceMainTower.AddMainCharacter(ventiraCharData.UUID);

        Dictionary<int, CharTreeNode> CharTree = BaseManager<CharTreeManager>.Instance.GetCharTree();

        List<int> listDummyTrainerTreeIndex = new List<int>();
        List<int> listDummyBlauerTreeIndex = new List<int>();
        List<int> listDummyVentiraTreeIndex = new List<int>();
        // Unit entries are grouped by parent tree index into one list per main character, so each
        // main character's line contributes its own units.
        foreach (var treeIndexNData in CharTree)
        {
            if (treeIndexNData.Value.m_nCharacterType != (int)eCHARACTER_TYPE.eCHARACTER_TYPE_UNIT)
            {
                continue;
            }

            if (treeIndexNData.Value.m_nParentTreeIndex == MAIN_TREE_INDEX_1)
            {
                listDummyTrainerTreeIndex.Add(treeIndexNData.Key);
            }
            else if (treeIndexNData.Value.m_nParentTreeIndex == MAIN_TREE_INDEX_2)
            {
                listDummyBlauerTreeIndex.Add(treeIndexNData.Key);
            }
            else if (treeIndexNData.Value.m_nParentTreeIndex == MAIN_TREE_INDEX_3)
            {
                listDummyVentiraTreeIndex.Add(treeIndexNData.Key);
            }
        }

        _Shuffle(listDummyTrainerTreeIndex);
        _Shuffle(listDummyBlauerTreeIndex);
        _Shuffle(listDummyVentiraTreeIndex);

        List<CharacterInstanceData> listReturnValue = new List<CharacterInstanceData>();

        // 트레이너
        for (int nIndex = 0; nIndex < listDummyTrainerTreeIndex.Count && nIndex < 2; ++nIndex)
        {
            // Each of the three loops takes the first two shuffled entries of its list, or fewer
            // if the list is shorter.
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummyTrainerTreeIndex[nIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );
            listReturnValue.Add(charData);
        }

        // 블라우어
        for (int nIndex = 0; nIndex < listDummyBlauerTreeIndex.Count && nIndex < 2; ++nIndex)
        {
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummyBlauerTreeIndex[nIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );
            listReturnValue.Add(charData);
        }

        // 벤티라
        for (int nIndex = 0; nIndex < listDummyVentiraTreeIndex.Count && nIndex < 2; ++nIndex)
        {
            CharacterInstanceData charData = userData.Character_Instance.AddCharacterData(
                HavanaGlobal.GenerateID(),
                listDummyVentiraTreeIndex[nIndex],
                nUserLevel,
                nReinforce: 0,
                nRank: 1,
                groupList: null,
                bAddCharacter: true,
                nAwakeningRank: 0
            );
            listReturnValue.Add(charData);
        }

        // The name is assigned only on the success path, after all units are added.
        strEnemyName = strUserName;

        return listReturnValue;
    }

    /// <summary>
    /// Shuffles the list in place with Fisher–Yates. For each i from Count down to 2, a random
    /// index below i is swapped with position i - 1, which fixes that position. For [a, b, c], i =
    /// 3 swaps index k in 0..2 with index 2, then i = 2 swaps k in 0..1 with index 1. Lists of zero
    /// or one element are left unchanged.
    /// </summary>
    private void _Shuffle(List<int> listData)
    {
        for (int i = listData.Count; i > 1; i--)
        {
            int k = s_Random.Next(i);
            int temp = listData[k];
            listData[k] = listData[i - 1];
            listData[i - 1] = temp;
        }
    }
}
