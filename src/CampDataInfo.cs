/*
 * Holds one party setup for a login: an ordered list of main-character string IDs whose index 0 is
 * read as the leader, plus fixed-size int arrays of sub slots and tower slots in which 0 marks an
 * empty slot. The editing methods change these containers and set MODIFIER, which also raises the
 * inherited FreshData flag. ToDictionary and Parse carry the data to and from a SimpleJSON object
 * under the keys UUID, CAMP_INDEX, ARRAY_MAIN, ARRAY_SUB and ARRAY_TOWER. Apply is a coroutine
 * that looks up each stored ID through UserManager, asks HaObjectManager to build the characters,
 * and waits for the loads. It then registers the built characters with a swap character named from
 * LOGIN_ID and the camp index.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Unity serializes the three slot containers and the camp index through their SerializeField
/// fields. The modified flag is excluded, so a deserialized instance starts unmodified.
/// </summary>
[System.Serializable]
public class CampDataInfo : BaseData
{
    /// <summary>
    /// Not written by ToDictionary or read by Parse; MakeName prefixes it to the camp index to name
    /// the swap character that Apply fills.
    /// </summary>
    public string LOGIN_ID
    {
        get; set;
    }

    /// <summary>
    /// Chooses which branch Apply takes and whether IsArenaTeam is true; Parse sets it from the
    /// integer stored under CAMP_INDEX.
    /// </summary>
    [SerializeField]
    private eCampIndexType m_campindex;
    [System.NonSerialized]
    private bool m_bModifier;
    /// <summary>
    /// Entries may be null or empty. IsEmpty and both Apply paths skip those entries instead of
    /// treating them as characters.
    /// </summary>
    [SerializeField]
    private List<string> m_listMainCharacterTreeIndex = new List<string>();
    /// <summary>
    /// Holds integer IDs that Apply passes to GetCharacterData. 0 is the empty value written by the
    /// clear and remove methods; Apply and IsSubTreeFull also skip -1.
    /// </summary>
    [SerializeField]
    private int[] m_arrSubCharacter = new int[HavanaGlobal.SUB_CHARACTER_MAX_COUNT];

    /// <summary>
    /// Uses the same value rules as the sub array. Apply builds towers only for the arena defence
    /// camp.
    /// </summary>
    [SerializeField]
    private int[] m_arrTower = new int[HavanaGlobal.PVP_TOWER_MAX_COUNT];

    public List<string> LIST_MAIN_CHARACTER
    {
        // Returns the live list, so edits made through it skip MODIFIER.
        get { return m_listMainCharacterTreeIndex; }
    }

    /// <summary>
    /// Unlike Clear, this sets all three containers to null instead of emptying them. Later calls
    /// that touch them without a null check, such as IsEmpty or HasCharacter, then throw
    /// NullReferenceException.
    /// </summary>
    public override void ClearData()
    {
        if (m_listMainCharacterTreeIndex != null)
        {
            m_listMainCharacterTreeIndex.Clear();
            m_listMainCharacterTreeIndex = null;
        }

        if (m_arrSubCharacter != null)
        {
            m_arrSubCharacter = null;
        }

        if (m_arrTower != null)
        {
            m_arrTower = null;
        }
    }
    
    /// <summary>
    /// 데이터가 변경되었을때 체크하기위한 
    /// </summary>
    public bool MODIFIER
    {
        get
        {
            return m_bModifier;
        }
        // FreshData is set to true on every assignment, including false, so any write counts as a
        // change for the base class.
        set
        {
            m_bModifier = value;
            FreshData = true;
        }
    }

    /// <summary>
    /// 캠프 인덱스
    /// </summary>
    public eCampIndexType CampIndex
    {
        get
        {
            return m_campindex;
        }
        set
        {
            m_campindex = value;
        }
    }

    /// <summary>
    /// 캐릭터가 슬롯에 들어가 있지 않을 때;
    /// </summary>
    public bool IsEmpty()
    {
        // A list made only of null or empty entries still counts as empty. For example, ["", null]
        // returns true and ["", "x"] returns false.
        if (this.LIST_MAIN_CHARACTER.Count <= 0)
            return true;

        for (int i = 0; i < this.LIST_MAIN_CHARACTER.Count; i++)
        {
            if (string.IsNullOrEmpty(this.LIST_MAIN_CHARACTER[i]) == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 타워 슬롯에 타워 정보가 없을 때
    /// </summary>
    public bool IsTowerEmpty()
    {
        // Only 0 counts as empty here, so a slot holding -1 makes the tower set non-empty.
        for (int i = 0; i < m_arrTower.Length; i++)
        {
            if (0 != m_arrTower[i])
                return false;
        }
        return true;
    }

    public bool IsArenaTeam()
    {
        // The guild camp also takes the battle path in Apply, but it is not an arena team here.
        return (this.CampIndex == eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM || eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM == this.CampIndex);
    }

    /// <summary>
    /// 메인 캐릭터만 지움
    /// </summary>
    public void ClearMainCharacter()
    {
        // Leaves the sub and tower arrays untouched.
        m_listMainCharacterTreeIndex.Clear();
        MODIFIER = true;
    }

    public void Clear()
    {
        // Arrays are zeroed in place, so their lengths stay at the size set when the object was
        // built.
        m_listMainCharacterTreeIndex.Clear();

        if (m_arrSubCharacter != null)
        {
            for (int i = 0; i < m_arrSubCharacter.Length; i++)
            {
                m_arrSubCharacter[i] = 0;
            }
        }


        if (m_arrTower != null)
        {
            for (int i = 0; i < m_arrTower.Length; i++)
            {
                m_arrTower[i] = 0;
            }
        }
        MODIFIER = true;
    }

    /// <summary>
    /// 파티에 메인 캐릭터를 제거
    /// </summary>
    /// <param name="mainUUID">메인 캐릭터의 UUID</param>
    public bool RemoveMainCharacter(string mainUUID)
    {
        // The method returns immediately after Remove, so the foreach never advances over the
        // changed list.
        if (HasCharacter(mainUUID) == false)
            return false;

        foreach (var Character in m_listMainCharacterTreeIndex)
        {
            if (Character == mainUUID)
            {
                m_listMainCharacterTreeIndex.Remove(Character);
                MODIFIER = true;
                return true;
            }
        };

        return false;
    }

    /// <summary>
    /// After zeroing the slot, the compaction below shifts later entries forward, so filled slots
    /// stay packed at the front.
    /// </summary>
    public bool RemoveSlot(string mainUUID, int nSlot)
    {
        if (m_arrSubCharacter.Length <= nSlot)
        {
            return false;
        }

        m_arrSubCharacter[nSlot] = 0;

        SortArrSubCharacter();
        MODIFIER = true;

        return true;
    }

  
    /// <summary>
    /// This does not order values by size. Each pass moves a 0 one step toward the end and keeps
    /// the order of filled slots. For example, [0,0,3] becomes [0,3,0] after the first pass and
    /// [3,0,0] after the second. A -1 is treated as filled and is not moved.
    /// </summary>
    public void SortArrSubCharacter()
    {

        for (int i = 0; i < m_arrSubCharacter.Length - 1; i++)
        {
            for (int j = 0; j < m_arrSubCharacter.Length - 1 - i; j++)
            {
                if (m_arrSubCharacter[j] == 0)
                {
                    m_arrSubCharacter[j] = m_arrSubCharacter[j + 1];
                    m_arrSubCharacter[j + 1] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Same zero-then-compact behavior as RemoveSlot, applied to the tower array.
    /// </summary>
    public bool RemoveTowerSlot(string mainUUID, int nSlot)
    {
        if (m_arrTower.Length <= nSlot)
        {
            return false;
        }

        m_arrTower[nSlot] = 0;

        SortArrTower();
        MODIFIER = true;
        return true;
    }

    /// <summary>
    /// Same zero-shifting passes as SortArrSubCharacter, applied to the tower array.
    /// </summary>
    public void SortArrTower()
    {
        for (int i = 0; i < m_arrTower.Length - 1; i++)
        {
            for (int j = 0; j < m_arrTower.Length - 1 - i; j++)
            {
                if (m_arrTower[j] == 0)
                {
                    m_arrTower[j] = m_arrTower[j + 1];
                    m_arrTower[j + 1] = 0;
                }
            }
        }        
    }

    /// <summary>
    /// 파티에 메인 캐릭터를 제거
    /// </summary>
    /// <param name="nIndex">메인 캐릭터 인덱스</param>
    public void RemoveMainCharacterIndex(int nIndex)
    {
        // The removal goes by the ID found at nIndex, so if the same ID appears earlier in the
        // list, the earlier entry is the one removed.
        if (m_listMainCharacterTreeIndex.Count <= nIndex)
            return;

        string _uuid = m_listMainCharacterTreeIndex[nIndex];
        RemoveMainCharacter(_uuid);
    }

    /// <summary>
    /// 리더 변경
    /// </summary>
    public bool ChangeMainCharacter(string mainUUID)
    {
        // Overwrites the leader slot, so the previous leader leaves the list instead of moving
        // down. MODIFIER is set only when the ID differs. When the list starts empty, the
        // comparison is against string.Empty, so adding "" to an empty list does not mark a
        // change.
        string prevCharUUID = string.Empty;

        if (m_listMainCharacterTreeIndex.Count > 0)
        {
            prevCharUUID = m_listMainCharacterTreeIndex[0];
            m_listMainCharacterTreeIndex[0] = mainUUID;
        }
        else
        {
            m_listMainCharacterTreeIndex.Add(mainUUID);
        }

        if (prevCharUUID != mainUUID)
            MODIFIER = true;

        return true;
    }

    /// <summary>
    /// Moves an existing ID to the front instead of duplicating it. For example, [a,b,c] with c
    /// becomes [c,a,b]. ChangeMainCharacter, by contrast, overwrites index 0.
    /// </summary>
    public bool AddFirstMainCharacter(string mainUUID)
    {
        if (HasCharacter(mainUUID) == false)
        {
            m_listMainCharacterTreeIndex.Insert(0, mainUUID);
        }
        else
        {
            m_listMainCharacterTreeIndex.Remove(mainUUID);
            m_listMainCharacterTreeIndex.Insert(0, mainUUID);
        }

        MODIFIER = true;
        return true;
    }

    /// <summary>
    /// 파티에 메인 캐릭터를 추간
    /// </summary>
    /// <param name="mainUUID">메인 캐릭터의 UUID</param>
    /// <param name="nIndex">인덱스</param>
    public bool AddMainCharacter(string mainUUID, int nIndex)
    {
        // The removal runs before the index is applied, so nIndex refers to the shortened list.
        // For example, [a,b,c] adding a at 2 first gives [b,c]; Count 2 <= 2 then appends, giving
        // [b,c,a].
        if (HasCharacter(mainUUID) == true)
            m_listMainCharacterTreeIndex.Remove(mainUUID);

        if (m_listMainCharacterTreeIndex.Count <= nIndex)
            m_listMainCharacterTreeIndex.Add(mainUUID);
        else
            m_listMainCharacterTreeIndex.Insert(nIndex, mainUUID);

        MODIFIER = true;
        return true;
    }

    /// <summary>
    /// 파티에 메인 캐릭터를 추간
    /// </summary>
    /// <param name="mainUUID">메인 캐릭터의 UUID</param>
    public bool AddMainCharacter(string mainUUID)
    {
        // A duplicate ID returns false and leaves both the list and MODIFIER unchanged.
        if (HasCharacter(mainUUID) == true)
            return false;

        m_listMainCharacterTreeIndex.Add(mainUUID);

        MODIFIER = true;
        return true;
    }

    /// <summary>
    /// Unlike Clear, this does not set MODIFIER.
    /// </summary>
    public void ClearSubCharacter()
    {
        for (int i = 0; i < m_arrSubCharacter.Length; i++)
        {
            m_arrSubCharacter[i] = 0;
        }
    }


    /// <summary>
    /// Zeroes the tower array without setting MODIFIER.
    /// </summary>
    public void ClearTower()
    {
        for (int i = 0; i < m_arrTower.Length; i++)
        {
            m_arrTower[i] = 0;
        }
    }


    /// <summary>
    /// Both -1 and 0 count as empty here, and only the first ATTACK_SUB_CHARACTER_MAX_COUNT slots
    /// are checked.
    /// </summary>
    public bool IsSubTreeFull()
    {
        var subSlots = GetSubSlots();
        // A null array counts as not full.
        if (subSlots == null)
            return false;

        for (int i = 0; i < HavanaGlobal.ATTACK_SUB_CHARACTER_MAX_COUNT; i++)
        {
            if (subSlots[i] == -1 || subSlots[i] == 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Writes 0, the value other methods treat as empty, into the live array. It skips the
    /// sort, and nSlot is not range-checked.
    /// </summary>
    public void DeleteTreeIndex(int nSlot)
    {
        var subSlots = GetSubSlots();
        if (subSlots == null)
            return;

        subSlots[nSlot] = 0;
        MODIFIER = true;

    }

    /// <summary>
    /// With nSlot -1, the first slot holding 0 is chosen. If none is free, nSlot stays -1 and
    /// nothing is written. The method returns true in every case, so callers cannot tell that from
    /// the result.
    /// </summary>
    public bool SetSubSlot(int nTreeIndex, int nSlot = -1)
    {
        // 자리지정을 안했을 때는 밀어서 빈자리로 넣어줌.
        if (nSlot == -1)
        {
            // 이게 불안한데, 그냥 비어있는 놈 찾아서 집어 넣기로 함;;
            for (int i = 0; i < m_arrSubCharacter.Length; i++)
            {
                if (m_arrSubCharacter[i] == 0)
                {
                    nSlot = i;
                    break;
                }
            }
        }

        // An out-of-range slot is ignored silently. Passing nTreeIndex 0 empties the slot, and
        // MODIFIER is set only when the stored value changes.
        if (nSlot < m_arrSubCharacter.Length && nSlot != -1)
        {
            int prevIndex = m_arrSubCharacter[nSlot];
            m_arrSubCharacter[nSlot] = nTreeIndex;
            if (prevIndex != nTreeIndex)
                MODIFIER = true;
        }

        return true;
    }

    /// <summary>
    /// Mirrors SetSubSlot for towers: the first 0 slot is used when nSlot is -1, and it returns
    /// true even when nothing is stored.
    /// </summary>
    public bool SetTowerSlot(int nTreeIndex, int nSlot = -1)
    {
        // 자리지정을 안했을 때는 밀어서 빈자리로 넣어줌.
        if (nSlot == -1)
        {
            // 이게 불안한데, 그냥 비어있는 놈 찾아서 집어 넣기로 함;;
            for (int i = 0; i < m_arrTower.Length; i++)
            {
                if (m_arrTower[i] == 0)
                {
                    nSlot = i;
                    break;
                }
            }
        }

        if (nSlot < m_arrTower.Length && nSlot != -1)
        {
            int prevIndex = m_arrTower[nSlot];
            m_arrTower[nSlot] = nTreeIndex;
            if (prevIndex != nTreeIndex)
                MODIFIER = true;
        }

        return true;
    }

    /// <summary>
    /// 첫번째 메인 캐릭터인지 확인
    /// </summary>
    public bool IsFirstMainCharacter(string strUUID)
    {
        // Compares by string equality against the leader entry only. A null or empty list returns
        // false.
        if (m_listMainCharacterTreeIndex != null && m_listMainCharacterTreeIndex.Count > 0)
        {
            if (m_listMainCharacterTreeIndex[0] == strUUID)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 캐릭터 가지고 있는지 체크 하는 함수
    /// </summary>
    public bool HasCharacter(string strUUID)
    {
        // Has the same result as IsMainCharacter. AddMainCharacter, AddFirstMainCharacter and
        // RemoveMainCharacter use it to detect duplicates.
        foreach (var Character in m_listMainCharacterTreeIndex)
        {
            if (strUUID == Character)
            {
                return true;
            }
        };

        return false;
    }

    /// <summary>
    /// Because empty slots hold 0, HasSubCharacter(0) is true whenever any slot is free.
    /// </summary>
    public bool HasSubCharacter(int nTreeIndex)
    {
        foreach (var nChracter in m_arrSubCharacter)
        {
            if (nTreeIndex == nChracter)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasTower(int nTreeIndex)
    {
        foreach (var nChracter in m_arrTower)
        {
            if (nTreeIndex == nChracter)
            {
                return true;
            }
        }
        return false;
    }

    public string MakeName(eCampIndexType campIndexType)
    {
        // The "F" format yields the enum member name, so each login and camp pair maps to its own
        // swap character. The managers look it up by this name and reuse it across Apply calls.
        var strSwapID = StringUtils.Append(this.LOGIN_ID,campIndexType.ToString("F"));
        return strSwapID;
    }

    /// <summary>
    /// bOther switches the AI type to network control. Each branch starts the real work as a
    /// coroutine on StateManager and yields the returned Coroutine, so Apply resumes only after
    /// that work has finished. The HavanaWatch Check calls only mark timing checkpoints.
    /// </summary>
    public IEnumerator Apply(bool bNetworkSync = false, bool bOther = false)
    {
        HavanaWatch nSw = HavanaWatch.GetWatch("SwapCharacterData_Apply", DebugColor.aqua);

        nSw.Check(1);
        var strSwapID = MakeName(this.CampIndex);
        eAIType aiType = eAIType.E_AI_TYPE_NONE;

        if (bOther)
            aiType = eAIType.E_AI_TYPE_NETWORK;

        // 스왑캐릭터이름을 캠프인덱스로 만들자
        switch (this.CampIndex)
        {
            // Story, world boss, infinity and day camps use the same default path as any camp not
            // listed.
            case eCampIndexType.CAMP_INDEX_STORY_1:
            case eCampIndexType.CAMP_INDEX_STORY_2:
            case eCampIndexType.CAMP_INDEX_STORY_3:
            case eCampIndexType.CAMP_INDEX_WORLD_BOSS_1:
            case eCampIndexType.CAMP_INDEX_INFINITY:
            case eCampIndexType.CAMP_INDEX_DAY:
            {
                nSw.Check(2);
                yield return BaseManager<StateManager>.Instance.StartCoroutine(ApplyDefaultCamp(strSwapID, bNetworkSync, aiType));
            }
            break;
            // Only these three camp types build through ApplyBattleCamp.
            case eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM:
            case eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM:
            case eCampIndexType.CAMP_INDEX_GUILD:
            {
                nSw.Check(3);
                yield return BaseManager<StateManager>.Instance.StartCoroutine(ApplyBattleCamp(strSwapID, bNetworkSync, aiType));
            }
            break;
            default:
            {
                nSw.Check(4);
                yield return BaseManager<StateManager>.Instance.StartCoroutine(ApplyDefaultCamp(strSwapID, bNetworkSync, aiType));
            }
            break;
        }
        nSw.Check(5);
    }

    /// <summary>
    /// The swap character is fetched or created, then cleared before refilling. All load requests
    /// are issued before any wait, so the loads overlap. The results are then awaited in array
    /// order.
    /// </summary>
    private IEnumerator ApplyDefaultCamp(string strSwapID, bool bNetworkSync, eAIType aiType)
    {
        var nSw = HavanaWatch.GetWatch("SwapCharacterData_ApplyDefaultCamp", DebugColor.silver);
        nSw.Check(1);
        BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(strSwapID);
        if (swapCharacter == null)
        {
            swapCharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter(strSwapID, eSwapType.E_SWAP_TYPE_RANDOM) as BaseSwapCharacter;
            nSw.Check(2);
        }

        swapCharacter.Clear();

        // Mains occupy indices 0 to nCount-1, and sub slot i goes to nCount+i. For example, 3
        // mains and a 4-slot sub array give 7 entries, with sub slot 2 at index 5.
        HaObjectResult[] arrResultHaObject = new HaObjectResult[this.m_listMainCharacterTreeIndex.Count + m_arrSubCharacter.Length];

        int nCount = this.m_listMainCharacterTreeIndex.Count;

        nSw.Check(3);
        for (int i = 0; i < nCount; i++)
        {
            string _mainUUID = m_listMainCharacterTreeIndex[i];
            if (string.IsNullOrEmpty(_mainUUID))
                continue;

            CharacterInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.GetCharacterData(_mainUUID);
            if (instanceData == null)
                continue;
            // The change persists for the remaining mains. The sub loop below resets the AI type
            // to none for each sub.
            if (this.CampIndex == eCampIndexType.CAMP_INDEX_WORLD_BOSS_1)
                aiType = eAIType.E_AI_TYPE_MAIN_CHARACTER_CONTENTS;

            // The spawn position is placed far away, presumably until the swap step places the
            // characters. instanceData was checked for null above.
            arrResultHaObject[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(instanceData, eHavanaTeamType.E_TEAM_PLAYER, new Vector3(100000, 100000, 100000), Quaternion.identity, aiType);
            instanceData.BackUpExp();
            nSw.Check("4_" +i);
        }
        nSw.Check(5);
        for (int i = 0; i < m_arrSubCharacter.Length; i++)
        {
            if (m_arrSubCharacter[i] == -1 || m_arrSubCharacter[i] == 0)
                continue;

            if ((nCount + i) >= arrResultHaObject.Length)
                break;

            // Subs are always built with no AI type, whatever Apply passed in.
            aiType = eAIType.E_AI_TYPE_NONE;

            CharacterInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.GetCharacterData(this.m_arrSubCharacter[i]);
            if (instanceData == null)
                continue;

            arrResultHaObject[nCount + i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(instanceData, eHavanaTeamType.E_TEAM_PLAYER, new Vector3(100000, 100000, 100000), Quaternion.identity, aiType);
            instanceData.BackUpExp();
            nSw.Check("6_" + i);
        }

        // Counts only subs that actually produced an object, so swap sub positions are packed. For
        // example, sub slots [0,12,0,15] become swap positions 0 and 1.
        int nSubIndex   = 0;

        nSw.Check(7);
        List<HaObject> tempHaList = new List<HaObject>();

        for (int i = 0; i < arrResultHaObject.Length; i++)
        {
            nSw.Check("8_" + i + "_1");
            HaObjectResult resultData = arrResultHaObject[i];
            if (resultData == null)
                continue;

            // Polls once per frame until the load sets m_bComplete. An entry that completes with
            // no object is skipped.
            while (resultData.m_bComplete == false)
            {
                // wait for load prefab from thread;
                yield return null;
            }
            nSw.Check("8_" + i + "_2");
            HaObject haObject = resultData.m_Data;
            if (haObject == null)
                continue;

            // The network character component is added only when Apply was asked to sync over the
            // network.
            if (bNetworkSync == true)
            {
                haObject.SelfObject.AddMissingComponent<HaObjectNeworkCharacter>();
            }

            tempHaList.Add(haObject);

            GameCharacter gameCharacter = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
            // Placement depends on the built character's CategoryType, not on whether its ID came
            // from the main list or the sub array.
            if (gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
            {
                swapCharacter.AddSwapCharacter(gameCharacter);
            }
            else if (gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
            {
                // The world boss camp passes false as the third argument to SetSubCharacter; every
                // other camp uses the default.
                if (this.CampIndex == eCampIndexType.CAMP_INDEX_WORLD_BOSS_1)
                    swapCharacter.SetSubCharacter(gameCharacter, nSubIndex, false);
                else
                    swapCharacter.SetSubCharacter(gameCharacter, nSubIndex);

                nSubIndex++;
            }
            nSw.Check("8_" + i + "_3");
        }

        nSw.Check(9);

        if (swapCharacter != null)
        {
            // Here the swap prefab is applied and awaited before ApplyFlagStat. The battle path
            // calls them in the opposite order.
            yield return BaseManager<StateManager>.Instance.StartCoroutine(swapCharacter.ApplySwapPrefab());
            swapCharacter.ApplyFlagStat();
            nSw.Check(10);
        }

        yield return null;

        nSw.Check(11);
        // Every object collected above is handed over so effect pools are prepared for exactly the
        // characters in this camp.
        yield return HaObjectManager.PrepareMakeEffectPool(tempHaList);
        nSw.Check(12);
    }

    /// <summary>
    /// The defence camp spawns on the enemy player team, and all others on the player team. The
    /// incoming AI type is replaced, so every main uses the main-character contents AI even when
    /// Apply asked for network AI. Characters spawn at the origin. Subs are requested together and
    /// awaited afterward, while towers are built only for the defence camp.
    /// </summary>
    private IEnumerator ApplyBattleCamp(string strSwapID, bool bNetworkSync, eAIType aiType)
    {
        eHavanaTeamType teamType = eHavanaTeamType.E_TEAM_PLAYER;
        List<HaObject> tempHaList = new List<HaObject>();
        if(this.CampIndex == eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM)
        {
            teamType = eHavanaTeamType.E_TEAM_ENEMY_PLAYER;
        }

        aiType = eAIType.E_AI_TYPE_MAIN_CHARACTER_CONTENTS;
        BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(strSwapID);
        if(swapCharacter == null)
        {
            swapCharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter(strSwapID, eSwapType.E_SWAP_TYPE_RANDOM) as BaseSwapCharacter;
        }

        // Clearing first means the swap character holds only what this call registers.
        swapCharacter.Clear();

        Vector3 position = Vector3.zero;

        var nCount = this.m_listMainCharacterTreeIndex.Count;
        for (int i = 0; i < nCount; i++)
        {
            string mainUUID = m_listMainCharacterTreeIndex[i];
            if (string.IsNullOrEmpty(mainUUID))
                continue;

            CharacterInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.GetCharacterData(mainUUID);
            if (instanceData == null)
                continue;

            HaObjectResult result = BaseManager<HaObjectManager>.Instance.MakeCharacter(instanceData, teamType, position, Quaternion.identity, aiType);
            // Each main is awaited before the next is requested, so loads here are sequential. The
            // loop waits on m_bComplete, and a load that yields no object is skipped.
            while(result.m_bComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
            if (result.m_Data == null)
                continue;

            HaObject haObject = result.m_Data;

            tempHaList.Add(haObject);

            GameCharacter gameCharacter = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
            swapCharacter.AddSwapCharacter(gameCharacter);

            // The count is read again after each yield, so the loop bound follows the list if it
            // changes while loads are pending.
            nCount = this.m_listMainCharacterTreeIndex.Count;

            if (haObject.AI != null)
            {
                // Only a MainCharacterAI gets auto skill turned on; other AI types are left
                // unchanged.
                var ai = haObject.AI as MainCharacterAI;
                if (ai != null)
                {
                    ai.SetAutoSkill(true);
                }
            }

        }

        int nSubIndex = 0;
        if (m_arrSubCharacter != null)
        {
            // Results keep the sub array's positions, with null where a slot was empty or had no
            // data. The loop below skips those nulls.
            var arrSubResult = new HaObjectResult[m_arrSubCharacter.Length];
            for (int i = 0; i < m_arrSubCharacter.Length; i++)
            {
                if (m_arrSubCharacter[i] == -1 || m_arrSubCharacter[i] == 0)
                    continue;

                aiType = eAIType.E_AI_TYPE_NONE;

                CharacterInstanceData subInstanceData = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.GetCharacterData(this.m_arrSubCharacter[i]);
                if (subInstanceData == null)
                    continue;

                arrSubResult[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(subInstanceData, teamType, position, Quaternion.identity, aiType);
            }

            for (int i = 0; i < arrSubResult.Length; i++)
            {
                HaObjectResult resultData = arrSubResult[i];
                if (resultData == null)
                    continue;

                while (resultData.m_bComplete == false)
                {
                    // wait for load prefab from thread;
                    yield return null;
                }

                HaObject subHaObject = resultData.m_Data;
                if (subHaObject == null)
                    continue;

                tempHaList.Add(subHaObject);
                GameCharacter subGameCharacter = subHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                // As in the default path, nSubIndex advances only for built subs, so gaps in the
                // sub array do not become gaps in the swap character.
                swapCharacter.SetSubCharacter(subGameCharacter, nSubIndex);

                ++nSubIndex;
            }
        }

        if(this.CampIndex == eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM && m_arrTower != null)
        {
            for(int i = 0; i < m_arrTower.Length; i++)
            {
                if (m_arrTower[i] == -1 || m_arrTower[i] == 0)
                    continue;

                aiType = eAIType.E_AI_TYPE_NONE;

                CharacterInstanceData subInstanceData = BaseManager<UserManager>.Instance.GetSelf_Temp().Character_Instance.GetCharacterData(this.m_arrTower[i]);
                if(subInstanceData == null)
                    continue;

                HaObjectResult result = BaseManager<HaObjectManager>.Instance.MakeCharacter(subInstanceData, teamType, position, Quaternion.identity, aiType);
                while (result.m_Data == null)
                {
                    yield return new WaitForEndOfFrame();
                }

                HaObject haObject = result.m_Data;
                tempHaList.Add(haObject);

                GameCharacter subGameCharacter = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                // Towers are registered by their original slot index i, so an empty tower slot
                // leaves a gap here. Subs, by contrast, are packed.
                swapCharacter.SetDefenceTower(subGameCharacter, i);
            }
        }

        if (swapCharacter != null)
        {
            swapCharacter.ApplyFlagStat();
            yield return BaseManager<StateManager>.Instance.StartCoroutine(swapCharacter.ApplySwapPrefab());
        }

        yield return null;
        // Prepares effect pools for all mains, subs and towers built in this call.
        yield return HaObjectManager.PrepareMakeEffectPool(tempHaList);
    }

    public bool IsMainCharacter(string strUUID)
    {
        // Gives the same result as HasCharacter.
        foreach (var Character in m_listMainCharacterTreeIndex)
        {
            if (strUUID == Character)
            {
                return true;
            }
        };

        return false;
    }

    public List<string> GetMainCharacter()
    {
        // Returns the live list; ToDictionary serializes this list directly.
        return m_listMainCharacterTreeIndex;
    }

    /// <summary>
    /// Returns the leader entry at index 0.
    /// </summary>
    public string GetSelectedMainCharacter()
    {
        if (m_listMainCharacterTreeIndex[0] == null)
            return null;

        return m_listMainCharacterTreeIndex[0];
    }


    public List<int> GetAllSubSlots()
    {
        // Copies values into a new list, so changes to the result do not reach the slot array.
        List<int> listSlot = new List<int>();
        for (int i = 0; i < m_arrSubCharacter.Length; i++)
        {
            listSlot.Add(m_arrSubCharacter[i]);
        }

        return listSlot;
    }


    public List<int> GetAllTowerSlots()
    {
        // Returns a copy of the tower slots, as GetAllSubSlots does for subs.
        List<int> listTower = new List<int>();
        for (int i = 0; i < m_arrTower.Length; i++)
        {
            listTower.Add(m_arrTower[i]);
        }

        return listTower;
    }

    public int [] GetSubSlots()
    {
        // Returns the live array. DeleteTreeIndex writes through this reference, and ToDictionary
        // serializes it.
        return m_arrSubCharacter;
    }

    public int[] GetTowerSlots()
    {
        return m_arrTower;
    }

    /// <summary>
    /// 메인 캐릭터 카운트
    /// </summary>
    public int GetMainCharacterCount()
    {
        return m_listMainCharacterTreeIndex.Count;
    }

    public int GetSubSlot(int nSlot)
    {
        // A null array or an index past the end returns 0, the same value as an empty slot.
        if (m_arrSubCharacter == null || m_arrSubCharacter.Length <= nSlot)
            return 0;

        return m_arrSubCharacter[nSlot];
    }

    public int GetSubSlotIndex(int nTreeIndex)
    {
        // Returns -1 when the ID is absent or the array is null. Asking for 0 finds the first
        // empty slot.
        if (m_arrSubCharacter != null)
        {
            for (int i = 0; i < m_arrSubCharacter.Length; i++)
            {
                if (m_arrSubCharacter[i] == nTreeIndex)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public int GetSubSlotEmptyIndex()
    {
        int nIdx = -1;
        if (m_arrSubCharacter != null)
        {
            for (int i = 0; i < m_arrSubCharacter.Length; i++)
            {
                // Only 0 counts as free here. It returns -1 both when every slot is filled and
                // when the array is null.
                if (m_arrSubCharacter[i] == 0)
                {
                    return i;
                }
            }
        }

        return nIdx;
    }

    public int GetTowerSlot(int nSlot)
    {
        // Same fallback to 0 as GetSubSlot, applied to the tower array.
        if (m_arrTower == null || m_arrTower.Length <= nSlot)
            return 0;

        return m_arrTower[nSlot];
    }

    public int GetTowerSlotIndex(int nTreeIndex)
    {
        if (m_arrTower != null)
        {
            for (int i = 0; i < m_arrTower.Length; i++)
            {
                if (m_arrTower[i] == nTreeIndex)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public int GetTowerSlotEmptyIndex()
    {
        int nIdx = -1;
        // Only 0 counts as free. It returns -1 when the array is null or every tower slot is
        // filled.
        if (m_arrTower != null)
        {
            for (int i = 0; i < m_arrTower.Length; i++)
            {
                if (m_arrTower[i] == 0)
                {
                    return i;
                }
            }
        }

        return nIdx;
    }

    public CampDataInfo CopyCampData()
    {
        CampDataInfo campData = new CampDataInfo();
        // A null tower array makes the copy fail and return null.
        var arrTower = this.GetTowerSlots();
        if (arrTower == null)
            return null;

        if (campData != null)
        {
            // The copy goes through a JSON round trip, so LOGIN_ID is not carried over. Nonzero
            // tower entries are then written again at their original slot indices.
            campData.Parse(ToDictionary());

            for (int i = 0; i < arrTower.Length; i++)
            {
                if (arrTower[i] == 0) continue;
                campData.SetTowerSlot(arrTower[i], i);
            }
        }
        return campData;
    }

    /// <summary>
    /// Only the leader (index 0) is compared, not the full main list. Sub and tower arrays are
    /// compared up to the other object's lengths, so this object's arrays must be at least as long.
    /// An empty main list in either object returns false.
    /// </summary>
    public bool CompareCampData(CampDataInfo _compareDataInfo)
    {
        List<string> list = _compareDataInfo.GetMainCharacter();
        int[] arrSub = _compareDataInfo.GetSubSlots();
        int[] arrTower = _compareDataInfo.GetTowerSlots();

        if (list != null && this.m_listMainCharacterTreeIndex != null)
        {
            if (list.Count < 1 || this.m_listMainCharacterTreeIndex.Count < 1)
                return false;

            // If either leader entry is null, the leaders are not compared. Likewise, a null list
            // or array on either side skips that part of the comparison.
            if (list[0] != null && this.m_listMainCharacterTreeIndex[0] != null)
            {
                if (list[0] != this.m_listMainCharacterTreeIndex[0])
                    return false;
            }
        }

        if (arrSub != null && this.m_arrSubCharacter != null)
        {
            for (int i = 0; i < arrSub.Length; i++)
            {
                if (arrSub[i] != this.m_arrSubCharacter[i])
                    return false;
            }
        }

        if (arrTower != null && this.m_arrTower != null)
        {
            for (int i = 0; i < arrTower.Length; i++)
            {
                if (arrTower[i] != this.m_arrTower[i])
                {
                    return false;
                }
            }
        }

        return true;
    }

    public override string ToString()
    {
        JSONObject jsonData = ToDictionary();

        // The JSON object is disposed once it has been turned into text. The returned string does
        // not depend on it.
        string strData = jsonData.ToString();

        jsonData.Dispose();

        return strData;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject jsonData = JSONDataStruct.MakeDictionary();

        jsonData["UUID"] = this.UUID;
        jsonData["CAMP_INDEX"] = (int)this.CampIndex;
        // ToDictionary writes the UUID, camp index and slot containers. LOGIN_ID and the modified
        // flag are not included.
        jsonData["ARRAY_MAIN"] = JSONDataStruct.ListToJSON(this.GetMainCharacter());
        jsonData["ARRAY_SUB"] = JSONDataStruct.ArrayToJSON(this.GetSubSlots());

        var arrTower = this.GetTowerSlots();
        // ARRAY_TOWER is omitted when the tower array is null or empty. Parse checks for the key,
        // so a missing key leaves the towers zeroed by Clear.
        if (arrTower != null && arrTower.Length > 0)
            jsonData["ARRAY_TOWER"] = JSONDataStruct.ArrayToJSON(arrTower);

        return jsonData;
    }

    public override bool Parse(string jsonData)
    {
        // If the text does not parse to a JSON object, the cast yields null and the overload below
        // returns false.
        JSONObject data = SimpleJSON.JSON.Parse(jsonData) as JSONObject;
        return Parse(data);
    }

    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
            return false;

        this.UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        this.CampIndex = (eCampIndexType)JSONDataStruct.GetDataInt(dicData, "CAMP_INDEX");
        // Clear empties the earlier contents so none survive into the parsed result. Clear also
        // sets MODIFIER, so every successful parse marks the object as changed.
        Clear();

        var jsonMain = dicData["ARRAY_MAIN"].AsArray;
        if (null != jsonMain)
        {
            for (int i = 0; i < jsonMain.Count; i++)
            {
                ChangeMainCharacter((string)jsonMain[i]);
            }
        }

        var jsonSub = dicData["ARRAY_SUB"].AsArray;
        if (null != jsonSub)
        {
            for (int i = 0; i < jsonSub.Count; i++)
            {
                // Each stored value goes to its own index. Values past the array length are
                // dropped by SetSubSlot's bounds check, and stored zeros keep those slots empty.
                SetSubSlot(jsonSub[i].AsInt, i);
            }
        }

        if (JSONDataStruct.ContainsKey(dicData, "ARRAY_TOWER"))
        {
            var jsonTower = dicData["ARRAY_TOWER"].AsArray;
            if (null != jsonTower)
            {
                for (int i=0;i<jsonTower.Count; i++)
                {
                    // Towers are restored by index, like subs. Entries beyond the tower array
                    // length are ignored.
                    SetTowerSlot(jsonTower[i].AsInt, i);
                }
            }
        }

        return true;
    }

    public static CampDataInfo ParseToInstance(string strData)
    {
        CampDataInfo Instance = new CampDataInfo();
        // The boolean from Parse is discarded, so a failed parse still returns a new instance with
        // its default values.
        Instance.Parse(strData);

        return Instance;
    }

    public static CampDataInfo ParseToInstance(JSONObject dicData)
    {
        CampDataInfo Instance = new CampDataInfo();
        // The instance is returned even when Parse rejects a null object.
        Instance.Parse(dicData);

        return Instance;
    }
}
