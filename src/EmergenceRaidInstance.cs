/*
 * Tracks one user's emergence raid progress: when they last discovered a raid, when boss levels
 * next reset, and the next level for each boss index. Init reloads the reset time from the
 * contents template and sets every boss from 1 to BOSS_COUNT to level 1. CheckAndReset calls Init
 * once the reset time has passed, and both level methods run it first. Discovery is gated by
 * CheckCondition and by the cooldown in CheckOpenable, and a successful OpenEmergenceRaid_Complete
 * stamps the discovery time. Init, level changes and discovery stamps call SetModifier, but Parse
 * writes fields directly and leaves the instance unmarked.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 긴급출격 정보
/// </summary>
[Serializable]
public class EmergenceRaidInstance : BaseData
{
    #region variables
    //사용자 UUID
    [NonSerialized]
    private string m_userUUID = String.Empty;
    //마지막 발견시간
    [SerializeField]
    private long m_lLastDiscoverTimeTicks = 0;
    //보스 최고레벨 초기화시간
    [SerializeField]
    private long m_lNextResetLevelTimeTicks = 0;

    // stage id, 현재 레벨
    [SerializeField]
    private Dictionary<int, int> m_dicNextBossLevel = new Dictionary<int, int>();

    [NonSerialized]
    private int m_nDiscoverTime = 0;
    [NonSerialized]
    private bool m_bModifier = false;
    #endregion

    public string UserUUID { get { return m_userUUID; } set { m_userUUID = value; } }

    //치트키 관련 변수
    public int Cheat_DiscoverTime { get { return m_nDiscoverTime; } set { m_nDiscoverTime = value; } }

    #region Constructor
    public EmergenceRaidInstance()
    {

    }

    /// <summary>
    /// Leaves the level dictionary null afterwards.
    /// </summary>
    public override void ClearData()
    {
        if (null != m_dicNextBossLevel)
        {
            m_dicNextBossLevel.Clear();
            m_dicNextBossLevel = null;
        }
    }
    #endregion

    #region Public Opreration
    public void SetModifier(bool bModifier)
    {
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

    public void Init()
    {
        ContentsInitTemplate cit = BaseManager<ContentsTemplateManager>.Instance.GetContentsInitTemplate(eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID);
        // With no template nothing changes, so the reset time stays in the past and each later
        // CheckAndReset calls Init again and returns true.
        if (null != cit)
        {
            m_lNextResetLevelTimeTicks = cit.GetNextInitTime().Ticks;

            m_dicNextBossLevel.Clear();

            for (int i = 1; i <= BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.BOSS_COUNT; i++)
			{
                m_dicNextBossLevel[i] = 1;
			}
            
            SetModifier(true);
        }
    }

    public bool CheckAndReset()
    {
        if(DateTime.Now.Ticks < m_lNextResetLevelTimeTicks)
        {
            return false;
        }

        Init();
        return true;
    }

    public bool CheckCondition(VirtualDatabase database)
    {
        if (null == database)
        {
            return false;
        }

        return BaseManager<ConditionManager>.Instance.CheckCondition(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.STAGE_DISCOVER_LIMIT, database);
    }

    public bool CheckOpenable()
    {
        int retryCoolTime = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.STAGE_DISCOVER_COOLTIME;

        if (this.Cheat_DiscoverTime != 0)
        {
            retryCoolTime = this.Cheat_DiscoverTime;
        }

        // The cooldown is in minutes, and a nonzero Cheat_DiscoverTime replaces the template
        // value. With 60 minutes and a discovery at T, opening is allowed again from T +
        // 36,000,000,000 ticks; with no discovery yet (ticks 0) it is allowed at once.
        if (DateTime.Now.Ticks < m_lLastDiscoverTimeTicks + new TimeSpan(0, retryCoolTime, 0).Ticks)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns 0 for an index Init did not create, after any pending reset has run.
    /// </summary>
    public int GetNextBossLevel(int bossIndex)
    {
        CheckAndReset();

        if (!m_dicNextBossLevel.ContainsKey(bossIndex))
            return 0;

        return m_dicNextBossLevel[bossIndex];
    }

    public void IncreaseBossLevel(int bossIndex)
    {
        // When a reset happens here the increase is dropped and the boss stays at level 1.
        if (CheckAndReset())
            return;

        if (!m_dicNextBossLevel.ContainsKey(bossIndex))
            return;

        int nLevel = m_dicNextBossLevel[bossIndex];

        // Levels cap at BOSS_MAX_LEVEL: with a cap of 10, level 4 becomes 5 and level 10 stays 10.
        if (nLevel >= BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.BOSS_MAX_LEVEL)
            m_dicNextBossLevel[bossIndex] = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.BOSS_MAX_LEVEL;
        else
            m_dicNextBossLevel[bossIndex] = nLevel + 1;

        SetModifier(true);

        return;
    }

    public void OpenEmergenceRaid_Complete(bool bSuccess)
    {
        if (true == bSuccess)
        {
            m_lLastDiscoverTimeTicks = DateTime.Now.Ticks;

            SetModifier(true);
        }
    }

    #endregion  /////////////////////////////////////////////////////////////////////////////////////////
    #region DataConverter
    public override string ToString()
    {
        JSONObject dicData = ToDictionary();

        string retData = dicData.ToString();

        dicData.Dispose();
        dicData = null;

        return retData;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        // In server mode the stored user UUID is written as is; elsewhere an empty one falls back
        // to the UUID of UserManager's GetSelf user.
        if (true == HavanaGlobal.SERVER_MODE)
        {
            dicData["UUID"] = m_userUUID;
        }
        else
        {
            dicData["UUID"] = string.IsNullOrEmpty(m_userUUID) == true ? BaseManager<UserManager>.Instance.GetSelf().User_Instance.UUID : m_userUUID;
        }

        dicData["LAST_DISCOVERY_TIME"] = m_lLastDiscoverTimeTicks;
        dicData["NEXT_RESET_LEVEL_TIME"] = m_lNextResetLevelTimeTicks;
        dicData["DIC_NEXT_BOSS_LEVEL"] = JSONDataStruct.DicToJSON(m_dicNextBossLevel);

        return dicData;
    }

    /// <summary>
    /// Fails without touching state when DIC_NEXT_BOSS_LEVEL is missing. The single UUID key fills
    /// both the base m_UUID and the user UUID.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
        {
            return false;
        }

        JSONObject dicNextBossLevel = JSONDataStruct.GetDataObject<JSONObject>(dicData, "DIC_NEXT_BOSS_LEVEL");

        if (null == dicNextBossLevel)
        {
            return false;
        }

        m_UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        m_userUUID = m_UUID;
        m_lLastDiscoverTimeTicks = JSONDataStruct.GetDataLong(dicData, "LAST_DISCOVERY_TIME");
        m_lNextResetLevelTimeTicks = JSONDataStruct.GetDataLong(dicData, "NEXT_RESET_LEVEL_TIME");

        m_dicNextBossLevel.Clear();

        foreach (KeyValuePair<string, SimpleJSON.JSONNode> data in dicNextBossLevel)
        {
            int nStageId = HavanaGlobal.GetInteger(data.Key);
            int nLevel = data.Value.AsInt;

            // Entries whose key or level is zero or less are dropped: {"2":3,"4":0} keeps only 2 →
            // 3.
            if (0 >= nStageId || 0 >= nLevel)
                continue;

            m_dicNextBossLevel[nStageId] = nLevel;
        }

        return true;
    }

    public static EmergenceRaidInstance ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData) == true)
            return null;

        EmergenceRaidInstance instance = new EmergenceRaidInstance();

        if (instance.Parse(strData) == false)
        {
            return null;
        }

        return instance;
    }

    public static EmergenceRaidInstance ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        EmergenceRaidInstance instance = new EmergenceRaidInstance();

        if (instance.Parse(dicData) == false)
        {
            return null;
        }

        return instance;
    }
    #endregion

    public long GetDiscoverTime()
    {
        return m_lLastDiscoverTimeTicks;
    }

    public void SetCheat_DiscoverLevel(int nStageID, int nSetLevel)
    {
        // Only existing indexes change; the level is capped at BOSS_MAX_LEVEL, with no lower
        // bound.
        if (nSetLevel >= BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.BOSS_MAX_LEVEL)
        {
            nSetLevel = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.BOSS_MAX_LEVEL;
        }

        if(m_dicNextBossLevel.ContainsKey(nStageID))
        {
            m_dicNextBossLevel[nStageID] = nSetLevel;
            SetModifier(true);
        }
    }
}
