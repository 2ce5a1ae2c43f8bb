/*
 * Loads login reward definitions from a JSON data file into a static table keyed by reward type,
 * and passes the file's period section to LoginRewardInfoProvider_Server. LoadTemplateData asks
 * ManagerManager to load the file and call _LoadTemplateData with its root. That callback builds
 * one template per entry of the object named after the file, then registers each entry of the
 * LOGIN_PERIOD_INFO object as a period. GetTemplate returns null for any type that loading has not
 * added.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class LogInRewardTemplate
{
    private const string templateFileName = "LOGIN_REWARD_TEMPLATE";

    private static Dictionary<eLogInRewardType, LogInRewardTemplate> m_DictTemplate = new Dictionary<eLogInRewardType, LogInRewardTemplate>();

    public eLogInRewardType REWARD_TYPE;
    public string UI_TITLE_LABEL_KEY = string.Empty;
    public string UI_TEXTURE_ASSETBUNDLE = string.Empty;
    public string UI_TEXTURE_NAME = string.Empty;
    public string FIRST_REWARD_TOOLTIP = string.Empty;
    public string FIRST_REWARD_ICON = string.Empty;
    /// <summary>
    /// MaxValue stands for no expiry when the data has no EXPIRY_DATE, so a comparison such as
    /// EXPIRY_DATE &gt; DateTime.Now keeps the free book open.
    /// </summary>
    public DateTime EXPIRY_DATE = DateTime.MaxValue;
    public eLoginExpireType EXPIRE_TYPE;
    public int PERIOD_COUNT;
    public int FIRST_REWARD_COUNT;
    public eLoginPopupType POPUP_TYPE;
    // 0 : 무료출석부, 1 : 유료출석부
    public bool IS_FREE_ATTENDANCE;

    /// <summary>
    /// The entry key is the enum member name, matched by Enum.IsDefined case-sensitively; a null
    /// node or an unknown name returns with every field at its default.
    /// </summary>
    public LogInRewardTemplate(SimpleJSON.JSONNode node, string rewardType)
    {
        if (node == null)
            return;

        if (Enum.IsDefined(typeof(eLogInRewardType), rewardType) == false)
            return;

        REWARD_TYPE = (eLogInRewardType)Enum.Parse(typeof(eLogInRewardType), rewardType);

        EXPIRE_TYPE             = (eLoginExpireType)JSONDataStruct.GetDataInt(node, "EXPIRE_TYPE");
        PERIOD_COUNT            = JSONDataStruct.GetDataInt(node, "PERIOD_COUNT");

        UI_TITLE_LABEL_KEY      = JSONDataStruct.GetDataString(node, "UI_TITLE");
        UI_TEXTURE_ASSETBUNDLE  = JSONDataStruct.GetDataString(node, "UI_TEXTURE_ASSETBUNDLE");
        UI_TEXTURE_NAME         = JSONDataStruct.GetDataString(node, "UI_TEXTURE_NAME");
        FIRST_REWARD_TOOLTIP    = JSONDataStruct.GetDataString(node, "FIRST_REWARD_TOOLTIP");
        FIRST_REWARD_ICON       = JSONDataStruct.GetDataString(node, "FIRST_REWARD_ICON");
        FIRST_REWARD_COUNT      = JSONDataStruct.GetDataInt(node, "FIRST_REWARD_COUNT");
        POPUP_TYPE              = (eLoginPopupType)JSONDataStruct.GetDataInt(node, "POPUP_TYPE");

        int nValue              = JSONDataStruct.GetDataInt(node, "IS_FREE_ATTENDANCE");
        // The mapping is inverted: 0 in the data means a free attendance book (true), and any
        // other value, e.g. 1, means paid (false).
        IS_FREE_ATTENDANCE = nValue == 0 ? true : false;

        string strExpiryDate    = JSONDataStruct.GetDataString(node, "EXPIRY_DATE");
        if (string.IsNullOrEmpty(strExpiryDate) == false)
        {
            // Parsed with DateTime.Parse under the current culture; text it cannot read throws
            // FormatException out of the constructor.
            EXPIRY_DATE = DateTime.Parse(strExpiryDate);
        }
    }

    public static LogInRewardTemplate GetTemplate(eLogInRewardType lType)
    {
        if (m_DictTemplate == null)
            return null;

        LogInRewardTemplate lTemp = null;
        if (m_DictTemplate.TryGetValue(lType, out lTemp) == false)
            return null;

        return lTemp;
    }

    public static void LoadTemplateData()
    {
        ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, templateFileName, _LoadTemplateData);
    }

    private static void _LoadTemplateData(SimpleJSON.JSONNode jsonNode)
    {
        if (jsonNode == null)
            return;

        if (m_DictTemplate == null)
        {
            m_DictTemplate = new Dictionary<eLogInRewardType, LogInRewardTemplate>();
        }

        JSONObject jsonObject = jsonNode as JSONObject;
        if (jsonObject == null)
        {
            return;
        }

        JSONObject LoginRewardTemplateObject = JSONDataStruct.GetDataObject<JSONObject>(jsonObject, templateFileName);
        foreach (KeyValuePair<string, JSONNode> entry in LoginRewardTemplateObject)
        {
            if (entry.Value == null)
            {
                continue;
            }

            string nodeKey = entry.Key;
            LogInRewardTemplate LoginReward = new LogInRewardTemplate(entry.Value, nodeKey);

            if (LoginReward.REWARD_TYPE == eLogInRewardType.NONE)
                continue;

            // Indexer assignment, so a later entry with the same type replaces an earlier one;
            // entries whose type is NONE are skipped above.
            m_DictTemplate[LoginReward.REWARD_TYPE] = LoginReward;
        }

        // Period definitions live in the same file under
        // LoginRewardInfoProvider_Server.templateNodeKey, and each entry key becomes the period
        // key.
        JSONObject LoginPeriodObject = JSONDataStruct.GetDataObject<JSONObject>(jsonObject, LoginRewardInfoProvider_Server.templateNodeKey);
        foreach (KeyValuePair<string, JSONNode> entry in LoginPeriodObject)
        {
            if (entry.Value == null)
            {
                continue;
            }

            string periodKey = entry.Key;

            LoginRewardInfoProvider_Server.AddPeriodInfo(periodKey, entry.Value);
        }
    }
}
