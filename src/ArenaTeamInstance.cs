/*
 * Holds the record of one opposing arena team: its arena info, its team roster and the battle
 * result, plus a modified flag that also marks the base data as fresh. It converts to and from
 * JSON in a full form (UUID, TEAM_INFO) and a simple form (TEAM_SIMPLE_INFO), and the static
 * ParseToInstance helpers return null on any parse failure. ArenaApply is a coroutine that spawns
 * each roster character as an enemy, waits for the spawns to finish and fits them into a swap
 * character built for this opponent. Another coroutine builds the simple JSON, first fetching
 * represent data when in game mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

using uLobby;

[Serializable]
public class ArenaTeamInstance : BaseData, IComparable<ArenaTeamInstance>
{
    [SerializeField]
    private ArenaTeam m_teamInfo;

    [SerializeField]
    private eArenaBattleResult m_battleResult;

    [SerializeField]
    private ArenaInstance m_arenaInfo = new ArenaInstance();

    /// <summary>
    /// Starts true, so a newly built instance reports itself modified until SetModifier(false) is
    /// called.
    /// </summary>
    private bool m_bModifier = true;

    public ArenaTeamInstance() : base()
    {
        
    }

    /// <summary>
    /// After clearing, TeamInfo recreates an empty team on its next access, but ArenaInfo stays
    /// null until it is assigned again.
    /// </summary>
    public override void ClearData()
    {
        if (m_arenaInfo != null)
        {
            m_arenaInfo.ClearData();
            m_arenaInfo = null;
        }

        if (m_teamInfo != null)
        {
            m_teamInfo.ClearData();
            m_teamInfo = null;
        }
    }

    /// <summary>
    /// 아레나 정보.
    /// </summary>
    public ArenaInstance ArenaInfo
    {
        get
        {
            return m_arenaInfo;
        }
        set
        {
            // This is a reference comparison: assigning the same object does not set the flag even
            // if its contents changed, so IsModifier also asks ArenaInfo itself.
            if (value != m_arenaInfo)
            {
                m_arenaInfo = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 상대의 팀 정보.
    /// </summary>
    public ArenaTeam TeamInfo
    {
        get
        {
            // Lazily creates an empty team, so this getter never returns null, even after
            // ClearData.
            if (m_teamInfo == null)
            {
                m_teamInfo = new ArenaTeam();
            }

            return m_teamInfo;
        }
    }

    public string ArenaUUID
    {
        get
        {
            return ArenaInfo.UUID;
        }
    }

    /// <summary>
    /// 팀의 세부정보.
    /// </summary>
    public List<ArenaCharacterInstance> ListTeamDetailInfo
    {
        get
        {
            return TeamInfo.ListTeamDetailInfo;
        }
    }

    /// <summary>
    /// 팀의 간단한 정보.
    /// </summary>
    public List<ArenaCharacterSimpleInfo> ListTeamSimpleInfo
    {
        get
        {
            return TeamInfo.ListTeamSimpleInfo;
        }
    }

    /// <summary>
    /// 전투 결과.
    /// </summary>
    public eArenaBattleResult BattleResult
    {
        get
        {
            return m_battleResult;
        }
        set
        {
            if (value != m_battleResult)
            {
                m_battleResult = value;
                SetModifier(true);
            }
        }
    }

    /// <summary>
    /// 데이터가 변경되었는지 여부.
    /// </summary>
    public bool IsModifier()
    {
        // True when the object's own flag is set or either child reports a change. The null check
        // covers ArenaInfo after ClearData; TeamInfo needs none because its getter creates one.
        return m_bModifier ||
            ArenaInfo != null && ArenaInfo.IsModifier() ||
            TeamInfo.IsModifier();
    }

    /// <summary>
    /// 데이터 변경 여부 설정.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        // Only true touches FreshData; passing false clears the local flag and leaves FreshData as
        // it was.
        if (bModifier)
        {
            FreshData = true;
            
        }
    }

    public override string ToString()
    {
        JSONObject jsonTemp = ToDictionary();

        if (null == jsonTemp)
        {
            return string.Empty;
        }

        string strTemp = jsonTemp.ToString();

        // The temporary JSON tree is disposed once its text has been taken.
        jsonTemp.Dispose();

        return strTemp;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject jsonTemp = JSONDataStruct.MakeDictionary();

        jsonTemp["UUID"] = UUID;
        jsonTemp["ARENA_INFO"] = ArenaInfo.ToDictionary();
        jsonTemp["TEAM_INFO"] = TeamInfo.ToDictionary();
        // Written as the enum member name, which Parse reads back with Enum.Parse.
        jsonTemp["BATTLE_RESULT"] = BattleResult.ToString();

        return jsonTemp;
    }

    public override bool Parse(JSONObject dicData)
    {
        
        if (null == dicData)
        {
            return false;
        }

        JSONObject jsonArenaInfo = JSONDataStruct.GetDataObject(dicData, "ARENA_INFO") as JSONObject;
        JSONObject jsonTeamInfo = JSONDataStruct.GetDataObject(dicData, "TEAM_INFO") as JSONObject;
        string strBattleResult = JSONDataStruct.GetDataString(dicData, "BATTLE_RESULT");

        // A missing BATTLE_RESULT rejects the data before any field is overwritten.
        if (string.IsNullOrEmpty(strBattleResult))
        {
            return false;
        }

        // From here on, fields are overwritten in place. If the result name then fails to parse,
        // Parse returns false with UUID, arena info and team info already replaced.
        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        ArenaInfo.Parse(jsonArenaInfo);
        TeamInfo.Parse(jsonTeamInfo);

        try
        {
            // Enum.Parse throws on a name it cannot match. The setter sets the flag only if the
            // result differs from the current one.
            BattleResult = (eArenaBattleResult)Enum.Parse(typeof(eArenaBattleResult), strBattleResult);
        }
        catch (Exception)
        {
            
            return false;
        }

        return true;
    }

    public static ArenaTeamInstance ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData))
        {
            return null;
        }

        ArenaTeamInstance arenaTeamInstance = new ArenaTeamInstance();

        // Null is returned both for empty input and for data that Parse rejects, so callers need
        // only a null check.
        if (false == arenaTeamInstance.Parse(strData))
        {
            return null;
        }

        return arenaTeamInstance;
    }

    public static ArenaTeamInstance ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
        {
            return null;
        }

        ArenaTeamInstance arenaTeamInstance = new ArenaTeamInstance();

        if (false == arenaTeamInstance.Parse(dicData))
        {
            return null;
        }

        return arenaTeamInstance;
    }

    #region IComparer 구현
    public int CompareTo(ArenaTeamInstance other)
    {
        if (other == null)
        {
            // Any instance sorts after null; otherwise the order comes entirely from
            // ArenaInfo.CompareTo.
            return 1;
        }

        return ArenaInfo.CompareTo(other.ArenaInfo);
        
    }
    #endregion

    /// <summary>
    /// 정보를 초기화 함.
    /// </summary>
    public void Clear()
    {
        ArenaInfo.Clear();
        TeamInfo.Clear();
        // Goes through the setter, so resetting a result other than NONE marks the instance
        // modified.
        BattleResult = eArenaBattleResult.NONE;
    }

    /// <summary>
    /// 데이터 설정.
    /// </summary>
    public void SetData(ArenaInstance arenaInstance, ArenaTeam teamInfo, eArenaBattleResult result)
    {
        // A null argument leaves the current data untouched rather than clearing it.
        if (arenaInstance == null)
        {
            return;
        }

        if (teamInfo == null)
        {
            return;
        }

        // Clear runs first so the copies land on emptied objects. Values are copied into the
        // existing ArenaInfo and TeamInfo instead of replacing those references.
        Clear();

        arenaInstance.CopyTo(ArenaInfo, true);
        teamInfo.CopyTo(TeamInfo);
        BattleResult = result;

        // Set unconditionally, so the data counts as fresh even when the copied values match the
        // old ones.
        FreshData = true;
    }
    #region 아레나 데이터 적용
    public IEnumerator ArenaApply(bool bNetWorkSync = false , bool bOther = false)
    {
        if (ListTeamDetailInfo == null || ListTeamDetailInfo.Count < 0)
        {
            yield return null;
        }

        List<HaObject> tempHaList = new List<HaObject>();

        // Every roster character is spawned on the enemy player team at the origin with identity
        // rotation.
        eHavanaTeamType teamType = eHavanaTeamType.E_TEAM_ENEMY_PLAYER;

        eAIType aiType  = eAIType.E_AI_TYPE_MAIN_CHARACTER_CONTENTS;

        Vector3 position = Vector3.zero;
        // The swap character is named from the opponent's nickname plus the defence camp name.
        // Repeated calls for the same opponent therefore reuse and clear one entry.
        string strSwapID = StringUtils.Append(ArenaInfo.UserNickName, eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM.ToString());
        BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(strSwapID);
        if(swapCharacter == null)
        {
            swapCharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter(strSwapID, eSwapType.E_SWAP_TYPE_RANDOM);
        }
        swapCharacter.Clear();

        ArenaCharacterInstance mainCharacter = null ;
        List<ArenaCharacterInstance> listsubCharacter = new List<ArenaCharacterInstance>();
        ArenaCharacterInstance tower = null ;
        List<SkillTreeInstance> listMaincharacterskill = new List<SkillTreeInstance>();

        // Indexed like ListTeamDetailInfo. Slots for null entries, entries without character info
        // and other categories stay null and are skipped while waiting.
        HaObjectResult[] arrResultObject = new HaObjectResult[ListTeamDetailInfo.Count];

        for (int i = 0; i < ListTeamDetailInfo.Count; i++)
        {
            if (ListTeamDetailInfo[i] == null)
            { continue; }

            //본캐, 서브 , 타워
            if (ListTeamDetailInfo[i].CharacterInfo == null)
            {
                continue;
            }

            // Spawning is only started here; each result completes later and is awaited in the
            // second loop.
            switch ((eCharacterCategory)ListTeamDetailInfo[i].CharacterInfo.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY))
            {
                case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:
                    mainCharacter = ListTeamDetailInfo[i];
                    // If several main entries exist, the character and skill list of the last one
                    // are kept.
                    listMaincharacterskill = ListTeamDetailInfo[i].ListSkillTreeInfo;
                    aiType = eAIType.E_AI_TYPE_MAIN_CHARACTER_CONTENTS;
                    arrResultObject[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(mainCharacter.CharacterInfo, teamType,
                                                                                position,
                                                                                Quaternion.identity,
                                                                                aiType, true); 
                     break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
                    // Sub entries are recorded in roster order, and the second loop walks the
                    // results in that same order, so nSubIndex pairs each spawned sub with its
                    // skill list.
                    listsubCharacter.Add(ListTeamDetailInfo[i]);
                    // Sub characters and towers are spawned with no AI; the main case sets the
                    // main character AI type again before spawning.
                    aiType = eAIType.E_AI_TYPE_NONE;
                    arrResultObject[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(ListTeamDetailInfo[i].CharacterInfo, teamType,
                                                                                position,
                                                                                Quaternion.identity,
                                                                                aiType, true); 
                     break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_TOWER:
                    // Only the last tower entry is kept in this variable; each spawned tower is
                    // later set into defence slot 0.
                    tower = ListTeamDetailInfo[i];
                    aiType = eAIType.E_AI_TYPE_NONE;
                    arrResultObject[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(tower.CharacterInfo, teamType,
                                                                                position,
                                                                                Quaternion.identity,
                                                                                aiType, true); 
                     break;
                default:
                    continue;
            }

            
        }
        int nSubIndex = 0;
        for (int i = 0; i < arrResultObject.Length; i++)
        {
            HaObjectResult resultData = arrResultObject[i];
            if (resultData == null)
            {
                continue;
            }

            // Waits one frame at a time until the spawn result reports completion.
            while (!resultData.m_bComplete)
            {
                yield return null;
            }
            
            HaObject haObject = resultData.m_Data;

            if (haObject == null)
            {
                continue;
            }

            tempHaList.Add(haObject);
            GameCharacter character = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
            // Placement is decided from the category of the spawned character, not from the
            // template switch above.
            if (character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
            {
                swapCharacter.AddArenaSwapCharacter(character,listMaincharacterskill);
                if(haObject.AI != null)
                {
                    MainCharacterAI mainCharacterAI = haObject.AI as MainCharacterAI;
                    if(mainCharacterAI != null)
                    {
                        // Auto skill is turned on only when the spawned object's AI is a
                        // MainCharacterAI.
                        mainCharacterAI.SetAutoSkill(true);
                    }
                }
            }
            else if (character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
            {
                List<SkillInstanceData> listSubcharacterSkill = listsubCharacter[nSubIndex].ListSkillInfo;
                if ((listSubcharacterSkill != null) && (character != null))
                {
                    character.SetArenaSubCharacterSkill(listSubcharacterSkill);
                }

                swapCharacter.SetSubCharacter(character, nSubIndex, true);
                // Advances only for sub characters that spawned an object, so they fill sub slots
                // 0, 1, 2 in turn.
                nSubIndex++;
            }
            else if (character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
            {
                swapCharacter.SetDefenceTower(character, 0);
            }

        }

        if (swapCharacter != null)
        {
            // Flag stats are applied before the swap prefab coroutine, which runs on the
            // StateManager instance and is waited on here.
            swapCharacter.ApplyFlagStat();
            yield return BaseManager<StateManager>.Instance.StartCoroutine(swapCharacter.ApplySwapPrefab());
        }
    
        yield return null;
        // After one more frame, effect pools are prepared for every object collected in
        // tempHaList.
        yield return HaObjectManager.PrepareMakeEffectPool(tempHaList);
    }
    #endregion
    #region 채팅 쪽지용 테스트 코드
    public static ArenaTeamInstance ParseToInstanceSimple(JSONObject dicData)
    {
        if (null == dicData)
        {
            return null;
        }

        ArenaTeamInstance arenaTeamInstance = new ArenaTeamInstance();

        if (false == arenaTeamInstance.ParseSimple(dicData))
        {
            return null;
        }

        return arenaTeamInstance;
    }

    private bool ParseSimple(JSONObject dicData)
    {
        if (null == dicData)
        {
            return false;
        }

        JSONObject jsonArenaInfo = JSONDataStruct.GetDataObject<JSONObject>(dicData, "ARENA_INFO");
        JSONObject jsonSimpleTeamInfo = JSONDataStruct.GetDataObject<JSONObject>(dicData, "TEAM_SIMPLE_INFO");
        string strBattleResult = JSONDataStruct.GetDataString(dicData, "BATTLE_RESULT");

        if (string.IsNullOrEmpty(strBattleResult))
        {
            return false;
        }

        // In client mode the arena info is read through ParseRepresent, in other modes through the
        // full Parse; the team always uses its simple form.
        if (StateManager.GameMode == eGameMode.E_GAME_MODE_CLIENT)
        {
            ArenaInfo.ParseRepresent(jsonArenaInfo);
        }
        else
        {
            ArenaInfo.Parse(jsonArenaInfo);
        }
        TeamInfo.ParseSimple(jsonSimpleTeamInfo);

        try
        {
            BattleResult = (eArenaBattleResult)Enum.Parse(typeof(eArenaBattleResult), strBattleResult);
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Synchronous counterpart of the coroutine below; it always writes the plain arena info.
    /// </summary>
    public JSONObject ToDictionarySimple()
    {
        JSONObject jsonTemp = JSONDataStruct.MakeDictionary();

        jsonTemp["ARENA_INFO"] = ArenaInfo.ToDictionary();
        jsonTemp["TEAM_SIMPLE_INFO"] = TeamInfo.ToDictionarySimple();
        jsonTemp["BATTLE_RESULT"] = BattleResult.ToString();

        return jsonTemp;
    }

    public ArenaSimpleCustomYield ToDictionarySimpleCoroutine()
    {
        ArenaSimpleCustomYield customYield = new ArenaSimpleCustomYield();

        // The coroutine runs on the StateManager instance, and the JSON reaches the caller through
        // customYield once it finishes.
        BaseManager<StateManager>.Instance.StartCoroutine(_LoadSimple(customYield));

        return customYield;
    }

    IEnumerator _LoadSimple(ArenaSimpleCustomYield customYield)
    {
        JSONObject jsonTemp = JSONDataStruct.MakeDictionary();

        if(StateManager.GameMode == eGameMode.E_GAME_MODE_GAME)
        {
            //represent정보 가져와서 넣어주기
            RepresentInstance representtemp = new RepresentInstance();
            // In game mode the opponent's represent info is fetched by nickname and awaited before
            // the arena info is written with it.
            yield return ServerInterfaces.RepresentInfoManager.GetRepresentInfo(ArenaInfo.UserNickName, representtemp);

            jsonTemp["ARENA_INFO"] = ArenaInfo.ToDictionaryRepresent(representtemp);
        }
        else
        {
            jsonTemp["ARENA_INFO"] = ArenaInfo.ToDictionary();
        }

        jsonTemp["TEAM_SIMPLE_INFO"] = TeamInfo.ToDictionarySimple();
        jsonTemp["BATTLE_RESULT"] = BattleResult.ToString();

        // The result is set only here, after any represent fetch has finished.
        customYield.SetResult(jsonTemp);

        yield break;
    }
    #endregion
    public JSONObject ToDictionaryGameDB()
    {
        JSONObject jsonTemp = JSONDataStruct.MakeDictionary();

        // Stores only the opponent UUID taken from ArenaInfo and the result name, without the
        // team.
        jsonTemp["ENEMY_UUID"] = ArenaInfo.UUID;
        jsonTemp["BATTLE_RESULT"] = BattleResult.ToString();

        return jsonTemp;
    }
}
