/*
 * Describes the rewards of an attendance period day by day and keeps the period tables used on
 * each side. LoginRewardInfo_Day holds one day's items as two parallel lists and converts to and
 * from a TID_ARR/CNT_ARR JSON object. LoginRewardInfo_Period can be filled from template keys by
 * ParseTemplateData, after which its day list is built lazily from PostTemplateManager and cached
 * as a JSON string. It can also be filled from such a string by FromJsonString.
 * LoginRewardInfoProvider_Server stores template-built periods by period key, and
 * LoginRewardInfoGetter_Client stores string-built periods by reward type.
 */
using SimpleJSON;
using System.Collections.Generic;

/// <summary>
/// 특정 기간 동안 출석한 요일 별 획득해야 하는 보상 합본을 담은 구조체
/// </summary>
public class LoginRewardInfo_Day
{
    /// <summary>
    /// Parallel to ItemCount: index i pairs an item id with its amount.
    /// </summary>
    public List<int> ItemTID = new List<int>();
    public List<int> ItemCount = new List<int>();

    public bool Parse(JSONNode dicData)
    {
        // The lists are replaced before the null check, so a false return still leaves the day
        // empty rather than holding older items.
        ItemTID = new List<int>();
        ItemCount = new List<int>();

        if (dicData == null)
            return false;

        JSONNode arrTID = JSONDataStruct.GetDataObject(dicData, "TID_ARR");
        JSONNode arrCnt = JSONDataStruct.GetDataObject(dicData, "CNT_ARR");

        JSONArray tidArr = arrTID.AsArray;
        JSONArray cntArr = arrCnt.AsArray;

        for(int i = 0; i < tidArr.Count; i++)
        {
            ItemTID.Add((int)tidArr[i]);
        }

        for (int i = 0; i < cntArr.Count; i++)
        {
            ItemCount.Add((int)cntArr[i]);
        }

        return true;
    }

    /// <summary>
    /// Inverse of Parse: produces {"TID_ARR": [...], "CNT_ARR": [...]}, the per-day shape stored
    /// inside DAY_REWARD_INFO.
    /// </summary>
    public JSONNode ToDictionary()
    {
        JSONNode dicData = JSONDataStruct.MakeDictionary();

        JSONArray arrTID = JSONDataStruct.MakeArray();
        JSONArray arrCnt = JSONDataStruct.MakeArray();
        for (int i = 0; i < ItemTID.Count; i++)
        {
            arrTID.Add(ItemTID[i]);
        }

        for (int i = 0; i < ItemCount.Count; i++)
        {
            arrCnt.Add(ItemCount[i]);
        }

        dicData.Add("TID_ARR", arrTID);
        dicData.Add("CNT_ARR", arrCnt);

        return dicData;
    }

}

/// <summary>
/// 매달/매주 로그인 정보에 기반한 출석 정보를 담은 구조체 (LoginRewardInfo_Day)
/// </summary>
public class LoginRewardInfo_Period
{
    public const string FirstPeriodKey = "LOGIN_REWARD_TYPE_MONTHLY_FIRST";

    public const string lastRewardTexAssetBundleName = "attendance_ui_texture";

    /// <summary>
    /// Serialized period written by _GetDailyPostData; empty means not built yet, and InitData
    /// resets it.
    /// </summary>
    private string m_CachedStr = string.Empty;

    private List<LoginRewardInfo_Day> m_ListDay = new List<LoginRewardInfo_Day>();

    public string strLastRewardTexture = string.Empty;

    public string strLastRewardNotice = string.Empty;

    public string PeriodKey = string.Empty;

    public string NextPeriodKey = string.Empty;

    public string RewardListKey = string.Empty;

    /// <summary>
    /// Builds on first read; when the day list was already filled some other way, _GetDailyPostData
    /// returns early and this stays empty.
    /// </summary>
    public string strCachedToString
    {
        get
        {
            if (string.IsNullOrEmpty(m_CachedStr) == false)
                return m_CachedStr;

            _GetDailyPostData();

            return m_CachedStr;
        }
        private set
        {
            m_CachedStr = value;
        }
    }

    public int periodLength
    {
        get
        {
            // Forces the lazy build so the count reflects the post templates for RewardListKey.
            _GetDailyPostData();

            return m_ListDay.Count;
        }
    }

    /// <summary>
    /// Builds the day list from post templates only when the list is empty, then writes the JSON
    /// cache; both steps are skipped once any day exists. Days are looked up by 1-based string
    /// keys, e.g. a total of 3 gives keys "1", "2", "3" at list indices 0 to 2.
    /// </summary>
    private void _GetDailyPostData()
    {
        if (m_ListDay != null && m_ListDay.Count > 0)
        {
            return;
        }

        int totalPeriodCount = BaseManager<PostTemplateManager>.Instance.GetLoginRewardTotalCount(this.RewardListKey);
            
        for (int i = 0; i < totalPeriodCount; i++)
        {
            LoginRewardInfo_Day newDailyInfo = new LoginRewardInfo_Day();
            // Added before the template lookup, so a day with no template stays as an empty entry
            // and later days keep their index.
            m_ListDay.Add(newDailyInfo);

            PostTemplateData templateData = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(this.RewardListKey, (i + 1).ToString());
            if (templateData == null)
            {
                continue;
            }

            if (templateData.DATA_ID_TYPE == ePostDataIDType.ITEM_TEMPLATE_ID)
            {
                // A single item: DATA_ID converted to an int id, with DATA_ID_COUNT as its amount.
                newDailyInfo.ItemTID.Add(System.Convert.ToInt32(templateData.DATA_ID));
                newDailyInfo.ItemCount.Add(templateData.DATA_ID_COUNT);
            }
            else if (templateData.DATA_ID_TYPE == ePostDataIDType.ITEM_PACKAGE_ID)
            {
                // A package expands into one pair per item, using each item's MIN_COUNT as the
                // amount.
                List<ItemPackageInfo> arrItem = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(templateData.DATA_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
                if (arrItem != null)
                {
                    for (int p = 0; p < arrItem.Count; p++)
                    {
                        if (arrItem[p] == null)
                            continue;

                        newDailyInfo.ItemTID.Add(System.Convert.ToInt32(arrItem[p].DATA_ID));
                        newDailyInfo.ItemCount.Add(arrItem[p].MIN_COUNT);
                    }
                }
            }
        }

        JSONArray arrJSON = JSONDataStruct.MakeArray();
        for (int i = 0; i < m_ListDay.Count; i++)
        {
            if (m_ListDay[i] == null)
                arrJSON.Add(JSONDataStruct.MakeDictionary());
            else
                arrJSON.Add(m_ListDay[i].ToDictionary());
        }

        // The same layout FromJsonString reads: a DAY_REWARD_INFO array plus the last-reward
        // texture and notice.
        var dicData = JSONDataStruct.MakeDictionary();
        dicData.Add("DAY_REWARD_INFO", arrJSON);
        dicData.Add("LAST_REWARD_TEX", strLastRewardTexture);
        dicData.Add("LAST_REWARD_NOTICE", strLastRewardNotice);

        strCachedToString = dicData.ToString();
    }

    /// <summary>
    /// Zero-based: day 1 is index 0, and with 28 days an argument of 28 or any negative one returns
    /// null. Does not trigger the lazy build.
    /// </summary>
    public LoginRewardInfo_Day GetDayData(int dayCount)
    {
        if (dayCount < 0 || dayCount >= m_ListDay.Count)
        {
            return null;
        }

        return m_ListDay[dayCount];
    }
    
    public void InitData()
    {
        strCachedToString = string.Empty;

        if (m_ListDay == null)
        {
            m_ListDay = new List<LoginRewardInfo_Day>();
        }
        m_ListDay.Clear();

        strLastRewardTexture = string.Empty;
        strLastRewardNotice = string.Empty;
        PeriodKey = string.Empty;
        RewardListKey = string.Empty;
        NextPeriodKey = string.Empty;
    }

    public void FromJsonString(string jsonString)
    {
        // Resets first, so the period, next-period and reward-list keys end up empty; only the
        // days and the last-reward texture and notice come from the string.
        this.InitData();

        JSONNode dicData = JSONNode.Parse(jsonString);

        JSONNode jMonthlyData = JSONDataStruct.GetDataObject(dicData, "DAY_REWARD_INFO");
        JSONArray arrMonthlyData = jMonthlyData.AsArray;

        for (int i = 0; i < arrMonthlyData.Count; i++)
        {
            LoginRewardInfo_Day newInfo = new LoginRewardInfo_Day();
            newInfo.Parse(arrMonthlyData[i]);
            m_ListDay.Add(newInfo);
        }

        strLastRewardTexture = JSONDataStruct.GetDataString(dicData, "LAST_REWARD_TEX");
        strLastRewardNotice  = JSONDataStruct.GetDataString(dicData, "LAST_REWARD_NOTICE");
    }

    public string ToJsonString()
    {
        return strCachedToString;
    }

    public void TestSetting()
    {
        this.InitData();

        // Fills 28 days, each with item id 1 and an amount equal to its day number (day 1 gets 1,
        // day 28 gets 28); the JSON cache is not written.
        for (int i = 0; i < 28; i++)
        {
            LoginRewardInfo_Day newInfo = new LoginRewardInfo_Day();
            newInfo.ItemTID.Add(1);
            newInfo.ItemCount.Add(i+1);
            m_ListDay.Add(newInfo);
        }
    }

    /// <summary>
    /// Template data에 의한 Period 정보 파싱
    /// </summary>
    public void ParseTemplateData(string periodKey, JSONNode dicData)
    {
        // Only keys are read here; the days come later from _GetDailyPostData via RewardListKey.
        // With null data every field, PeriodKey included, stays empty.
        InitData();

        if (dicData == null)
            return;

        strLastRewardTexture = JSONDataStruct.GetDataString(dicData, "UI_LAST_REWARD_TEXTURE");
        strLastRewardNotice = JSONDataStruct.GetDataString(dicData, "UI_LAST_REWARD_NOTICE");
        PeriodKey = periodKey;
        NextPeriodKey = JSONDataStruct.GetDataString(dicData, "NEXT_PERIOD_KEY");
        RewardListKey = JSONDataStruct.GetDataString(dicData, "POST_REWARD_INFO_KEY");                
    }
}

public static class LoginRewardInfoGetter_Client
{
    /// <summary>
    /// Period Login Type에 의한 출석 정보 InstanceManger로 부터 받아오기
    /// </summary>
    static Dictionary<eLogInRewardType, LoginRewardInfo_Period> m_DictCycleLoginInstanceRewardInfo = new Dictionary<eLogInRewardType, LoginRewardInfo_Period>(); 
    /// <summary>
    /// Reuses an existing object for the type, so references already handed out by GetRewardInfo
    /// see the new data; FromJsonString clears it before filling.
    /// </summary>
    public static void AddRewardInfo(eLogInRewardType lType, string serializedData)
    {
        LoginRewardInfo_Period lrData = null;
        if(m_DictCycleLoginInstanceRewardInfo.TryGetValue(lType, out lrData) == false || lrData == null)
        {
            lrData = new LoginRewardInfo_Period();
        }

        lrData.FromJsonString(serializedData);
        m_DictCycleLoginInstanceRewardInfo[lType] = lrData;
    }

    public static LoginRewardInfo_Period GetRewardInfo(eLogInRewardType lType)
    {
        LoginRewardInfo_Period lrPeriodInfo = null;        
        m_DictCycleLoginInstanceRewardInfo.TryGetValue(lType, out lrPeriodInfo);
        return lrPeriodInfo;
    }
}

public static class LoginRewardInfoProvider_Server
{
    public const string templateNodeKey = "LOGIN_PERIOD_INFO";

    /// <summary>
    /// Period Login Node에 의한 출석 정보 Template로부터 받아오기
    /// </summary>
    static Dictionary<string, LoginRewardInfo_Period> m_DicPeriodInfo = new Dictionary<string, LoginRewardInfo_Period>();
    public static void AddPeriodInfo(string periodKey, JSONNode dicData)
    {
        LoginRewardInfo_Period lrPeriodInfo = new LoginRewardInfo_Period();
        lrPeriodInfo.ParseTemplateData(periodKey, dicData);
        // Keyed by the parsed PeriodKey, so a repeated key replaces the earlier period.
        m_DicPeriodInfo[lrPeriodInfo.PeriodKey] = lrPeriodInfo;        
    }

    public static LoginRewardInfo_Period GetPeriodInfo(string strKey)
    {
        LoginRewardInfo_Period lrPeriodInfo = null;        
        // Null or empty keys return null without a lookup, which Dictionary would reject with
        // ArgumentNullException for null.
        if(string.IsNullOrEmpty(strKey) == false)
            m_DicPeriodInfo.TryGetValue(strKey, out lrPeriodInfo);        
        return lrPeriodInfo;
    }
}
