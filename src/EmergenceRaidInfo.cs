/*
 * Holds one emergence raid's shared state (discoverer, episode and stage, boss HP, end time,
 * state, join members and an expiring lock) and converts it to and from SimpleJSON.
 * SetEmergenceInfo starts a raid from template timings. ProcessEmergenceEnd applies a finished
 * run's damage and moves the raid state, and the lock methods gate entry for a limited time. Most
 * property setters call SetModifier only when the value changes, which also sets the base
 * FreshData flag. Parse runs through those same setters, so a parsed raid comes out marked
 * modified whenever one of those fields differs from its default.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EmergenceRaidInfo : BaseData
{
    #region variables
    /// <summary>
    /// Discoverer UUID is the only field marked for Unity serialization; raid data reaches storage
    /// through ToDictionary and Parse.
    /// </summary>
    [SerializeField]
    protected string m_strDiscovererUUID = string.Empty;
    [NonSerialized]
    public RepresentInstance m_representDiscoverer = new RepresentInstance();

    [NonSerialized]
    protected int m_nEpisodeID = 0;
    [NonSerialized]
    protected int m_nStageID = 0; 
    [NonSerialized]
    protected int m_nCurrentBossHP = 0;
    [NonSerialized]
    protected int m_nMaxBossHP = 0;
    [NonSerialized]
    protected long m_lEndTimeTicks = 0;
    [NonSerialized]
    protected eEmergenceRaidState m_eRaidState;
    [NonSerialized]
    protected EmergenceType m_eRaidType;
    protected bool m_bModifier = false;

    //Lock 관련
    [NonSerialized]
    protected long m_lDiscovererOnlyEnterTimeTicks = 0;     //발견자만 들어올수 있는 시간
    /// <summary>
    /// The lock fields live only in memory: ToDictionary and Parse skip them, and they change
    /// without SetModifier.
    /// </summary>
    [NonSerialized]
    private bool m_bLocked = false;
    [NonSerialized]
    private string m_strLocker = string.Empty;
    [NonSerialized]
    private long m_lLockEndTimeTicks = 0;

    private List<EmergenceJoinMember> m_listJointMember = new List<EmergenceJoinMember>();
    private List<FriendInstanceData> m_listSpreadFriends = new List<FriendInstanceData>();
    /// <summary>
    /// Both return the live lists, so adding through them skips the null and duplicate checks and,
    /// for joiners, the modified flag.
    /// </summary>
    public List<EmergenceJoinMember> JOIN_MEMEBER_LIST { get { return m_listJointMember; } }
    public List<FriendInstanceData> SPREAD_FRIEND_LIST { get { return m_listSpreadFriends; } }

    public string Discoverer_UUID { get { return m_strDiscovererUUID; } set { m_strDiscovererUUID = value; } }
    public long DiscovererOnlyEnterTimeTicks { get { return m_lDiscovererOnlyEnterTimeTicks; } set { m_lDiscovererOnlyEnterTimeTicks = value; } }
    /// <summary>
    /// Reading this can clear the lock: CheckAndUnlock drops it once its end time has passed, so
    /// the getter then returns false.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            if(m_bLocked == true)
            {
                CheckAndUnlock();
            }
            return m_bLocked;
        }
    }
    public string Locker
    {
        get
        {
            return m_strLocker;
        }
    }
    #endregion

    public long GetRestTimeTicks()
    {
        // Ticks are 100 ns units of local time; a passed end, or an EndTimeTicks of 0, gives 0
        // rather than a negative value.
        long lRestTimeTicks = EndTimeTicks - DateTime.Now.Ticks;

        if (lRestTimeTicks <= 0)
            return 0;

        return lRestTimeTicks;
    }

    // shared data member
    public string EmergenceID { get { return UUID; } }

    /// <summary>
    /// Always returns true. Both deadlines count from now with template values in minutes, as
    /// TimeSpan(0, m, 0) is hours, minutes, seconds; STAGE_REMAIN_TIME 30 puts the end
    /// 18,000,000,000 ticks ahead. Current and max HP both start at BossHP.
    /// </summary>
    public bool SetEmergenceInfo(string owner, int episode, int stage, int BossHP, RepresentInstance discoverRepresent)
    {
        EpisodeID = episode;
        StageID = stage;
        Discoverer_UUID = owner;
        m_representDiscoverer = discoverRepresent;
        EndTimeTicks = DateTime.Now.Ticks + new TimeSpan(0, BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.STAGE_REMAIN_TIME, 0).Ticks;
        DiscovererOnlyEnterTimeTicks = DateTime.Now.Ticks + new TimeSpan(0, BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.DISCOVERER_ENTRANCE_TIME, 0).Ticks;
        CurrentBossHP = BossHP;
        MaxBossHP = BossHP;

        return true;
    }

    public int EpisodeID
    {
        get
        {
            return m_nEpisodeID;
        }
        set
        {
            // A same-value write returns early, so only a real change marks the raid modified; the
            // setters below follow the same pattern.
            if (value == m_nEpisodeID)
                return;

            m_nEpisodeID = value;
            SetModifier(true);
        }
    }

    public int RaidType
    {
        get
        {
            return (int)m_eRaidType;
        }
        set
        {
            if (value == (int)m_eRaidType)
                return;

            m_eRaidType = (EmergenceType)value;
            SetModifier(true);
        }
    }

    public int StageID
    {
        get
        {
            return m_nStageID;
        }
        set
        {
            if (value == m_nStageID)
                return;

            m_nStageID = value;
            SetModifier(true);
        }
    }

    public int CurrentBossHP
    {
        get
        {
            return m_nCurrentBossHP;
        }
        set
        {
            if (value == m_nCurrentBossHP)
                return;

            m_nCurrentBossHP = value;
            SetModifier(true);
        }
    }

    public int MaxBossHP
    {
        get
        {
            return m_nMaxBossHP;
        }
        set
        {
            if (value == m_nMaxBossHP)
                return;

            m_nMaxBossHP = value;
            SetModifier(true);
        }
    }

    public long EndTimeTicks
    {
        get
        {
            return m_lEndTimeTicks;
        }
        set
        {
            if (value == m_lEndTimeTicks)
                return;

            m_lEndTimeTicks = value;
            SetModifier(true);
        }
    }

    public eEmergenceRaidState RAID_STATE
    {
        get
        {
            return m_eRaidState;
        }
        set
        {
            if (value == m_eRaidState)
                return;

            m_eRaidState = value;
            SetModifier(true);
        }
    }

    // 친구추가
    public bool AddFriendList(FriendInstanceData friend)
    {
        // Adds without SetModifier, and the spread list is not part of ToDictionary.
        if (friend == null)
        {
            return false;
        }
            
        if (m_listSpreadFriends.Contains(friend))
        {
            return false;
        }

        m_listSpreadFriends.Add(friend);

        return true;
    }
    /// <summary>
    /// Duplicates are judged by List.Contains, which uses the member type's Equals; a new joiner
    /// marks the raid modified so JOINER_LIST is written again.
    /// </summary>
    public bool AddJoinMember(EmergenceJoinMember member)
    {
        if(member == null)
        {
            return false;
        }
        
        if(m_listJointMember.Contains(member))
        {
            return false;
        }

        m_listJointMember.Add(member);
        SetModifier(true);

        return true;
    }

    /// <summary>
    /// Returns the first joiner whose USER_UUID matches; empty input or no match gives null.
    /// </summary>
    public EmergenceJoinMember GetEmergenceRaidJointMember(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID) == true)
            return null;

        foreach (var item in m_listJointMember)
        {
            if (item.USER_UUID == userUUID)
                return item;
        }

        return null;
    }

    public bool IsDiscoverer(string userUUID)
    {

        if (userUUID == Discoverer_UUID)
        {
            return true;
        }
        return false;
    }

    public bool IsEmergenceRaidJointMember(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID) == true)
            return false;

        foreach (var item in m_listJointMember)
        {
            if (item.USER_UUID == userUUID)
                return true;
        }

        return false;
    }

    public bool IsInvitedMember(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID) == true)
            return false;

        for (int Index = 0; Index < m_listSpreadFriends.Count; ++Index)
		{
            if (m_listSpreadFriends[Index].FRIEND_NICK_NAME == userUUID)
                return true;
		}

        return false;
    }

    /// <summary>
    /// Order matters: a missing user or non-positive damage sets NONE, an expired raid sets END
    /// without applying damage, and only then is HP reduced. HP may go below zero; at or below zero
    /// sets CLEAR, otherwise the state is unchanged. Example: HP 100 and damage 120 leave -20 and
    /// return CLEAR; damage 30 leaves 70.
    /// </summary>
    public eEmergenceRaidState ProcessEmergenceEnd(string userUUID, int damage)
    {
        if (string.IsNullOrEmpty(userUUID) == true)
        {
            RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_NONE;
            return RAID_STATE;
        }

        if (damage <= 0)
        {
            RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_NONE;
            return RAID_STATE;
        }

        if(DateTime.Now.Ticks >= EndTimeTicks)
        {
            RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_END;
            return RAID_STATE;
        }

        CurrentBossHP -= damage;

        if (CurrentBossHP <= 0)
        {
            RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_CLEAR;
            return RAID_STATE;
        }


        return RAID_STATE;
    }

    #region Lock 정보

    /// <summary>
    /// A lock end of 0 counts as expired, so such a lock clears on the first check.
    /// </summary>
    public void CheckAndUnlock()
    {
        if (m_lLockEndTimeTicks == 0 || DateTime.Now.Ticks >= m_lLockEndTimeTicks)
        {
            UnlockRaid();
        }
    }

    public void LockRaid(string locker)
    {
        if (string.IsNullOrEmpty(locker) == true)
            return;

        m_bLocked = true;
        m_strLocker = locker;
        // The reopen time is in seconds, unlike the raid timings in minutes; a second call
        // replaces locker and deadline.
        m_lLockEndTimeTicks = DateTime.Now.Ticks + new TimeSpan(0, 0, BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.STAGE_REOPEN_TIME).Ticks;
    }

    public void UnlockRaid()
    {
        m_bLocked = false;
        m_strLocker = string.Empty;
        m_lLockEndTimeTicks = 0;
    }


    #endregion


    #region Public Opreration
    ////////////////////////////////////////////////////////////////////////////////

    public void SetModifier(bool bModifier)
    {
        // False clears only the local flag; this method only ever sets FreshData, never clears it.
        m_bModifier = bModifier;
        if (bModifier == true)
        {
            FreshData = true;
        }
    }
    public bool IsModifier()
    {
        return m_bModifier;
    }

    public void Clear()
    {
        // A fresh ID comes from HavanaGlobal.GenerateID; values go through the setters, so the
        // raid is marked modified if any was non-zero.
        UUID = HavanaGlobal.GenerateID();
        EpisodeID = 0;
        StageID = 0;
        CurrentBossHP = 0;
        MaxBossHP = 0;
        EndTimeTicks = 0;
        Discoverer_UUID = string.Empty;
        DiscovererOnlyEnterTimeTicks = 0;
        m_bLocked = false;
        m_strLocker = string.Empty;
    }
    #endregion

    public StageBaseTemplateData GetStageTemplate()
    {
        // Null until both IDs are positive; the lookup also takes a fixed first argument.
        if (EpisodeID <= 0 || StageID <= 0)
        {
            return null;
        }

        return BaseManager<StageTemplateManager>.Instance.GetStage(500, EpisodeID, StageID);
    }

    #region DataConverter

    /// <summary>
    /// Each value passes through its setter, so changed values mark the raid modified. Joiners are
    /// appended to the current list; the discoverer represent is replaced only when
    /// DISCOVER_REPRESENT is present.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
        {
            return false;
        }

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");

        EpisodeID = JSONDataStruct.GetDataInt(dicData, "EPISODE_ID");
        StageID = JSONDataStruct.GetDataInt(dicData, "STAGE_ID");
        CurrentBossHP = JSONDataStruct.GetDataInt(dicData, "CURRENT_BOSS_HP");
        MaxBossHP = JSONDataStruct.GetDataInt(dicData, "MAX_BOSS_HP");
        EndTimeTicks = JSONDataStruct.GetDataLong(dicData, "END_TIME");
        Discoverer_UUID = JSONDataStruct.GetDataString(dicData, "DISCOVERER_UUID");
        RaidType = JSONDataStruct.GetDataInt(dicData, "RAID_TYPE");

        RAID_STATE = (eEmergenceRaidState)JSONDataStruct.GetDataInt(dicData, "RAID_STATE");

        JSONArray jsonJoinerList = JSONDataStruct.GetDataObject<JSONArray>(dicData, "JOINER_LIST");
        if (jsonJoinerList != null)
        {
            foreach (JSONNode node in jsonJoinerList)
            {
                // Each element is turned back into text and parsed again.
                EmergenceJoinMember instance = EmergenceJoinMember.ParseToInstance(node.ToString());
                m_listJointMember.Add(instance);
            }
        }

        JSONObject jsonRepeater = JSONDataStruct.GetDataObject<JSONObject>(dicData, "DISCOVER_REPRESENT");
        if (null != jsonRepeater)
        {
            m_representDiscoverer = RepresentInstance.ParseToInstance(jsonRepeater);
        }

        return true;
    }

    public static EmergenceRaidInfo ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData) == true)
            return null;

        EmergenceRaidInfo instance = new EmergenceRaidInfo();

        if (instance.Parse(strData) == false)
        {
            return null;
        }

        return instance;
    }

    public static EmergenceRaidInfo ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        EmergenceRaidInfo instance = new EmergenceRaidInfo();

        if (instance.Parse(dicData) == false)
        {
            return null;
        }

        return instance;
    }

    public override string ToString()
    {
        // The temporary dictionary is disposed once its text is taken.
        JSONObject dicData = ToDictionary();

        string retData = dicData.ToString();

        dicData.Dispose();
        dicData = null;

        return retData;
    }

    /// <summary>
    /// Lock fields, the discoverer-only enter time and the spread list are not written.
    /// </summary>
    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["UUID"] = UUID;
        dicData["EPISODE_ID"] = EpisodeID;
        dicData["STAGE_ID"] = StageID;
        dicData["CURRENT_BOSS_HP"] = CurrentBossHP;
        dicData["MAX_BOSS_HP"] = MaxBossHP;
        dicData["END_TIME"] = EndTimeTicks;
        dicData["DISCOVERER_UUID"] = Discoverer_UUID;
        dicData["RAID_TYPE"] = RaidType;
        dicData["RAID_STATE"] = (int)RAID_STATE;

        JSONArray jsonJoinerList = JSONDataStruct.MakeArray();

        foreach (var item in m_listJointMember)
        {
            jsonJoinerList.Add(item.ToDictionary());
        }

        dicData["JOINER_LIST"] = (JSONNode)jsonJoinerList;

        dicData["DISCOVER_REPRESENT"] = m_representDiscoverer.ToDictionary();

        return dicData;
    }
    #endregion

    /// <summary>
    /// Non-positive spans are ignored; otherwise the end becomes now plus the span, the inverse of
    /// GetRestTimeTicks: a 10-minute remainder is 6,000,000,000 ticks.
    /// </summary>
    public void SetEndTimeTicks(long restTimeTicks)
    {
        if (0 >= restTimeTicks)
            return;

        EndTimeTicks = System.DateTime.Now.Ticks + restTimeTicks;
    }

    /// <summary>
    /// A percentage, not a fraction: 250 of 1000 HP gives 25. A max of 0 returns 0; negative HP
    /// gives a negative result.
    /// </summary>
    public float GetBossHPRatio()
    {
        if (MaxBossHP == 0)
            return 0.0f;

        return ((float)CurrentBossHP / (float)MaxBossHP) * 100;
    }
}
