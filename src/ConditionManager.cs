/*
 * Loads the USER_CONDITION_TEMPLATE table into records keyed by INDEX and decides whether a
 * condition holds by dispatching on its type to a registered check function. Week, level, rank,
 * item and stage types also have message builders. Many checks read a passed VirtualDatabase when
 * given, and otherwise the current user from UserManager. Every check returns true while
 * FORCE_TRUE is set. CheckCondition and ConditionMessage store the caller's selected tree index
 * before dispatching, and the rank check falls back to it when a condition names no tree.
 * DISPOSABLE_DATA can supply stage clear time and death count in place of live play info.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 조건들을 관리하는 매니져
/// </summary>
public class ConditionManager : BaseManager<ConditionManager> 
{
    public ConditionManager() {}
    // 조건 종류에 따른 처리 함수
    private delegate bool condition_check_func_t( stConditionData conData, VirtualDatabase dataBase );
    /// <summary>
    /// Maps each condition type to the function that evaluates it. It is filled once after the
    /// first table load. CheckCondition indexes it by the record's type, so every type stored in
    /// the table needs an entry here to be checked.
    /// </summary>
    private Dictionary<eConditionType, condition_check_func_t> m_conditionCheckFuncs = new Dictionary<eConditionType, condition_check_func_t>();

    // 조건 메시지 처리 함수
    private delegate string condition_message_func_t(stConditionData conData);
    /// <summary>
    /// Type-to-message table used by ConditionMessage. Only week, character level, character rank,
    /// item and stage types are registered.
    /// </summary>
    private Dictionary<eConditionType, condition_message_func_t> m_conditionMessageFuncs = new Dictionary<eConditionType, condition_message_func_t>();

    /// <summary>
    /// Condition records keyed by the table's INDEX column. When the table repeats an index, the
    /// first record read is kept.
    /// </summary>
    private Dictionary<int, stConditionData>            m_dicConditionData = new Dictionary<int, stConditionData>();
    private bool    m_bForceTrue    = false;
    /// <summary>
    /// Selected character tree index from the most recent CheckCondition or ConditionMessage call.
    /// CheckCharacter reads it when a condition's own tree index is 0, so it must be set by the
    /// call that triggers the check.
    /// </summary>
    private int     m_nSelectTreeIndex;

    private TempConditionData m_DisposableData = new TempConditionData();
    /// <summary>
    /// Recreates the holder if it was set to null, so callers going through the property always get
    /// an object. CheckTime reads the field directly and treats null as no recorded clear time.
    /// </summary>
    public TempConditionData DISPOSABLE_DATA { get { if (m_DisposableData == null) m_DisposableData = new TempConditionData(); return m_DisposableData; } set { m_DisposableData = value; } }

    private CheatConditionData m_cheatConditionData = new CheatConditionData();
    public CheatConditionData CheatData { get { return m_cheatConditionData; } }

    /// <summary>
    /// When true, CheckCondition and each check function return true without consulting any data.
    /// </summary>
    public bool FORCE_TRUE { get { return m_bForceTrue; } }

    /// <summary>
    /// 초기화시 호출
    /// </summary>
    public override void Init()
    {
        // Registers LoadUserConditionData as the parser for the USER_CONDITION_TEMPLATE table at
        // normal load priority. Condition lookups find nothing until that parser has run.
        LoadDataFile("USER_CONDITION_TEMPLATE", LoadUserConditionData, eLoadDataPriority.NORMAL);
    }

    /// <summary>
    /// 스테이지 유저 컨디션 테이블(USER_CONDITION_TEMPLATE)을 로딩한다.
    /// </summary>
    void LoadUserConditionData(SimpleJSON.JSONNode root)
    {
        // A null root leaves both the records and the dispatch tables empty, because the function
        // registration below is skipped too.
        if (root == null)
            return;
                
        // Each child of the root is read as an array of rows. Every row becomes one condition
        // record holding INDEX and TYPE plus the columns its type uses.
        foreach (SimpleJSON.JSONNode ruleNode in root.Children)
        {
            if (ruleNode == null) continue;
            SimpleJSON.JSONArray tableArray = ruleNode as SimpleJSON.JSONArray;
            foreach (SimpleJSON.JSONNode tableData in tableArray)
            {
                int nIndex = JSONDataStruct.GetDataInt(tableData, "INDEX");
                eConditionType conditionType = (eConditionType)JSONDataStruct.GetDataInt(tableData, "TYPE");

                stConditionData stUserData = new stConditionData();
                stUserData.nIndex = nIndex;
                stUserData.m_ConditionType = conditionType;

                // Only the columns relevant to the row's type are read. Types not listed here are
                // stored with just their index and type, and unread fields keep their defaults.
                switch (conditionType)
                {
                    case eConditionType.CONDITION_WEEK:
                    {
                        stUserData.nConWeek = JSONDataStruct.GetDataInt(tableData, eConditionProperty.WEEK);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;

                    case eConditionType.CONDITION_CHARACTER_RANK:
                    {
                        stUserData.nConTreeIndex = JSONDataStruct.GetDataInt(tableData, eConditionProperty.TREE_INDEX);
                        stUserData.nConRank = JSONDataStruct.GetDataInt(tableData, eConditionProperty.RANK);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;

                    case eConditionType.CONDITION_CHARACTER_LEVEL:
                    {
                        stUserData.nConTreeIndex = JSONDataStruct.GetDataInt(tableData, eConditionProperty.TREE_INDEX);
                        stUserData.nConLevel = JSONDataStruct.GetDataInt(tableData, eConditionProperty.LEVEL);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;

                    case eConditionType.CONDITION_ITEM:
                    {
                        stUserData.nConTID = JSONDataStruct.GetDataInt(tableData, eConditionProperty.TID);
                        stUserData.nConCount = JSONDataStruct.GetDataInt(tableData, eConditionProperty.COUNT);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;
                    
                    case eConditionType.CONDITION_STAGE:
                    {
                        stUserData.nConGradeID = JSONDataStruct.GetDataInt(tableData, eConditionProperty.GRADE);
                        stUserData.nConEpisodeID = JSONDataStruct.GetDataInt(tableData, eConditionProperty.EPISODE);
                        stUserData.nConStageID = JSONDataStruct.GetDataInt(tableData, eConditionProperty.STAGE);
                        stUserData.nConStar = JSONDataStruct.GetDataInt(tableData, eConditionProperty.STAR);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;
                                        
                    case eConditionType.CONDITION_SKILL_TREE:
                    {
                        stUserData.nConSkillDataID = JSONDataStruct.GetDataInt(tableData, eConditionProperty.SKILL_DATA_ID);
                        stUserData.nConLevel = JSONDataStruct.GetDataInt(tableData, eConditionProperty.LEVEL);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;

                    case eConditionType.CONDITION_SOCIAL_SKILL:
                    {
                        stUserData.nConHPper = JSONDataStruct.GetDataInt(tableData, eConditionProperty.CHARACTER_HP);
                        stUserData.nConCharState = JSONDataStruct.GetDataInt(tableData, eConditionProperty.CHARACTER_STATE);
                        stUserData.eCon_SocialSkill_TargetType = (eConditionSocialSkill_Type)JSONDataStruct.GetDataInt(tableData, eConditionProperty.CHARACTER_STATE);
                        stUserData.nConTarget_CharacterIndex = JSONDataStruct.GetDataInt(tableData, eConditionProperty.CHARACTER_STATE);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;


                    case eConditionType.CONDITION_CLEAR_TIME:
                    {
                        stUserData.nConEqualMark = JSONDataStruct.GetDataInt(tableData, eConditionProperty.EQUAL_MARK);
                        // Clear time is read as a float, so fractional limits survive and are
                        // compared as-is with the stage's elapsed time in CheckTime.
                        stUserData.nConTime = JSONDataStruct.GetDataFloat(tableData, eConditionProperty.TIME);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;

                    case eConditionType.CONDITION_CHARACTER_ALIVE:
                    {
                        stUserData.nConDeathCount = JSONDataStruct.GetDataInt(tableData, eConditionProperty.DEATH_COUNT);
                        stUserData.strStringID = JSONDataStruct.GetDataString(tableData, eConditionProperty.STRING_ID);
                    }
                    break;

                    case eConditionType.CONDITION_CHARACTER_EXIST:
                    {
                        stUserData.nConTreeIndex = JSONDataStruct.GetDataInt(tableData, eConditionProperty.TREE_INDEX);
                    }
                    break;

                    case eConditionType.CONDITION_REVIEW_END_TUTORIAL:
                    {
                        stUserData.nConTutorialState = JSONDataStruct.GetDataInt(tableData, eConditionProperty.TUTORIAL_STATE);
                    }
                    break;

                    case eConditionType.CONDITION_REVIEW_GACHA_GET_ITEM:
                    {
                        stUserData.nGachaItemType = JSONDataStruct.GetDataInt(tableData, eConditionProperty.GACHA_ITEM_TYPE);
                        stUserData.nRarityORRank = JSONDataStruct.GetDataInt(tableData, eConditionProperty.RARITY_OR_RANK);
                    }
                    break;
                }

                // Duplicate indices are skipped rather than added, since Dictionary.Add would
                // throw on an existing key. The first row with a given index wins.
                if (m_dicConditionData.ContainsKey(nIndex))
                    continue;

                m_dicConditionData.Add(nIndex, stUserData);
            }
        }

        // Registration runs only while the check table is empty. A second load therefore adds rows
        // without re-adding delegates, which would throw on duplicate keys.
        if (m_conditionCheckFuncs.Count == 0)
        {
            // 조건처리 함수들 설정 FUNCTION MAP DATA을 설정함.                
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_WEEK, CheckWeek);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_CHARACTER_LEVEL, CheckCharacterLevel);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_CHARACTER_RANK, CheckCharacter);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_ITEM, CheckItem);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_STAGE, CheckStage);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_SKILL_TREE, CheckSkillTree);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_SOCIAL_SKILL, CheckSocialSkill);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_CLEAR_TIME, CheckTime);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_CHARACTER_ALIVE, CheckCharacterAlive);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_CHARACTER_EXIST, CheckCharacterExist);

            m_conditionCheckFuncs.Add(eConditionType.CONDITION_REVIEW_END_TUTORIAL, CheckEndTutorial);
            m_conditionCheckFuncs.Add(eConditionType.CONDITION_REVIEW_GACHA_GET_ITEM, CheckGachaItemRank);

            // 조건메시지 설정 FUNCTION MAP DATA 설정
            m_conditionMessageFuncs.Add(eConditionType.CONDITION_WEEK, MessageWeek);
            m_conditionMessageFuncs.Add(eConditionType.CONDITION_CHARACTER_LEVEL, MessageCharacterLevel);
            m_conditionMessageFuncs.Add(eConditionType.CONDITION_CHARACTER_RANK, MessageCharacter);
            m_conditionMessageFuncs.Add(eConditionType.CONDITION_ITEM, MessageItem);
            m_conditionMessageFuncs.Add(eConditionType.CONDITION_STAGE, MessageStage);
        }
    }

    public int GetSkillReinforceCondition(int nIndex)
    {
        // Returns the rank requirement of the given condition, or 0 when the index is unknown. The
        // other fields of the record are ignored.
        stConditionData conditionData = new stConditionData();
        if (m_dicConditionData.TryGetValue(nIndex, out conditionData))
        {
            return conditionData.nConRank;
        }

        return 0;
    }

    public bool RunConditionActiveSkill(BaseObject selfObject, BaseObject targetObject, eConditionSkillCheckData CheckData, SkillInstance skill_Instance)
    {
        // A skill still on cooldown fails before any condition is examined.
        if (skill_Instance.GetRestCooltime() > 0.0f)
            return false;

        GameCharacter selfCharacter = selfObject as GameCharacter;

        List<SkillConditionSkill> listTempList = new List<SkillConditionSkill>();

        // When selfObject is not a GameCharacter, the list stays empty. The loop below then finds
        // nothing and the method returns true.
        if (selfCharacter != null)
        {
            listTempList = BaseManager<SkillManager>.Instance.GetSkillConditionSkill(selfCharacter);
        }

        // A null list from SkillManager means no condition skills apply, so activation is allowed.
        if (listTempList == null)
            return true;

        SkillConditionSkill conditionSkill = null;

        // Finds the first entry whose instance type is E_SKILL_INSTANCE_SKILL; if that entry has
        // no condition nodes, the skill activates unconditionally. Resetting conditionSkill after
        // each non-matching entry means a list with no such entry ends with null, which also
        // allows activation. Example: entries [another type, skill type with 2 nodes] stop at
        // index 1 and go on to the full check.
        for(int i = 0; i < listTempList.Count; i++)
        {
            conditionSkill = listTempList[i];

            if(conditionSkill.skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL)
            {
                if(conditionSkill.skillInstance.ListConditionNode.Count == 0)
                    return true;

                break;
            }

            conditionSkill = null;
        }

        if (conditionSkill == null)
            return true;

        return _RunConditionActiveSkill(conditionSkill, selfObject, targetObject, CheckData, skill_Instance);
    }

    /// <summary>
    /// 실제 조건체킹이 일어나는 부분
    /// </summary>
    private bool _RunConditionActiveSkill(SkillConditionSkill conditionSkill, BaseObject selfObject, BaseObject targetObject, eConditionSkillCheckData CheckData, SkillInstance skill_Instance)
    {
        // Returns false when selfObject is not a GameCharacter. Otherwise the result comes
        // entirely from the condition skill's IsConditionActiveSkill.
        bool bCheckResult = false;

        GameCharacter selfCharacter = selfObject as GameCharacter;

        if (selfCharacter != null)
        {
            bCheckResult = conditionSkill.IsConditionActiveSkill(selfCharacter, CheckData, skill_Instance);
        }

        return bCheckResult;
    }

    public int GetConditionValue(int conditionId)
    {
        stConditionData con_data;
        // Returns the one number that matters for rank, level and character-exist conditions.
        // Every other type yields 0.
        _GetConditionData(conditionId, out con_data);

        if (con_data.m_ConditionType == eConditionType.CONDITION_CHARACTER_RANK)
            return con_data.nConRank;
        if (con_data.m_ConditionType == eConditionType.CONDITION_CHARACTER_LEVEL)
            return con_data.nConLevel;
        if (con_data.m_ConditionType == eConditionType.CONDITION_CHARACTER_EXIST)
            return con_data.nConTreeIndex;

        return 0;
    }

    public string GetConditionToolTip(int conditionId)
    {
        string condString = string.Empty;

        stConditionData con_data;
        _GetConditionData(conditionId, out con_data);

        // Only clear-time and character-alive conditions produce tooltip text. Other types, or a
        // record with no string ID, return an empty string.
        switch (con_data.m_ConditionType)
        {
            case eConditionType.CONDITION_CLEAR_TIME:
                {
                    if(string.IsNullOrEmpty(con_data.strStringID) == true)
                        break;
                    
                    // A zero time limit shows the localized text as is. Otherwise the text is used
                    // as a format string, with {0} replaced by the formatted time.
                    if (con_data.nConTime == 0)
                    {
                        condString = BaseManager<StringTable>.Instance.GetString(con_data.strStringID);
                    }
                    else
                    {
                        // Minutes come from dividing by 60, and seconds from the integer part
                        // modulo 60, since the cast binds before %. For example, 125.7 gives 2 and
                        // 5, formatted as "2:05".
                        int nMinute = 0, nSeconds = 0;
                        nMinute = (int)(con_data.nConTime / 60f);
                        nSeconds = (int)con_data.nConTime % 60;
                        string timeString = string.Format("{0:0}:{1:00}", nMinute, nSeconds);
                        string temp = BaseManager<StringTable>.Instance.GetString(con_data.strStringID);
                        condString = string.Format(temp, timeString);
                    }
                }
                break;
            case eConditionType.CONDITION_CHARACTER_ALIVE:
                {
                    if (string.IsNullOrEmpty(con_data.strStringID) == true)
                        break;

                    int nDieCount = con_data.nConDeathCount;
                    // With zero allowed deaths the localized text is shown unformatted. Otherwise
                    // {0} receives the allowed death count.
                    if (con_data.nConDeathCount == 0)
                    {
                        condString = BaseManager<StringTable>.Instance.GetString(con_data.strStringID);
                    }
                    else
                    {
                        string temp = BaseManager<StringTable>.Instance.GetString(con_data.strStringID);
                        condString = string.Format(temp, nDieCount);
                    }
                }
                break;
        }
        return condString;
    }

    /// <summary>
    /// 조건id를 입력해 조건의 성공여부를 얻어온다.
    /// </summary>
    /// <param name="strCondition">성공여부를 확인할 조건(id를 string으로 입력)</param>
    /// <returns>조건이 성공여부</returns>
    public bool CheckCondition(string strCondition, VirtualDatabase database = null, int nSelectCharTreeIndex = 0, CheatCondition cheatCondition = null)
    {
        // Null or empty input fails. Other text is parsed with Convert.ToInt32, which throws
        // FormatException on non-numeric strings, before deferring to the integer overload.
        if (string.IsNullOrEmpty(strCondition))
            return false;

        int conditionID = Convert.ToInt32(strCondition);

        return CheckCondition(conditionID, database, nSelectCharTreeIndex, cheatCondition);
	}

    /// <summary>
    /// 조건id를 입력해 조건의 성공여부를 얻어온다.
    /// </summary>
    /// <param name="conditionID">성공여부를 확인할 조건</param>
    /// <returns>조건이 성공여부</returns>
    public bool CheckCondition(int conditionId, VirtualDatabase dataBase = null, int nSelectCharTreeIndex = 0, CheatCondition cheatCondition = null)
    {
		// FORCE_TRUE passes before the record is looked up, so even unknown IDs succeed.
		if ( FORCE_TRUE )
			return true;
        stConditionData data;
        bool bSuccess = _GetConditionData(conditionId, out data);
        // Stored before the lookup result is checked, so the selected tree index is updated even
        // when the ID is unknown. CheckCharacter reads it during the dispatch below.
        m_nSelectTreeIndex = nSelectCharTreeIndex;
        if (bSuccess == false) 
            return false;

        // Dispatches to the check registered for the record's type, passing dataBase through
        // unchanged.
        return m_conditionCheckFuncs[data.m_ConditionType](data, dataBase);
	}

    public bool CheckConditionDailyCheat(CheatCondition cheatCondition = null)
    {
        // A global daily-open flag wins over everything. Next, an explicitly passed cheat
        // condition decides alone. Only when none is passed and the game is not in server mode
        // does this manager's own CheatData count.
        if (CheatConditionData.GlobalDailyOpened)
            return true;

        if (cheatCondition != null)
        {
            if (cheatCondition.DailyOpened == true)
                return true;
        }
        else if (HavanaGlobal.SERVER_MODE == false)
        {
            if (CheatData.DailyOpened == true)
                return true;
        }
        return false;
    }

    // 조건id를 통해 에러 메세지를 출력한다.
    public string ConditionMessage( int nConditionID, int nSelectCharTreeIndex = 0 )
    {
        stConditionData data;
        bool bSuccess = _GetConditionData(nConditionID, out data);
        // Updates the selected tree index the same way CheckCondition does. Unknown IDs give an
        // empty string, and the builder is looked up by type in the message table.
        m_nSelectTreeIndex = nSelectCharTreeIndex;
        if (bSuccess == false)
            return string.Empty;

        return m_conditionMessageFuncs[data.m_ConditionType]( data );
    }

    public stConditionData GetConditionData(int nConditionID)
    {
        stConditionData data;
        // Returns whatever the lookup produced; an unknown ID yields the default value of
        // stConditionData.
        _GetConditionData(nConditionID, out data);
        return data;
    }

    bool CheckSocialSkill(stConditionData conData, VirtualDatabase dataBase)
    {
		// Social-skill conditions pass unconditionally. The loaded HP, state and target fields are
		// not consulted here.
		if ( FORCE_TRUE )
			return true;
		
        return true;
    }

    bool CheckSkillTree(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        SkillTreeInstance skillTreeInstace = null ;
        // Reads the skill tree from the passed database or, without one, from the current user.
        // The condition holds when the stored skill level is at least nConLevel, and a missing
        // skill fails.
        if (dataBase != null)
        {
            skillTreeInstace = dataBase.Skill_Tree_Instance_Manager.GetSkillTreeData(conData.nConSkillDataID);
        }
        else
        {
            skillTreeInstace = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(conData.nConSkillDataID);
        }

        if (skillTreeInstace != null)
        {
            if (skillTreeInstace.SKILL_LEVEL >= conData.nConLevel)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 조건에 충족되는 스테이지 ID 인지 확인 한다.
    /// </summary>
    private bool CheckStage(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        StageInfoData stageInfo = null;
        // A zero episode or stage ID means the condition names no stage, so it passes.
        if (conData.nConEpisodeID == 0 || conData.nConStageID == 0)
            return true;

        // The stage is looked up for the selected tree index of whichever user data is in use, not
        // m_nSelectTreeIndex.
        if (dataBase != null)
        {
            stageInfo = dataBase.Stage_Info.GetStageInfo(conData.nConGradeID, conData.nConEpisodeID, conData.nConStageID, dataBase.User_Instance.SelectTreeIndex);
        }
        else
        {
            stageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(conData.nConGradeID, conData.nConEpisodeID, conData.nConStageID, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        }

        if (stageInfo != null)
        {
            // Passes when earned stars reach nConStar, e.g. 3 stars against a requirement of 2. An
            // unrecorded stage fails.
            if (stageInfo.STAR_COUNT >= conData.nConStar)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 조건에 충족되는 요일인지 확인 한다.
    /// </summary>
    private bool CheckWeek(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        // Compares the local time's DayOfWeek, numbered Sunday 0 through Saturday 6, with the
        // stored week value. Only an exact match passes.
        DayOfWeek curDayOfWeek = DateTime.Now.DayOfWeek;

        if ((int)curDayOfWeek == conData.nConWeek)
            return true;

        return false;
    }

    /// <summary>
    /// 조건에 충족되는 레벨인지 확인 한다.
    /// 
    /// </summary>
    private bool CheckCharacterLevel(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        int treeIndex = conData.nConTreeIndex;
        // A tree index of 0 checks the account level instead of a character. For example,
        // nConLevel 10 passes at account level 10 or more.
        if (treeIndex == 0)
        {
            int nAccountLevel = 0;
            if (dataBase != null)
            {
                nAccountLevel = dataBase.User_Instance.GetAccountLevel();
            }
            else
            {
                nAccountLevel = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();
            }

            if (nAccountLevel >= conData.nConLevel)
                return true;
        }
        else
        {
            CharacterInstanceData character_data = null;
            if (dataBase != null)
            {
                character_data = dataBase.Character_Instance.GetCharacterData(treeIndex);
            }
            else
            {
                character_data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(treeIndex);
            }

            // A character the user does not have fails, whatever the level.
            if (character_data != null && character_data.LEVEL >= conData.nConLevel)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 조건에 충족되는 캐릭터 랭크인지 확인 한다.
    /// 
    /// </summary>
    private bool CheckCharacter(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        CharacterInstanceData character_data = null;
        int nTreeIndex = conData.nConTreeIndex;
        // Unlike the level check, a tree index of 0 here means the character selected by the
        // caller of CheckCondition, taken from m_nSelectTreeIndex.
        if (nTreeIndex == 0)
            nTreeIndex = m_nSelectTreeIndex;
        if (dataBase != null)
        {
            character_data = dataBase.Character_Instance.GetCharacterData(nTreeIndex);
        }
        else
        {
            character_data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeIndex);
        }
        // Passes when the character exists and its Rank is at least nConRank.
        if (character_data != null && character_data.Rank >= conData.nConRank)
            return true;

        return false;
    }

    /// <summary>
    /// 조건에 충족되는 캐릭터가 발견됐는지 확인한다.
    /// </summary>
    private bool CheckCharacterExist(stConditionData conData, VirtualDatabase dataBase)
    {
        if (FORCE_TRUE)
            return true;

        CharacterInstanceData character_data = null;
        int nTreeIndex = conData.nConTreeIndex;
        // A condition with no tree index never passes. Otherwise, ownership of that character is
        // all that is checked.
        if (nTreeIndex == 0)
            return false;

        if (dataBase != null)
        {
            character_data = dataBase.Character_Instance.GetCharacterData(nTreeIndex);
        }
        else
        {
            character_data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeIndex);
        }

        if (character_data != null) // 현재는 문제되는 경우가 없지만, 이후를 대비해서 이렇게 체크한다.
            return true;

        return false;
    }

    /// <summary>
    /// 조건에 충족되는 아이템카운트 인지 확인 한다.
    /// </summary>
    private bool CheckItem(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        int nItemCount = 0;
        // Passes when the held count of item nConTID reaches nConCount, so a required count of 0
        // always passes.
        if (dataBase != null)
        {
            nItemCount = dataBase.Item_Instance.GetItemCount(conData.nConTID);
        }
        else
        {
            nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(conData.nConTID);
        }

        if (nItemCount >= conData.nConCount)
            return true;

        return false;
    }

    bool CheckTime(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        float ClearTime = 0f;

        // A positive clear time recorded in the disposable data takes precedence. Otherwise the
        // live play info's elapsed time is used, and missing play info means failure.
        if (m_DisposableData != null && m_DisposableData.m_fStageClearTime > 0f)
        {
            ClearTime = m_DisposableData.m_fStageClearTime;
        }
        else
        {
            if (BaseManager<UserManager>.Instance.PlayStageInfo == null)
                return false;

            ClearTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;
        }

        // nConEqualMark selects how the clear time is compared against nConTime. For example,
        // E_TYPE_LESS with a limit of 90 passes at 85.2 and fails at 90. A mark outside the five
        // handled values fails.
        switch ((eTimeConditionProperty)conData.nConEqualMark)
        {
            case eTimeConditionProperty.E_TYPE_EQUAL:
                if (ClearTime == conData.nConTime)
                    return true;
                break;
            case eTimeConditionProperty.E_TYPE_LESS:
                if (ClearTime < conData.nConTime)
                    return true;
                break;
            case eTimeConditionProperty.E_TYPE_LESS_OR_EQUAL:
                if (ClearTime <= conData.nConTime)
                    return true;
                break;

            case eTimeConditionProperty.E_TYPE_GREATER:
                if (ClearTime > conData.nConTime)
                    return true;
                break;

            case eTimeConditionProperty.E_TYPE_GREATER_OR_EQUAL:
                if (ClearTime >= conData.nConTime)
                    return true;
                break;
        }

        return false;
    }

    bool CheckCharacterAlive(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        int nDieCount = 0;

        // A passed database switches the source to DISPOSABLE_DATA's death count instead of
        // reading that database. Without one, deaths are the entries in the play info's
        // dead-character list.
        if (dataBase != null)
        {
            nDieCount = DISPOSABLE_DATA.m_nDieCount;
        }
        else
        {
            if (BaseManager<UserManager>.Instance.PlayStageInfo == null)
                return false;

            nDieCount = BaseManager<UserManager>.Instance.PlayStageInfo.m_listDieCharacterTreeIndex.Count;
        }
        
        // Passes while deaths stay within the allowance: with nConDeathCount 1, one death passes
        // and two fail.
        return (nDieCount <= conData.nConDeathCount) ? true : false;
    }

    bool CheckEndTutorial(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        // -1 and values from 128 upward are rejected before casting to eUITutorialState.
        // GetMarket_Review_TutorialState also reports -1 for unknown conditions.
        if (conData.nConTutorialState == -1 || conData.nConTutorialState >= 128)
            return false;

        return BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial((eUITutorialState)conData.nConTutorialState);
    }

    bool CheckGachaItemRank(stConditionData conData, VirtualDatabase dataBase)
    {
		if ( FORCE_TRUE )
			return true;

        // Looks only at the current user's lottery rewards, ignoring dataBase. An empty or missing
        // list fails.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward == null || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count == 0)
            return false;

        // Type 0 rewards map through the soulstone template to a character. That character's info
        // ID is parsed as a tree index to fetch the soul count needed.
        if (conData.nGachaItemType == 0)    // 소울스톤
        {
            for (int i = 0; i < BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count; ++i)
            {
                if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i] == null)
                    continue;

                CharacterTemplateData template = BaseManager<CharacterManager>.Instance.GetMasterTemplate_by_Soulstone(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i].TemplateID);
                
                if (template == null)
                    continue;

                string strInfoID = template.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);
                int nTreeIndex = Convert.ToInt32(strInfoID);
                int nNeedSoulCount = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(nTreeIndex);
                // A reward counts when its amount meets that need, or when its amount is 0. It
                // then matches if the character's rarity equals nRarityORRank. Example: need 10,
                // reward count 10, rarity 3 against 3 passes.
                if (nNeedSoulCount <= BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i].Count || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i].Count == 0)
                {
                    int nRarity = template.GetInteger(eCharacterTemplateDataType.RARITY);
                    if (nRarity == conData.nRarityORRank)
                        return true;
                }
            }
        }
        else if (conData.nGachaItemType == 1) // 아이템
        {
            // Type 1 rewards match on the item template's rank. Rewards without a template are
            // skipped, and any other gacha type fails.
            for (int i = 0; i < BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward.Count; ++i)
            {
                if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i] == null || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i].Template == null)
                    continue;

                if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listLotteryReward[i].Template.ItemRank == conData.nRarityORRank)
                    return true;
            }
        }
                
        return false;
    }

    string MessageStage(stConditionData conData)
    {
        // Produces e.g. "3-7 CLEAR" for episode 3, stage 7. Grade and star count are left out.
        string message = StringUtils.Append(new string[] { conData.nConEpisodeID.ToString(), "-", conData.nConStageID.ToString(), " CLEAR" });
        return message;
    }

    string MessageWeek(stConditionData conData)
    {
        // The enum name, e.g. Monday for 1, becomes the key STRING_MONDAY after upper-casing. Its
        // localized text is joined to the STRING_DAYOFWEEK text with no separator.
        string week = StringUtils.Append(new string[] { "STRING_", ((DayOfWeek)conData.nConWeek).ToString("F") });
        week = week.ToUpper();
        week = BaseManager<StringTable>.Instance.GetString(week);
        string dayOfWeek = BaseManager<StringTable>.Instance.GetString("STRING_DAYOFWEEK");

        return StringUtils.Append(new string[] { week, dayOfWeek });
    }

    /// <summary>
    /// 레벨 체크 메시지 출력
    /// </summary>
    string MessageCharacterLevel(stConditionData conData)
    {
        // Gives e.g. "LV 10". The tree index is not shown, so character and account level
        // requirements read the same.
        string message = StringUtils.Append(new string[] { "LV ", conData.nConLevel.ToString() });
        return message;
    }

    /// <summary>
    /// 캐릭터 조건 메시지 출력
    /// </summary>
    string MessageCharacter(stConditionData conData)
    {
        // Resolves the stored tree index to a character template and localized name, without the
        // selected-tree fallback that CheckCharacter uses. A missing node or template yields an
        // empty string.
        CharTreeNode treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(conData.nConTreeIndex);
        if (treeNode == null)
            return string.Empty;

        CharacterTemplateData template = BaseManager<CharacterManager>.Instance.GetTemplate(treeNode.m_nCharacterTemplate);
        if (template == null)
            return string.Empty;

        string name = BaseManager<CharacterManager>.Instance.GetCharacterInfo(template, eCharacterInfoDataType.NAME);
        name = BaseManager<StringTable>.Instance.GetString(name);
        string reinforce = BaseManager<StringTable>.Instance.GetString("STRING_UI_CHA_CATEGORY_TEXT_REINFORECE");
        // The result reads name, reinforce label and rank separated by spaces; a rank of 5 ends
        // the text with " 5".
        string message = StringUtils.Append(new string[] { name, " ", reinforce, " ", conData.nConRank.ToString() }); 
        return message;
    }

    /// <summary>
    /// 아이템 조건 메시지 출력
    /// </summary>
    string MessageItem(stConditionData conData)
    {
        // Unknown item templates give an empty string. Otherwise the localized name, a space, the
        // count and the unit text are joined, with no space before the unit.
        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(conData.nConTID);
        if (template == null)
            return string.Empty;

        string nameStr = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(template, eItemInfoDataType.NAME));
        string amountUnitStr = BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_INFO_OPTION_AMOUNT_UNIT");
        string message = StringUtils.Append(new string[] { nameStr, " ", conData.nConCount.ToString(), amountUnitStr });
        return message;
    }

    private bool _GetConditionData(int nConditionIndex, out stConditionData conditionData)
    {
        // Shared lookup for every public accessor; returns false for IDs not loaded from the
        // table.
        return m_dicConditionData.TryGetValue(nConditionIndex, out conditionData) == true;
    }

    public int GetConditionType(int nConditionID)
    {
        stConditionData conditionData;
        // Returns the type as its integer value, or -1 when the ID is unknown.
        if (_GetConditionData(nConditionID, out conditionData) == true)
            return (int)conditionData.m_ConditionType;

        return -1;
    }

    public int GetMarket_Review_TutorialState(int nConditionID)
    {
        stConditionData conditionData;
        // Returns the stored tutorial state regardless of the record's type, or -1 for an unknown
        // ID.
        if (_GetConditionData(nConditionID, out conditionData) == true)
            return conditionData.nConTutorialState;

        return -1;
    }
}
