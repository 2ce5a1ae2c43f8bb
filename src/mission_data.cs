/*
 * Holds mission definitions read from JSON through JSONDataStruct. MissionData loads one key's
 * array of per-level entries into stMissionData values in file order, tracks the highest level
 * seen, and treats level N as the N-th entry. MissionInfo reads one mission's settings, such as
 * reset time, repeat values and two lists of mission keys, and uses ConditionManager to decide
 * whether the mission may be created. stMissionApplyData stores condition and requirement values
 * as objects and converts them to int or string when they are read.
 */
using System.Collections.Generic;
using SimpleJSON;


//=====================================================================================
// stMissionData
public struct stMissionData
{
    /// <summary>
    /// Default value: numbers and enums are zero and strings are null.
    /// </summary>
    public static stMissionData Empty = new stMissionData();

    public int                      m_nLevel;
    public string                   m_MissionTemplateID;
    public eMissionSuccessionType   m_eSuccessionType;
    public string                   m_PackageID;
    public int                      m_nPackageCount;
    public string                   m_Title;
    public string                   m_Tooltip;
    public string                   m_RewardTitle;
    public string                   m_RewardDesc;
    public string                   m_IconName;
    public eApplyCountType          m_eCountType;
    public int                      m_nOpenCondition;
    public int                      m_nSortOrder;
    public int                      m_nViewTreeIndex;   
    public string                   m_ShortCutID;
    public string                   m_GoogleAchieveID;
}


//=====================================================================================
// MissionData
public class MissionData : BaseData
{
    /// <summary>
    /// Largest m_nLevel seen in Load. It starts at 0 and only grows, so it does not depend on entry
    /// order or entry count.
    /// </summary>
    private int m_nMaxLevel = 0;
    public int MAX_LEVEL
    {
        get { return m_nMaxLevel; }
    }

    private string m_strID = string.Empty;
    public string DATA_ID
    {
        get { return m_strID; }
    }

    /// <summary>
    /// Entries in JSON order. GetMissionData indexes them by level minus one, so it treats entry i
    /// as level i+1 whatever its m_nLevel holds.
    /// </summary>
    private List<stMissionData> m_listMissionData = new List<stMissionData>();

    /// <summary>
    /// nodeData must be a JSON array. Any other node makes the as-cast null, and Array.Count then
    /// throws. A second call appends to the list and keeps the larger max level.
    /// </summary>
    public void Load(string strKeyName, JSONNode nodeData)
    {
        m_strID = strKeyName;

        JSONArray Array = nodeData as JSONArray;
        for (int i = 0; i < Array.Count; ++i )
        {
            AddMissionData(Array[i]);
        }
    }

    /// <summary>
    /// Reads each column by its eMissionDataType key. Enum columns are cast from ints with no range
    /// check, so an unknown number becomes an unnamed enum value.
    /// </summary>
    private void AddMissionData(JSONNode nodeData)
    {
        int nLevel                  = JSONDataStruct.GetDataInt(nodeData, eMissionDataType.LEVEL);
        string MissionTemplateID    = JSONDataStruct.GetDataString(nodeData, eMissionDataType.MISSION_TEMPLATE_ID);
        eMissionSuccessionType eSuccessionType = (eMissionSuccessionType)JSONDataStruct.GetDataInt(nodeData, eMissionDataType.SUCCESSION_TYPE);
        string PackageID            = JSONDataStruct.GetDataString(nodeData, eMissionDataType.PACKAGE_ID);
        int nPackageCount           = JSONDataStruct.GetDataInt(nodeData, eMissionDataType.PACKAGE_COUNT);
        string Title                = JSONDataStruct.GetDataString(nodeData, eMissionDataType.TITLE);
        string Tooltip              = JSONDataStruct.GetDataString(nodeData, eMissionDataType.TOOLTIP);
        string RewardTitle          = JSONDataStruct.GetDataString(nodeData, eMissionDataType.REWARD_TITLE);
        string RewardDesc           = JSONDataStruct.GetDataString(nodeData, eMissionDataType.REWARD_DESC);
        string IconName             = JSONDataStruct.GetDataString(nodeData, eMissionDataType.ICON_NAME);
        eApplyCountType eCountType  = (eApplyCountType)JSONDataStruct.GetDataInt(nodeData, eMissionDataType.COUNT_TYPE);
        int nOpenCondition          = JSONDataStruct.GetDataInt(nodeData, eMissionDataType.OPEN_CONDITION);
        int nSortOrder              = JSONDataStruct.GetDataInt(nodeData, eMissionDataType.SORT_ORDER);
        int nViewTreeIndex          = JSONDataStruct.GetDataInt(nodeData, eMissionDataType.VIEW_TREEINDEX);
        string ShortCutID           = JSONDataStruct.GetDataString(nodeData, eMissionDataType.SHORTCUT_ID);
        string GoogleAchieveID      = JSONDataStruct.GetDataString(nodeData, eMissionDataType.GOOGLE_ACHIEVE_ID);

        stMissionData MissionData = new stMissionData();
        MissionData.m_nLevel            = nLevel;
        MissionData.m_MissionTemplateID = MissionTemplateID;
        MissionData.m_eSuccessionType   = eSuccessionType;
        MissionData.m_PackageID         = PackageID;
        MissionData.m_nPackageCount     = nPackageCount;
        MissionData.m_Title             = Title;
        MissionData.m_Tooltip           = Tooltip;
        MissionData.m_RewardTitle       = RewardTitle;
        MissionData.m_RewardDesc        = RewardDesc;
        MissionData.m_IconName          = IconName;
        MissionData.m_eCountType        = eCountType;
        MissionData.m_nOpenCondition    = nOpenCondition;
        MissionData.m_nSortOrder        = nSortOrder;
        MissionData.m_nViewTreeIndex    = nViewTreeIndex;
        MissionData.m_ShortCutID        = ShortCutID;
        MissionData.m_GoogleAchieveID   = GoogleAchieveID;

        // Levels 3, 1 and 5 loaded in that order give MAX_LEVEL 5.
        if ( m_nMaxLevel < nLevel )
        {
            m_nMaxLevel = nLevel;
        }

        m_listMissionData.Add(MissionData);
    }

    /// <summary>
    /// Returns false and leaves missionData unchanged for a level of 0 or less or past the end.
    /// With 5 entries, level 5 reads index 4, and level 6 fails because 5 &lt;= 5.
    /// </summary>
    public bool GetMissionData(int nLevel, ref stMissionData missionData)
    {
        if ( m_listMissionData.Count <= nLevel - 1 || nLevel <= 0 )
        {
            return false;
        }

        missionData = m_listMissionData[nLevel - 1];
        return true;
    }
}



//=====================================================================================
// MissionInfo
public class MissionInfo : BaseData
{
    private string m_strKey = string.Empty;
    public string KEY
    {
        get { return m_strKey; }
        set { m_strKey = value; }
    }

    /// <summary>
    /// Daily until Load overwrites it.
    /// </summary>
    private eMissionInfoType    m_MissionInfoType   = eMissionInfoType.E_MISSION_INFO_TYPE_DAILY;
    public eMissionInfoType     MISSION_INFO_TYPE
    {
        get { return m_MissionInfoType; }
        set { m_MissionInfoType = value; }
    }

    private int m_nMaxCount = 0;
    public int MAX_COUNT
    {
        get { return m_nMaxCount; }
        set { m_nMaxCount = value; }
    }

    private int m_nInitHour = 0;
    public int INIT_HOUR
    {
        get { return m_nInitHour; }
        set { m_nInitHour = value; }
    }

    private int m_nInitMin = 0;
    public int INIT_MIN
    {
        get { return m_nInitMin; }
        set { m_nInitMin = value; }
    }

    private int m_wDay = 0;
    public int W_DAY
    {
        get { return m_wDay; }
        set { m_wDay = value; }
    }

    private int m_mDay = 0;
    public int M_DAY
    {
        get { return m_mDay; }
        set { m_mDay = value; }
    }

    private int m_CheckRepeat = 0;
    public int CHECK_REPEAT
    {
        get { return m_CheckRepeat; }
        set { m_CheckRepeat = value; }
    }

    private string m_MaxClearPackage = string.Empty;
    public string MAX_CLEAR_PACKAGE
    {
        get { return m_MaxClearPackage; }
        set { m_MaxClearPackage = value; }
    }

    private string m_strClearQuickMessage = string.Empty;
    public string CLEAR_QUICK_MESSAGE
    {
        get { return m_strClearQuickMessage; }
        set { m_strClearQuickMessage = value; }
    }

    private bool m_bClearQuickMessageUse = false;
    public bool QUICK_MESSAGE_USE
    {
        get { return m_bClearQuickMessageUse; }
        set { m_bClearQuickMessageUse = value; }
    }

    private string m_strClearQuickMessageShortcut = string.Empty;
    public string CLEAR_QUICK_MESSAGE_SHORT_CUT
    {
        get { return m_strClearQuickMessageShortcut; }
        set { m_strClearQuickMessageShortcut = value; }
    }

    private string m_strPackageMissionUiKey = string.Empty;
    public string PACKAGE_MISSION_UI_KEY
    {
        get { return m_strPackageMissionUiKey; }
        set { m_strPackageMissionUiKey = value; }
    }

    /// <summary>
    /// 0 means no condition, and CheckCondition then passes.
    /// </summary>
    private int m_nCreateCondition;
    public int CREATE_CONDITION
    {
        get { return m_nCreateCondition; }
        set { m_nCreateCondition = value; }
    }

    /// <summary>
    /// Starts as true, and Load sets it from the IS_FREE_MISSION column.
    /// </summary>
    private bool m_IsFreeMission = true;
    public bool IS_FREE_MISSION
    {
        get { return m_IsFreeMission; }
        set { m_IsFreeMission = value; }
    }

    /// <summary>
    /// Both lists are filled by Load and handed out by reference through the properties, so changes
    /// made by callers are kept.
    /// </summary>
    private List<string> m_listDynamicMissionData = new List<string>();
    public List<string> STATIC_MISSION_DATA
    {
        get { return m_listStaticMissionData; }
    }

    private List<string> m_listStaticMissionData = new List<string>();
    public List<string> DYNAMIC_MISSION_DATA
    {
        get { return m_listDynamicMissionData; }
    }

    /// <summary>
    /// Copies each column by its eMissionInfoDataType key. Scalars are overwritten, but the two key
    /// lists are appended to, so calling Load again on the same object adds the entries a second
    /// time.
    /// </summary>
    public void Load (JSONNode nodeData, string strKey)
    {
        KEY                         = strKey;
        MISSION_INFO_TYPE           = (eMissionInfoType)JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.INFO_TYPE);
        MAX_COUNT                   = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.MAX_COUNT);
        INIT_HOUR                   = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.INIT_TIME_HOUR);
        INIT_MIN                    = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.INIT_TIME_MIN);
        W_DAY                       = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.WDAY);
        M_DAY                       = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.MDAY);
        CHECK_REPEAT                = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.CHECK_REPEAT);
        MAX_CLEAR_PACKAGE           = JSONDataStruct.GetDataString(nodeData, eMissionInfoDataType.MAX_CLEAR_PACKAGE);
        QUICK_MESSAGE_USE           = JSONDataStruct.GetDataBool(nodeData, eMissionInfoDataType.CLEAR_QUICK_MESSAGE_USE.ToString());
        CLEAR_QUICK_MESSAGE         = JSONDataStruct.GetDataString(nodeData, eMissionInfoDataType.CLEAR_QUICK_MESSAGE);
        CLEAR_QUICK_MESSAGE_SHORT_CUT = JSONDataStruct.GetDataString(nodeData, eMissionInfoDataType.CLEAR_QUICK_MESSAGE_SHORTCUT);
        CREATE_CONDITION            = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.CREATE_CONDITION);
        PACKAGE_MISSION_UI_KEY      = JSONDataStruct.GetDataString(nodeData, eMissionInfoDataType.PACKAGE_MISSION_UI_KEY);

        List<string> listStaticMissionData = new List<string>();
        List<string> listDynamicMissionData = new List<string>();

        // Reads into fresh local lists and then copies them in, so the lists already held keep
        // their entries and the new ones follow.
        JSONDataStruct.GetDataArrayString(nodeData, eMissionInfoDataType.STATIC_MISSION_DATA.ToString(), ref listStaticMissionData);
        JSONDataStruct.GetDataArrayString(nodeData, eMissionInfoDataType.DYNAMIC_MISSION_DATA.ToString(), ref listDynamicMissionData);
        
        foreach (string strData in listStaticMissionData)
        {
            m_listStaticMissionData.Add(strData);
        }

        foreach (string strData in listDynamicMissionData)
        {
            m_listDynamicMissionData.Add(strData);
        }

		int nIsFreeMission = JSONDataStruct.GetDataInt(nodeData, eMissionInfoDataType.IS_FREE_MISSION);
		// Only 0 marks the mission as free; any other value, such as 1, sets IS_FREE_MISSION to
		// false.
		IS_FREE_MISSION = nIsFreeMission == 0 ? true : false;
    }

    /// <summary>
    /// Condition 0 passes without asking ConditionManager. Any other id, together with the optional
    /// database, is passed to ConditionManager.Instance.
    /// </summary>
    public bool CheckCondition(VirtualDatabase database = null)
    {
        if ( m_nCreateCondition == 0 )
        {
            return true;
        }

        return ConditionManager.Instance.CheckCondition(m_nCreateCondition, database);
    }
}



//=====================================================================================
// stMissionApplyData
public struct stMissionApplyData
{
    public eMissionTemplateType type;
    public eMissionTemplateSubType subType;
    /// <summary>
    /// Values are stored as object. The getters accept a boxed int or a string and ignore every
    /// other type.
    /// </summary>
    public Dictionary<eMissionTemplateDataType, object> dicConData;
    public Dictionary<eMissionTemplateDataType, object> dicReqData;
    public int nCount;

    /// <summary>
    /// Must run before any getter, because a default struct has null dictionaries and ContainsKey
    /// would throw. It also resets the type to monster kill and the count to 0.
    /// </summary>
    public void InitData()
    {
        type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MONSTER;
        subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_MONSTER_KILL;
        dicConData = new Dictionary<eMissionTemplateDataType, object>();
        dicReqData = new Dictionary<eMissionTemplateDataType, object>();
        nCount = 0;
    }

    /// <summary>
    /// A boxed int is returned as is, and a non-empty string goes through Convert.ToInt32, so "12"
    /// gives 12. A missing key, another type or an empty string gives 0. A non-numeric string
    /// throws FormatException, and a number outside the int range throws OverflowException.
    /// </summary>
    public int GetConInteger(eMissionTemplateDataType dataType)
    {
        if (dicConData.ContainsKey(dataType) == false)
        {
            return 0;
        }

        int? nNull = (dicConData[dataType] as int?);
        if (nNull != null)
        {
            return (int)nNull;
        }

        string strValue = dicConData[dataType] as string;
        if (string.IsNullOrEmpty(strValue) == false)
        {
            return System.Convert.ToInt32(strValue);
        }

        return 0;
    }

    /// <summary>
    /// A non-empty string is returned first, and a boxed int is formatted, so 7 gives "7". An empty
    /// string falls through to the int check and ends as string.Empty.
    /// </summary>
    public string GetConString(eMissionTemplateDataType dataType)
    {
        if (dicConData.ContainsKey(dataType) == false)
        {
            return string.Empty;
        }

        string strValue = dicConData[dataType] as string;
        if (string.IsNullOrEmpty(strValue) == false)
        {
            return strValue;
        }

        int? nValue = (dicConData[dataType] as int?);
        if (nValue != null)
        {
            return nValue.Value.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Same conversion as GetConInteger, but reads dicReqData.
    /// </summary>
    public int GetReqInteger(eMissionTemplateDataType dataType)
    {
        if (dicReqData.ContainsKey(dataType) == false)
        {
            return 0;
        }

        int? nNull = (dicReqData[dataType] as int?);
        if (nNull != null)
        {
            return (int)nNull;
        }

        string strValue = dicReqData[dataType] as string;
        if (string.IsNullOrEmpty(strValue) == false)
        {
            return System.Convert.ToInt32(strValue);
        }

        return 0;
    }

    /// <summary>
    /// Same conversion as GetConString, but reads dicReqData.
    /// </summary>
    public string GetReqString(eMissionTemplateDataType dataType)
    {
        if (dicReqData.ContainsKey(dataType) == false)
        {
            return string.Empty;
        }

        string strValue = dicReqData[dataType] as string;
        if (string.IsNullOrEmpty(strValue) == false)
        {
            return strValue;
        }

        int? nValue = (dicReqData[dataType] as int?);
        if (nValue != null)
        {
            return nValue.Value.ToString();
        }

        return string.Empty;
    }
}
