/*
 * Holds one stage's saved progress for one owner tree index: position ids, best clear time, best
 * star count and several counters. Setters of progress fields raise MODIFIER, which also sets
 * FreshData, and StageInfo uses that flag to find records to save. ToDictionary and Parse convert
 * to and from a SimpleJSON object under fixed keys, and Parse goes through the same setters, so
 * parsing also flags the record. The stage template is looked up on demand and cached outside
 * serialization.
 */
using UnityEngine;
using System;
using SimpleJSON;

[System.Serializable]
public class StageInfoData : BaseData
{
    [SerializeField]
    int m_nOwnerTreeIndex;
    [SerializeField]
    int m_nGrade;
    [SerializeField]
    int m_nEpisode;
    [SerializeField]
    int m_nStage;
    [SerializeField]
    float m_fClearTime;
    [SerializeField]
    int m_nStarCount;
    [SerializeField]
    int m_nGoblinSpawnCount;
    [SerializeField]
    int m_nGoblinInitCount;
    [SerializeField]
    int m_nClearCount = 0;
    [SerializeField]
    int m_nFailCount = 0;

    [SerializeField]
    int m_DailyJoinCount;

    [SerializeField]
    int m_DailyInitCount;

    [SerializeField]
    int m_nFastClearUseCount = 0;
    [SerializeField]
    int m_nFastClearInitCount = 0;

    /// <summary>
    /// These three fields are NonSerialized, so type-based serialization skips them, yet
    /// CHOICE_REWARD_BUY_COUNT is still written and read through the JSON keys.
    /// </summary>
    [System.NonSerialized]
    bool m_bModifier;

    [System.NonSerialized]
    StageBaseTemplateData m_StageTemplate;

    [System.NonSerialized]
    int m_nChoiceRewardBuyCount;

    public StageInfoData()
    {
    }

	/// <summary>
	/// Drops only the cached template, so the next TEMPLATE read looks it up again; the saved
	/// fields are kept.
	/// </summary>
	public override void ClearData ()
	{
        m_StageTemplate = null;
	}

    public bool MODIFIER
    {
        get{ return m_bModifier; }
        // Setting true also sets FreshData; setting false leaves FreshData as it was.
        set
        { 
            m_bModifier = value; 
            if(value == true)
                FreshData = true;
        }
    }

    public int OWNER_TREE_INDEX
    {
        get { return m_nOwnerTreeIndex; }
        set { m_nOwnerTreeIndex = value; }
    }

    /// <summary>
    /// This setter and the daily, fast-clear and choice-reward setters raise MODIFIER on every
    /// write, even of the same value, which is why StageInfo's reset loops skip values that are
    /// already zero.
    /// </summary>
    public int DAILY_JOIN_COUNT
    {
        get { return m_DailyJoinCount; }
        set { m_DailyJoinCount = value; MODIFIER = true; }
    }

    public int DAILY_INIT_COUNT
    {
        get { return m_DailyInitCount; }
        set { m_DailyInitCount = value; MODIFIER = true; }
    }
    
    public int GRADE
    {
        get { return m_nGrade; }
        set { m_nGrade = value; }
    }

    public int EPISODE
    {
        get { return m_nEpisode; }
        set { m_nEpisode = value; }
    }

    public int STAGE
    {
        get { return m_nStage; }
        set { m_nStage = value; }
    }

    public float CLEAR_TIME
    {
        get { return m_fClearTime; }
        // Keeps the best (lowest) time, with 0 meaning none yet: from 0 any value is taken, and
        // from 42.5 a 50 is ignored while a 30 is accepted. Only an accepted value flags the
        // record.
        set
        {
            if(m_fClearTime == 0 || m_fClearTime > value)
            {
                MODIFIER = true;
                m_fClearTime = value;
            }
        }
    }

    public int STAR_COUNT
    {
        get { return m_nStarCount; }
        // Keeps the highest star count: from 2 a 1 is ignored and a 3 accepted; while the stored
        // count is 0, any value, including 0, is written and flags the record.
        set
        {
            if (m_nStarCount == 0 || m_nStarCount < value)
            {
                MODIFIER = true;
                m_nStarCount = value;
            }
        }
    }

    public int GOBLIN_SPAWN_COUNT
    {
        get { return m_nGoblinSpawnCount; }
        set
        {
            // Counters in this style flag the record only when the value actually changes.
            if(m_nGoblinSpawnCount != value)
            {
                m_nGoblinSpawnCount = value;
                MODIFIER = true;
            }
        }
    }

    public int GOBLIN_INIT_COUNT
    {
        get { return m_nGoblinInitCount; }
        set
        {
            if(m_nGoblinInitCount != value)
            {
                m_nGoblinInitCount = value;
                MODIFIER = true;
            }
        }
    }

    public int FAST_CLEAR_USE_COUNT
    {
        get { return m_nFastClearUseCount; }
        set { m_nFastClearUseCount = value; MODIFIER = true; }
    }
    public int FAST_CLEAR_INIT_COUNT
    {
        get { return m_nFastClearInitCount; }
        set { m_nFastClearInitCount = value; MODIFIER = true; }
    }

    public int CLEAR_COUNT
    {
        get { return m_nClearCount; }
        set
        {
            if(m_nClearCount != value)
            {
                m_nClearCount = value;
                MODIFIER = true;
            }
        }
    }

    public int FAIL_COUNT
    {
        get { return m_nFailCount; }
        set{

            if(m_nFailCount != value)
            {
                m_nFailCount = value;
                MODIFIER = true;
            }
        }
    }

    public int CHOICE_REWARD_BUY_COUNT
    {
        get { return m_nChoiceRewardBuyCount;}
        set { m_nChoiceRewardBuyCount = value; MODIFIER = true; }
    }

    public StageBaseTemplateData TEMPLATE
    {
        get 
        { 
            // Looked up from the template manager by grade, episode and stage on first use and
            // then cached; a failed lookup is not cached, so it is retried on the next read.
            if(m_StageTemplate == null)
                m_StageTemplate = StageTemplateManager.Instance.GetStage(GRADE, EPISODE, STAGE);
            return m_StageTemplate; 
        }
    }

    public override string ToString()
    {
        // The temporary JSON object is turned into text before it is disposed.
        var dic = ToDictionary();
        string str = dic.ToString();
        dic.Dispose();
        return str;
    }

    public override JSONObject ToDictionary()
    {
        var dic = JSONDataStruct.MakeDictionary();        
        dic["UUID"] = UUID;
        dic["OWNER_TREE_INDEX"] = OWNER_TREE_INDEX;
        dic["GRADE"] = GRADE;
        dic["EPISODE"] = EPISODE;
        dic["STAGE"] = STAGE;
        dic["CLEAR_TIME"] = CLEAR_TIME;
        dic["STAR_COUNT"] = STAR_COUNT;
        dic["GOBLIN_SPAWN_COUNT"] = GOBLIN_SPAWN_COUNT;
        // The daily counts use short keys, and Parse reads the same keys, so both sides must
        // change together.
        dic["D_J_C"] = DAILY_JOIN_COUNT;
        dic["D_I_C"] = DAILY_INIT_COUNT;
        dic["GOBLIN_INIT_COUNT"] = GOBLIN_INIT_COUNT;
        dic["CLEAR_COUNT"] = CLEAR_COUNT;
        dic["FAIL_COUNT"] = FAIL_COUNT;
        dic["FAST_CLEAR_USE_COUNT"] = FAST_CLEAR_USE_COUNT;
        dic["FAST_CLEAR_INIT_COUNT"] = FAST_CLEAR_INIT_COUNT;
        dic["CHOICE_REWARD_BUY_COUNT"] = CHOICE_REWARD_BUY_COUNT;
        
        return dic;

    }

    public override bool Parse(string jsonData)
    {
        // Input that does not parse to a JSON object becomes null, which makes Parse return false.
        var dicData = JSON.Parse(jsonData) as JSONObject;
        bool ret = Parse(dicData);
     
        return ret;
    }

    public override bool Parse(JSONObject dicData)
    {
        if(dicData == null)
            return false;

        // Values go through the property setters. On a fresh instance, the best-only CLEAR_TIME
        // and STAR_COUNT take the stored values; on an existing record, they keep a better current
        // value. The unconditional setters also mark the record MODIFIER.
        UUID = JSONDataStruct.GetDataString(dicData, "UUID"); 
        OWNER_TREE_INDEX = JSONDataStruct.GetDataInt(dicData, "OWNER_TREE_INDEX");
        GRADE = JSONDataStruct.GetDataInt(dicData, "GRADE");
        EPISODE = JSONDataStruct.GetDataInt(dicData, "EPISODE");
        STAGE = JSONDataStruct.GetDataInt(dicData, "STAGE");
        CLEAR_TIME = JSONDataStruct.GetDataFloat(dicData, "CLEAR_TIME");        
        STAR_COUNT = JSONDataStruct.GetDataInt(dicData, "STAR_COUNT");
        GOBLIN_SPAWN_COUNT = JSONDataStruct.GetDataInt(dicData, "GOBLIN_SPAWN_COUNT");
        GOBLIN_INIT_COUNT = JSONDataStruct.GetDataInt(dicData, "GOBLIN_INIT_COUNT");
        DAILY_JOIN_COUNT = JSONDataStruct.GetDataInt(dicData, "D_J_C");
        DAILY_INIT_COUNT = JSONDataStruct.GetDataInt(dicData, "D_I_C");
		CLEAR_COUNT = JSONDataStruct.GetDataInt(dicData, "CLEAR_COUNT");
        FAIL_COUNT = JSONDataStruct.GetDataInt(dicData, "FAIL_COUNT");
        FAST_CLEAR_USE_COUNT = JSONDataStruct.GetDataInt(dicData, "FAST_CLEAR_USE_COUNT");
        FAST_CLEAR_INIT_COUNT = JSONDataStruct.GetDataInt(dicData, "FAST_CLEAR_INIT_COUNT");
        CHOICE_REWARD_BUY_COUNT = JSONDataStruct.GetDataInt(dicData, "CHOICE_REWARD_BUY_COUNT");
        return true;
    }

    /// <summary>
    /// Returns a new instance even when parsing fails; the result of Parse is ignored, leaving
    /// default fields in that case.
    /// </summary>
    public static StageInfoData ParseToInstance(string strData)
    {
        StageInfoData instance = new StageInfoData();
        instance.Parse(strData);
        return instance;
    }

    public static StageInfoData ParseToInstance(JSONObject dicData)
    {
        StageInfoData instance = new StageInfoData();
        instance.Parse(dicData);
        return instance;
    }
}
